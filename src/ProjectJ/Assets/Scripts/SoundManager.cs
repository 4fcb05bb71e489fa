/*
 * Plays music and sound effects through AudioSources that are looked up by object name on every
 * call. Clips are loaded from Resources by a formatted path. Music loops, and it is muted rather
 * than skipped while the BGM option is off. Fades are coroutines that the caller must start. Sound
 * effects are skipped entirely when the SE option is off. Otherwise they play one-shot, or as a
 * looping clip on the shared source.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// BGMと効果音を鳴らすクラスです。
/// シーンのBGMObject・SEObjectのAudioSourceで鳴らし、オプションのBGM・効果音の設定に従います。
/// </summary>
public static class SoundManager
{
	#region 定義
	/// <summary>
	/// 効果音の種類 (Resources/Music/se_種類名 のクリップを鳴らす)
	/// </summary>
	public enum SE_TYPE
	{
		/// <summary>
		/// The clip path comes from the lower-cased member name: SLOT_STOP1 loads
		/// Music/se_slot_stop1. Renaming a member therefore needs the clip renamed too.
		/// </summary>
		OBJECT_SELECT,
		OBJECT_PLACE,
		CLOSE_BUTTON,
		SELL_BUTTON,
		GOAL_BUTTON,
		COLLECTION_BUTTON,
		FEED_BUTTON,
		WORLD_SELECT,
		COIN_COLLECT,
		FOOD_COLLECT,
		HATCH_HABITAT,
		ELIMINATE,
		EXPANSION_ANIMATION,
		LEVEL_UP,
		GOAL_COMPLETE,
		NEW_COLLECTION,
		JACKPOT_HALF,
		JACKPOT_30,
		SLOT_7,
		SLOT_77,
		SLOT_AGAIN,
		SLOT_COMPLETE,
		SLOT_DOKURO_TEMPAI,
		SLOT_FLASH,
		SLOT_UNFLASH,
		SLOT_FOOD_MOVE,
		SLOT_NG,
		SLOT_OK,
		SLOT_OPEN_DOOR,
		SLOT_RETRY,
		SLOT_RETRYING,
		SLOT_SKULL,
		SLOT_STOP1,
		SLOT_STOP2,
		SLOT_UNDO,
	}

	private const string BGM_OBJECT_NAME = "BGMObject";
	private const string SE_OBJECT_NAME = "SEObject";
	private const string BGM_PATH = "Music/bgm_era{0}";
	private const string SE_PATH = "Music/se_{0}";
	/// <summary>フェードインにかける秒数</summary>
	private const float FADE_IN_TIME = 1.0f;
	#endregion

	#region BGM
	/// <summary>
	/// 時代のBGMを最初から鳴らす
	/// </summary>
	public static void PlayBGM(int bgmNo)
	{
		AudioSource bgm = GetSource(BGM_OBJECT_NAME);
		if (bgm == null) return;
		// bgmNo 2 loads Music/bgm_era2. If the load fails, clip is null and nothing is heard.
		bgm.clip = Resources.Load(string.Format(BGM_PATH, bgmNo)) as AudioClip;
		bgm.loop = true;
		// Volume goes back to full so a lowered fade does not carry into the new track.
		bgm.volume = 1.0f;
		// Muting keeps the track running, so turning the option back on lets it be heard from
		// where it is.
		bgm.mute = !Option.GetOption(Option.OPTION_TYPE.BGM_ENABLED);
		bgm.Play();
	}

	/// <summary>
	/// BGMを止める
	/// </summary>
	public static void StopBGM()
	{
		AudioSource bgm = GetSource(BGM_OBJECT_NAME);
		if (bgm != null) bgm.Stop();
	}

	/// <summary>
	/// BGMの音量をtime秒かけてtoVolumeまで下げる (StartCoroutineで使う)
	/// </summary>
	public static IEnumerator FadeOutBGM(float time, float toVolume)
	{
		return Fade(time, toVolume);
	}

	/// <summary>
	/// 下げたBGMの音量を元に戻す (StartCoroutineで使う)
	/// </summary>
	public static IEnumerator FadeInBGM()
	{
		return Fade(FADE_IN_TIME, 1.0f);
	}

	private static IEnumerator Fade(float time, float toVolume)
	{
		AudioSource bgm = GetSource(BGM_OBJECT_NAME);
		if (bgm == null) yield break;
		// The fade starts from the current volume. For example, after FadeOutBGM(1, 0.3),
		// FadeInBGM raises 0.3 back to 1 over one second.
		float fFrom = bgm.volume;
		for (float t = 0.0f; t < time; t += Time.deltaTime) {
			// Linear ramp: from 1.0 to 0.3 over 2 s, at t = 1 the volume is 0.65.
			bgm.volume = fFrom + (toVolume - fFrom) * (t / time);
			yield return null;
		}
		// The loop exits before t reaches time, so the target is set here exactly.
		bgm.volume = toVolume;
	}
	#endregion

	#region 効果音
	/// <summary>
	/// 効果音を鳴らす (効果音がオフなら鳴らさない)
	/// </summary>
	public static void PlaySE(SE_TYPE type, bool loop = false, float volume = 1.0f)
	{
		if (!Option.GetOption(Option.OPTION_TYPE.SE_ENABLED)) return;
		AudioSource se = GetSource(SE_OBJECT_NAME);
		if (se == null) return;
		AudioClip clip = Resources.Load(string.Format(SE_PATH, type.ToString().ToLower())) as AudioClip;
		// A looping effect takes over the shared SEObject clip, so a later looping call replaces
		// it. One-shots play on top without changing the clip.
		if (loop) {
			se.clip = clip;
			se.loop = true;
			se.volume = volume;
			se.Play();
		} else {
			se.PlayOneShot(clip, volume);
		}
	}
	#endregion

	private static AudioSource GetSource(string objectName)
	{
		// GameObject.Find runs on every call and only finds active objects.
		GameObject go = GameObject.Find(objectName);
		return (go != null) ? go.GetComponent<AudioSource>() : null;
	}
}
