/*
 * Debug panel that shows the time returned by DinoDateTime.GetDinosaurPstTime. It refreshes the
 * value on every OnGUI pass as well as on a button press.
 */
using UnityEngine;
using System;


public class DinoDataTimeSample : MonoBehaviour {

	string pstTime = string.Empty;

	string sDeltaTime = string.Empty;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	
	void OnGUI(){
		int speedY = 50;
		int startY = 50;
		int btnHeight = 40;
		
		if (GUI.Button(new Rect(10,startY, 200, btnHeight), "GetDinosaurUtcTime")){
			GetDinosaurUtcTimeSmp();
		}
		startY += speedY;

		if (GUI.Button(new Rect(10,startY, 200, btnHeight), "GetdeltaGameEndRestartTime")){
			GetdeltaGameEndRestartTime();
		}
		startY += speedY;
		GUI.Label(new Rect(10, startY, 300, 40), "deltaTime time:" + sDeltaTime);
		
		//PSTTime――――――――――――――――――――――――――――――
		startY += speedY;
		// Runs on every OnGUI pass, so the pst time label stays current even without pressing the
		// GetDinosaurUtcTime button.
		GetDinosaurUtcTimeSmp();
		GUI.Label(new Rect(10, startY, 300, 40), "pst time:" + pstTime.ToString() );
		
		
	}

	protected void GetDinosaurUtcTimeSmp(){
		// This local shadows the field of the same name; this.pstTime on the next line is what
		// stores the string for the label.
		DateTime pstTime = DinoDateTime.GetDinosaurPstTime();
		this.pstTime = pstTime.ToString();
	}

	protected void GetdeltaGameEndRestartTime(){
	}
}
