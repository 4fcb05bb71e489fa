/*
 * Bobs an object up and down around its starting local position along a sine wave; each fRoundTime
 * seconds is one full cycle.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using P31RestKit.Repositorys;
using DinosaurLib;

public class CanMoveAlert : MonoBehaviour {
	private Vector3 vecCenterPos;
	private float fTheta = 0;

	public float fMoveLength = 5.0f;
	public float fRoundTime = 1.0f;

	// Use this for initialization
	void Start () {
		fTheta = 0.0f;
		vecCenterPos = transform.localPosition;
	}

	// Update is called once per frame
	void FixedUpdate () {
		// Angle advances 2π per fRoundTime seconds; inside FixedUpdate, deltaTime is the fixed
		// step.
		fTheta += 2*(float)Math.PI / fRoundTime * Time.deltaTime;

		// シータが値をを超えないように丸め込み
		fTheta = Mathf.Repeat(fTheta, 2*(float)Math.PI);

		// タイムに応じて上下に動く
		Vector3 masterMove = ( Vector3.up * fMoveLength ) / 2f * Mathf.Sin( fTheta );
		// Amplitude is half of fMoveLength, so fMoveLength 5 moves it between 2.5 below and 2.5
		// above the start.
		transform.localPosition = vecCenterPos + masterMove;
	}
}
