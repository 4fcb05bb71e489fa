// Stand-in for the SpriteStudio Unity player (Web Technology Corp.): SsSprite and SsAnimation.
// A renderer, so a plain stand-in: nothing is drawn; a play runs PlayCount cycles of a fixed second of game time
// (PlayCount 0 = loops until paused), and DestroyAtEnd destroys the GameObject when the play ends.
using UnityEngine;

/// <summary>Animation data (an asset in Unity); no animation assets are held.</summary>
public class SsAnimation { }

public class SsSprite : MonoBehaviour
{
	/// <summary>Game time one cycle of any animation takes here.</summary>
	public const float CycleSeconds = 1f;

	public SsAnimation Animation;
	public bool PlayAtStart = true;
	public int PlayCount;
	public bool DestroyAtEnd;

	bool mPlaying;
	float mTime;

	void Start()
	{
		if (PlayAtStart) Play();
	}

	void Update()
	{
		if (!mPlaying) return;
		mTime += Time.deltaTime;
		if (PlayCount > 0 && mTime >= PlayCount * CycleSeconds)
		{
			mPlaying = false;
			if (DestroyAtEnd) Destroy(gameObject);
		}
	}

	/// <summary>Resumes a paused play, or starts again from the beginning when the last one ended.</summary>
	public void Play()
	{
		if (PlayCount > 0 && mTime >= PlayCount * CycleSeconds) mTime = 0f;
		mPlaying = true;
	}

	public void Pause() { mPlaying = false; }

	public bool IsPlaying() { return mPlaying; }
}
