/*
 * Turns touch input into messages to scene objects and into pinch zoom on the main camera,
 * accepting only touches inside a horizontal band set by the camera's viewport. A single touch is
 * raycast into the scene and a target is picked on its first frame. The phase's message name is
 * then sent to that target with SendMessage until the touch ends, and CheckTutorial can hold a
 * message back while a tutorial runs. Two in-band touches scale the orthographic size between
 * fMinZoomSize and fMaxZoomSize. boIsInput is true only for a frame with one in-band touch.
 */
using UnityEngine;

public class InputDirector : MonoBehaviour 
{
	/// <summary>
	/// Object picked when a touch begins; later phases of that touch are sent to it, and it is
	/// cleared when an Ended phase gets past the tutorial gate.
	/// </summary>
	private GameObject goTouchedObject;
	/// <summary>
	/// Finger spacing in pixels from the previous two-touch frame, used to turn a change in spacing
	/// into zoom.
	/// </summary>
	private float fDistance;
	/// <summary>
	/// Set after each pinch frame so the next single-touch frame picks a new target and sends
	/// NyOnMouseDown, even though its phase is not Began.
	/// </summary>
	private bool boTwoTouch = false;
	/// <summary>
	/// Pixel bounds for accepted touch x, filled in Start.
	/// </summary>
	private int iInputLeftEnd = 0;
	private int iInputRightEnd = 0;
	
	public float fMinZoomSize = 3.0f;
	public float fMaxZoomSize = 8.4f;
	public bool boIsInput;
	/// <summary>
	/// Static switch that turns pinch zoom off for every instance.
	/// </summary>
	public static bool boTwoTouchEnable = true;

	void Start()
	{
		// The viewport's left margin is mirrored on the right: with a width of 1000 pixels and
		// rect.x 0.1, touches are accepted for x strictly between 100 and 900.
		Rect rect = Camera.mainCamera.rect;
		iInputLeftEnd = (int)(Screen.width * rect.x);
		iInputRightEnd = Screen.width - iInputLeftEnd ;
	}

