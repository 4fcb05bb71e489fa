/*
 * Draws the last 20 pushed log lines and a frames-per-second figure through OnGUI. PushLog goes
 * through the static instance set in Awake, so Awake must have run first, and the queue drops its
 * oldest entry once it holds 20.
 */
using UnityEngine;
using System.Collections;

public class NyDebug : MonoBehaviour 
{
	static NyDebug		instance;
	
	public Rect			drawRect = new Rect(0, 0, 300, 20);
	public Color		drawColor = Color.green;
	public bool			drawLog = true;
	public bool			drawFPS = true;
	
	readonly uint		NUM_LOG = 20;
	Queue 				logQueue = new Queue();
	
	float				totalTime = 0;
	float				fps = 0;
	int					numFrames = 0;
	readonly float		FPS_UPDATE_RATE = 0.5f;
	
	void	Awake()
	{
		instance = this;
	}
	
	void	OnGUI()
	{
		if ( drawLog )
		{
			RenderLog(drawRect, drawColor);
		}
	}
	
	static	public NyDebug	GetInstance() { return instance; }
	
	static	public void		PushLog(string str, bool console=false)
	{
		if ( instance.drawLog )
		{
			instance._PushLog(str, console);
		}
	}
	
	public	void	_PushLog(string str, bool console=false)
	{
		if (logQueue.Count >= NUM_LOG)
		{
			logQueue.Dequeue();
		}
		logQueue.Enqueue(str);
		
		if ( console )
		{
			DebugPlayMode.Log(str);
		}
	}
	
	public	void	RenderLog(Rect rect, Color color)
	{
		Rect	r = rect;
		
		// Rows are filled bottom-up: the oldest entry is lowest, each later one a row higher, and
		// the FPS label sits at rect on top. With three entries, 20-pixel rows and FPS on, the
		// entries sit at y 60, 40 and 20 and FPS at 0.
		r.y += rect.height * (logQueue.Count-1);
		
		Color	savedColor = GUI.color;
		GUI.color = color;
		
		if ( drawFPS )
		{	
			r.y += rect.height;
			GUI.Label(rect, fps.ToString());
		}
		
		IEnumerator e = logQueue.GetEnumerator();
		
		while ( e.MoveNext() )
		{
			GUI.Label(r, (string)e.Current);
			r.y -= rect.height;
		}
		
		GUI.color = savedColor;
	}
	
	
	void		Update()
	{
		CalcFPS();
	}
	
	void		CalcFPS()
	{
		totalTime += Time.deltaTime;
		++numFrames;
		
		// Averages over windows just over half a second: 31 frames in 0.51 seconds gives about
		// 60.8.
		if ( totalTime > FPS_UPDATE_RATE )
		{
			fps = numFrames / totalTime;	
			totalTime = 0;
			numFrames = 0;
		}
	}
}