	void Update () {
		if( Input.touchCount == 1 )
		{
			if(iInputLeftEnd < Input.touches[0].position.x && Input.touches[0].position.x < iInputRightEnd) 
		    {

				boIsInput = true;

				// The ray starts at the touch's world point and runs along (0, -1, √3), 30 degrees
				// below horizontal toward +z, and is cast up to 100 units.
				Ray ray = new Ray(Camera.mainCamera.ScreenToWorldPoint(Input.touches[0].position), new Vector3(0, -1, Mathf.Sqrt(3)));
				RaycastHit hit;
				// Message name for this phase; it is replaced below by NyOnMouseDown when a new
				// target is picked.
				string str = GetTouchEventName(Input.touches[0].phase);
				
				if( Physics.Raycast(ray, out hit, 100) ) 
				{  
					if(EventHitObject(hit.transform))
					{
						if( Input.touches[0].phase == TouchPhase.Began || boTwoTouch)
						{// 터치를 시작하는 그 순간!!
							// A hit on an Image_Collider is redirected to the ObjectCollider found
							// under its great-grandparent, so the touch targets that collider
							// rather than the image.
							if(hit.transform.name != "Image_Collider")
							{
								goTouchedObject = hit.transform.gameObject;
							}
							else
							{
								goTouchedObject = hit.transform.parent.parent.parent.GetComponentInChildren<ObjectCollider>().gameObject;
							}
							
							str = "NyOnMouseDown";
							boTwoTouch = false;
						}
						
						// Returning here sends nothing and leaves goTouchedObject set, even on
						// Ended.
						if(!CheckTutorial(Input.touches[0].phase))
							return;
						
						if( goTouchedObject != null)
						{
							// Ended on a map or drag target passes the world hit point with the
							// message, so the receiver gets the release position.
							if( Input.touches[0].phase == TouchPhase.Ended
							   && (goTouchedObject.name == "MapCollider"
							   || goTouchedObject.name == "Drag"))
							{
								goTouchedObject.SendMessage(str, hit.point, SendMessageOptions.DontRequireReceiver);
							}
							else
							{
								// No up message is sent when the ray now hits a Drag object that
								// is not the target.
								if(!(hit.transform.name == "Drag" && str == "NyOnMouseUp"))
								{
									goTouchedObject.SendMessage(str, SendMessageOptions.DontRequireReceiver);
								}
							}
							
							if( Input.touches[0].phase == TouchPhase.Ended)
							{
								goTouchedObject = null;
							}
						}
					}
				}
				// Every in-band single touch ends the frame here, even when the ray hits nothing,
				// so boIsInput stays true.
				return;
			}
		}
		if( Input.touchCount == 2 && boTwoTouchEnable)
		{
			// Both touches must be in the band; otherwise zoom is skipped and boIsInput is cleared
			// below.
			if(iInputLeftEnd < Input.touches[0].position.x && Input.touches[0].position.x < iInputRightEnd
			&& iInputLeftEnd < Input.touches[1].position.x && Input.touches[1].position.x < iInputRightEnd)
		    {
				boIsInput = false;
				// When either finger has just landed, the stored spacing is reset so the first
				// frame gives no jump.
				if(Input.touches[0].phase == TouchPhase.Began || Input.touches[1].phase == TouchPhase.Began )
				{
					fDistance = ((Input.touches[0].position) - (Input.touches[1].position)).magnitude;	// 최초의 터치시 거리 측정
				}
				// Positive when the fingers spread apart and negative when they pinch together, in
				// pixels since the last frame.
				float fDeltaDistance = ((Input.touches[0].position - Input.touches[1].position).magnitude  - fDistance);
					// 두개의 터치가 ( 1은 움직였고, 1은 가만히 있었을때 )
						// 두개의 거리를 계산한다.
						// 전체에서 거리를 뺀다
				
				if(Mathf.Abs( fDeltaDistance) > 1.0f)
				{
					// Changes of 1 pixel or less are ignored. A spread subtracts the change,
					// scaled by frame time, to zoom in: a 60 pixel spread in a 0.02 second frame
					// lowers size 5 to 3.8. A result below fMinZoomSize is clamped to it.
					if( fDeltaDistance > 1.0f )
					{
						if(Camera.mainCamera.orthographicSize - (fDeltaDistance  * Time.deltaTime) >= fMinZoomSize)
						{
							Camera.mainCamera.orthographicSize -= fDeltaDistance * Time.deltaTime;
						}
						else
						{
							Camera.mainCamera.orthographicSize = fMinZoomSize;
						}
					}
					else if( fDeltaDistance < -1.0f )
					{
						// A pinch makes the change negative, so subtracting it grows the size to
						// zoom out, clamped at fMaxZoomSize.
						if(Camera.mainCamera.orthographicSize - (fDeltaDistance  * Time.deltaTime) <= fMaxZoomSize)
						{
							Camera.mainCamera.orthographicSize -= fDeltaDistance * Time.deltaTime;
						}
						else
						{
							Camera.mainCamera.orthographicSize = fMaxZoomSize;
						}
					}
					// The camera transform's scale is kept equal to the orthographic size on all
					// three axes.
					float fCameraScale = Camera.mainCamera.orthographicSize;
					Camera.mainCamera.transform.localScale = new Vector3(fCameraScale, fCameraScale, fCameraScale);
				}
				// Re-measured every frame, so the next change is per frame rather than since the
				// gesture began.
				fDistance = ((Input.touches[0].position) - (Input.touches[1].position)).magnitude;	//자연스러운 이동을 위한 재측정
				boTwoTouch = true;
				return;
			}
			
		}
		boIsInput = false;
	}
	
	/// <summary>
	/// While a tutorial runs, decides by the current tutorial event id whether this phase may reach
	/// the target; outside a tutorial every phase passes. The first group of ids and the default
	/// pass only Began and Moved, so up messages are held back. Other ids require the touch to be
	/// on one object through ObjectTutorialCheck, and ids 4, 6 and 8 switch rule on tutorialCount.
	/// Fixed indexes such as obstacle[15] need the list to hold that many entries, or the indexer
	/// throws.
	/// </summary>
	private bool CheckTutorial(TouchPhase tp)
	{
		if(TutorialController.InTutorialNow())
		{
			switch (TutorialController.GetCurrentTutorialEvent())
			{
			case 0:
			case 1:
			case 2:
			case 7:
			case 14:
			case 15:
			case 16:
			case 17:
			case 18:
			case 28:
			case 29:
			case 30:
				return (tp == TouchPhase.Moved || tp == TouchPhase.Began);
			case 3:
			case 9:
			case 12:
			case 31:
			case 33:
				return ObjectTutorialCheck(tp, GameObjectList.habitats[0]);
				
			case 4:
				if(TutorialController.tutorialCount == 4)
					return true;
				return ObjectTutorialCheck(tp, GameObjectList.nest);
				
			case 8:
				if(TutorialController.tutorialCount == 0)
					return (tp == TouchPhase.Moved || tp == TouchPhase.Began);
				return ObjectTutorialCheck(tp, GameObjectList.foodhouse[0]);
				
			case 6:
				if(TutorialController.tutorialCount == 2)
					return (tp == TouchPhase.Moved || tp == TouchPhase.Began);
				return ObjectTutorialCheck(tp, GameObjectList.habitats[0]);
				
			case 10:
			case 11:
				return ObjectTutorialCheck(tp, GameObjectList.foodhouse[0]);
				
			case 23:
			case 24:
			case 25:
				return ObjectTutorialCheck(tp, GameObjectList.obstacle[15]);
				
			case 13:
				return ObjectTutorialCheck(tp, GameObjectList.nest);
				
			default:
				return (tp == TouchPhase.Moved || tp == TouchPhase.Began);
			}
		}
		return true;
	}
	
	/// <summary>
	/// A touch counts as on accept when the target's parent is accept, or when the target is a
	/// CollectBalloon, HarvestBalloon or ExpBalloon whose fourth ancestor is accept. While
	/// ObjectCollider has a selected object, only an Ended touch on accept passes. Otherwise Began
	/// and Moved always pass, and other phases pass only on accept. It reads goTouchedObject, so a
	/// target must already be picked.
	/// </summary>
	private bool ObjectTutorialCheck(TouchPhase tp, GameObject accept)
	{
		if(ObjectCollider.goSelectedObject)
		{
			if(goTouchedObject.transform.parent.gameObject == accept
				|| ((goTouchedObject.name == "CollectBalloon"
					|| goTouchedObject.name == "HarvestBalloon"
					|| goTouchedObject.name == "ExpBalloon")
					&& goTouchedObject.transform.parent.parent.parent.parent.gameObject == accept))
			{
				return tp == TouchPhase.Ended;
			}
			return false;
		}
		else
		{
			if(tp == TouchPhase.Moved || tp == TouchPhase.Began){
				return true;	
			}
			else if(goTouchedObject.transform.parent.gameObject == accept
				|| ((goTouchedObject.name == "CollectBalloon"
					|| goTouchedObject.name == "HarvestBalloon"
					|| goTouchedObject.name == "ExpBalloon")
					&& goTouchedObject.transform.parent.parent.parent.parent.gameObject == accept))
			{
				return true;
			}
			return false;			
		}
	}

	/// <summary>
	/// Stationary counts as a drag unless an object is selected; Canceled gives an empty name.
	/// </summary>
	private string GetTouchEventName(TouchPhase phase)
	{
		switch( phase )
		{
		case TouchPhase.Began:
			return "NyOnMouseDown";
		case TouchPhase.Stationary:
			if(ObjectCollider.goSelectedObject)
			{
				return string.Empty;
			}
			return "NyOnMouseDrag";
		case TouchPhase.Moved:
			return "NyOnMouseDrag";
		case TouchPhase.Ended:
			return "NyOnMouseUp";
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Only hits on these named objects, or on any object in layer 12, are handled; any other hit
	/// is ignored for the frame.
	/// </summary>
	private bool EventHitObject(Transform layObject)
	{
		if(layObject.name == "Collider"
			|| layObject.name == "Drag"
			|| layObject.name == "MapCollider"
			|| layObject.name == "ExpBalloon"
			|| layObject.name == "Balloon"
			|| layObject.name == "BreedBalloon"
			|| layObject.name == "HarvestBalloon"
			|| layObject.name == "ExploreBalloon"
			|| layObject.name == "CollectBalloon"
			|| layObject.name == "Image_Collider"
			|| layObject.gameObject.layer == 12)
		{
			return true;
		}
		return false;
	}
}
