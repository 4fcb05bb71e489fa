/*
 * Base behaviour for buildings and other objects placed on the park's square grid. It covers
 * selection, dragging, moving the object cell by cell, and focusing the camera on it. The static
 * goSelectedObject holds the one selected object; selecting another first puts the old one to
 * sleep through MSleepObject, which clears that field. Grid use is stored in
 * StageDirectorWithServer.mapData. Calc2DPos and Calc3DPos convert between a parent's local
 * position and a grid cell, through a 45-degree turn about the vertical axis. A move starts with
 * MMoveObject or MStartShop and ends with MCancelMove, MCancelShopping or a subclass, and the move
 * plane turns green or red as placement succeeds or fails.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;


/// <summary>
/// 全てのオブジェクトの基礎的な部分を定義
/// </summary>
public abstract class ObjectCollider : MonoBehaviour
{
	// Attr.

	// 施設の建設状況.
	public enum BuildingStage
	{
		STATE_1ST,
		STATE_2ND,
		STATE_FINISH,
	};

	// 施設の報酬の種類.
	public enum RewardType
	{
		TYPE_COIN,
		TYPE_FOODS,
		TYPE_EXP,
		TYPE_JEWELS,
		TYPE_JEWELS_FOUNTAIN,
	};

	/// <summary>
	/// Defaults to finished; BuildingGraphics picks the first-stage prefab only for STATE_1ST, so
	/// STATE_2ND and STATE_FINISH share the second prefab.
	/// </summary>
	public BuildingStage eBuildingStage = BuildingStage.STATE_FINISH;

	// このオブジェクトの状態.
	public enum State
	{
		STATE_SLEEP,
		STATE_SELECTED,
		STATE_CENTERING,
		STATE_MENU,
		STATE_MOVE,
		STATE_INFO,
		STATE_SHOP,
		STATE_BUY_ANOTHER,
		STATE_BUY_EGG,
		STATE_FOOD_GROWING,
		STATE_MOVE_DINOSAUR,
	}

	/// <summary>
	/// Set once a drag moves more than 0.5 units from vecStartPos; NyOnMouseUp then skips selection
	/// and clears it.
	/// </summary>
	protected bool boIsDragged ;
	/// <summary>
	/// Whether the parent's current cell was placeable on the last check; MMoveObject and
	/// MStartShop seed it, and MoveObjectWithMassUnit rewrites it every step.
	/// </summary>
	public bool boNoTouchOther ;
	/// <summary>
	/// Dinosaur count kept alongside cDinosaur; MPassDragon decrements it when one is handed over.
	/// </summary>
	public int iNumDragon ;
	readonly protected string ORIGINAL_SHADER_PATH = "Shaders/Unlit - Transparent Colored";
	readonly protected string FLASHING_SHADER_PATH = "Shaders/testShader";
	protected const int JACKPOT_FIRST_COUNT = 2;
	protected const int JACKPOT_FIRST_LV = 4;
	protected const string BUILDING_GRAPHICS_PATH0 = "Prefab/Item/obj_Building0";
	protected const string BUILDING_GRAPHICS_PATH1 = "Prefab/Item/obj_Building1";


	/// <summary>
	/// Move plane made by MakeMovePlane and destroyed by DeleteMovePlane; ChangeMovePlaneColor does
	/// nothing while it is null.
	/// </summary>
	GameObject goMovePlane ;
	/// <summary>
	/// Shared by every instance, so at most one object counts as selected; null means nothing is
	/// selected.
	/// </summary>
	public static GameObject goSelectedObject ;

	// このオブジェクトの持つ修飾.
	public Dinosaur[] cDinosaur;

	/// <summary>
	/// Static cache filled by the first instance's Start; later instances keep the first result.
	/// </summary>
	protected static GameObject goStageDirector;
	// 移動方向を外部に伝える.
	public Vector3 vecPrevPos ;

	// Down時の座標
	public Vector3 vecStartPos ;
	// 移動コマンドが発行された時点の座標を記録する
	public Vector3 vecInitPos;

	// 施設が移動ではなくドラゴンを移動させるのであれば、ドラゴンを識別するのに使う
	public int iMoveDragonNum = 0;

	/// <summary>
	/// Root of the visual children; shaders, sprite colours, box collider, audio source and splash
	/// effects are all looked up under it.
	/// </summary>
	public Transform traGraphicsRoot;

	/// <summary>
	/// Filled from the "graphics" child's MoveLineRoot by GetMoveLine.
	/// </summary>
	public GameObject[] goSkyMoveLine;
	public GameObject[] goSeaMoveLine;
	public GameObject[] goWalkMoveLine;

	// このオブジェクトの状態.
	public State eState;

	/// <summary>
	/// Subclasses set themselves up from saved map data; the ref lets them update the caller's
	/// copy.
	/// </summary>
	public abstract void Init( ref MapObjectData data );

	/// <summary>
	/// Subclasses react to a state change; selection in NyOnMouseUp passes STATE_SELECTED here
	/// rather than setting eState directly.
	/// </summary>
	public abstract void MSetStatus( State state );

	/// <summary>
	/// Receiving end of MPassDragon; empty here, so a receiver that does not override it drops the
	/// dinosaur.
	/// </summary>
	public virtual void MSetDragon( GameObject goDragon )
	{
	}

	public virtual void MSetDragon( MasterDinosaur masterDinosaur )
	{
	}

	public virtual void MDoneMove()
	{
	}

	public virtual void MDoneShopping()
	{
	}

	// Use this for initialization
	private void Start ()
	{
		// Looked up once only, since the field is static and shared.
		if( goStageDirector == null )
		{
			goStageDirector = GameObject.Find( "StageDirector" );
		}
	}


	/// <summary>
	///    親の持つ施設をカメラの中心に持ってくる
	/// </summary>
	/// <returns>IEnumerator</returns>
	public IEnumerator FocusOn()
	{
		// 中心位置の決定.
		this.eState = State.STATE_CENTERING;
		// Negated because the camera is centred by moving the StageDirector the opposite way from
		// the parent's offset.
		Vector3 targetPos = -transform.parent.localPosition;

		// Found again by name here, not taken from the static cache.
		GameObject goStageDirecter = GameObject.Find( "StageDirector" );
		// 施設の場所をカメラの中心に持ってくる.

		// 0.5秒で移動して欲しいので、移動したい距離を0.5で割ります。
		float distance = ( targetPos - goStageDirecter.transform.position ).magnitude;
		// Speed is distance over 0.5 so the trip takes about half a second; e.g. a 10-unit gap
		// gives 20 units per second.
		float speed = distance / 0.5f;

		// 移動したい距離を計算
		Vector3 unit = Vector3.zero;

		// ターゲットまで移動
		while ( this.eState == State.STATE_CENTERING
			&& ( targetPos.x != goStageDirecter.transform.localPosition.x || targetPos.z != goStageDirecter.transform.localPosition.z ) )
		{
			// 向かうべき方向を持つベクトル
			unit = targetPos - goStageDirecter.transform.localPosition;
			// Each axis steps by its share of the speed, so both axes reach the target together;
			// MoveTowards never overshoots, which lets the exact equality test above end the loop.
			unit.Normalize();

			// 配置をなるべく正確にするため、Vector2.Fabsを使いません
			goStageDirecter.transform.localPosition = new Vector3(

				Mathf.MoveTowards( goStageDirecter.transform.localPosition.x, targetPos.x, Mathf.Abs( speed * unit.x * Time.deltaTime )),
				goStageDirecter.transform.localPosition.y,
				Mathf.MoveTowards( goStageDirecter.transform.localPosition.z, targetPos.z, Mathf.Abs( speed * unit.z * Time.deltaTime ))
			);

			// コルーチンを順次処理
			yield return goStageDirecter.transform.localPosition;
		}
		// If something else changed eState during the trip, such as MSleepObject, the loop stops
		// early and the menu state is not entered.
		if( this.eState == State.STATE_CENTERING )
		{
			this.eState = State.STATE_MENU;
		}
	}

	/// <summary>
	///    オブジェクトに指定したシェーダーを適用する
	/// </summary>
	/// <param name="shaderPath">Resource下のシェーダのパス</param>
	protected void SetShader( string shaderPath )
	{
		// Assigns the shader to every enabled UIWidget under every UIPanel below traGraphicsRoot,
		// one widget at a time through the panel.
		var panels = traGraphicsRoot.GetComponentsInChildren<UIPanel>();
		var testShader = Resources.Load( shaderPath ) as Shader;

		foreach( var panel in panels )
		{
			UIWidget[] widgets = panel.GetComponentsInChildren<UIWidget>();
			foreach( var widget in widgets )
			{
				if( widget.enabled )
				{
					panel.SetShader( new Pair<UIWidget, Shader>( widget, testShader ) );
				}
			}
		}
	}
	/// <summary>
	/// Each yield of 0 resumes on the next frame, so the shader is applied two frames after the
	/// coroutine starts.
	/// </summary>
	protected IEnumerator SetShaderNotImmediate(string shaderPath)
	{
		yield return 0;
		yield return 0;
		this.SetShader(shaderPath);
	}
	/// <summary>
	/// Starts the flashing shader only when this object is the selected one.
	/// </summary>
	protected void FlashIfActive()
	{
		if(goSelectedObject == this.gameObject)
		{
			StartCoroutine(SetShaderNotImmediate(this.FLASHING_SHADER_PATH));
		}
	}

	/// <summary>
	/// Projects the mouse at this object's screen depth, so the point lies on a plane through the
	/// object; start and previous points begin equal.
	/// </summary>
	private void NyOnMouseDown()
	{
		this.vecStartPos = this.vecPrevPos = Camera.main.ScreenToWorldPoint(
			new Vector3( 
				Input.mousePosition.x,
				Input.mousePosition.y,
				Camera.main.WorldToScreenPoint( this.transform.position ).z
		) );
	}

	/// <summary>
	///    マウスドラッグした際の処理
	/// </summary>
	protected virtual void NyOnMouseDrag()
	{
		// Same depth projection as NyOnMouseDown, so the subtraction against vecStartPos and
		// vecPrevPos compares points on one plane.
		Vector3 worldMousePos = Camera.main.ScreenToWorldPoint(
			new Vector3(
				Input.mousePosition.x,
				Input.mousePosition.y,
				Camera.main.WorldToScreenPoint( this.transform.position ).z
			)
		);

		// やっぱすっきりしない
		if( ( goSelectedObject == this.gameObject		            // 自分が選ばれてる時
			        && ( this.eState == State.STATE_CENTERING	 	// かつ、中央に戻っている時
			|| this.eState == State.STATE_MENU ) ) )	            // またはメニュー表示
		{
			// Dragging the selected object while it is centring or showing its menu deselects it
			// instead of panning.
			this.MSleepObject();
			return ;
		}
		else if( this.eState == State.STATE_MOVE
			 || this.eState == State.STATE_SHOP
		)
		{
			// In move or shop mode the drag moves the object on the grid and does not pan the
			// view.
			this.MoveObjectWithMassUnit();
			return ;
		}
		else if( goSelectedObject != this.gameObject && goSelectedObject != null 
			&& goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE
			&& goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_SHOP  
			&& goSelectedObject.GetComponent<ObjectCollider>().eState != State.STATE_MOVE_DINOSAUR
			&& StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT
			)
		{
			// Another object is selected but not locked in a move, shop or dinosaur move, and no
			// path is being edited, so it is put to sleep and panning goes on below.
			goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
		}


		// ドラッグしたかどうかの切片
		if( ( worldMousePos - vecStartPos ).magnitude > 0.5f )
		{
			// A drag of 0.5 world units or less still counts as a tap in NyOnMouseUp.
			boIsDragged = true;
		}

		// ドラッグ用の変数に現在のマウスの位置を入力
		// これにより、どれだけ移動したかを割り出せる.
		// ※シーンでの位置を取っているので注意

		Vector3 drec = worldMousePos - this.vecPrevPos;
		this.vecPrevPos = worldMousePos;

		drec.y = 0.0f;

		// Only the frame's delta is sent, with height zeroed, so the grandparent's Translate
		// handler pans on the ground plane.
		transform.parent.parent.SendMessage( "Translate", drec );
	}

	/// <summary>
	///    マウスアップした際の処理
	/// </summary>
	protected virtual void NyOnMouseUp()
	{
		// Only taps in the normal visit type change selection; the dragged flag is cleared in
		// every case.
		if ((int)Option.VisitType == (int)Option.VISIT_TYPE.NORMAL) {
			// 移動型選択時に対応
			if( !this.boIsDragged && this.eState != State.STATE_MOVE && this.eState != State.STATE_SHOP && StageDirectorWithServer.eState != StageDirectorWithServer.State.STATE_PATH_EDIT)
			{
				// Selection here does not call FocusOn, unlike MSelectObject, so the view is not
				// centred on the object.
				if( goSelectedObject != gameObject )	// 他オブジェクトが選ばれている
				{
					// 子オブジェクトが選ばれていない場合
					if( goSelectedObject != null )
					{
						
						// ロック状態になり得るか
						if(MObjectUnlockState())
						{
							// Sent as a message before goSelectedObject is overwritten, because
							// MSleepObject clears that static field.
							goSelectedObject.SendMessage( "MSleepObject" );
							goSelectedObject = gameObject;
							StageDirectorWithServer.MSelectedObject( this.gameObject.transform.parent.tag );
							// 施設は中心に持ってこない
							this.MSetStatus( ObjectCollider.State.STATE_SELECTED );
							this.BuildingSound( true );
						}

					}
					// 親が選択されていない場合
					else
					{
						goSelectedObject = gameObject;
						StageDirectorWithServer.MSelectedObject( this.gameObject.transform.parent.tag );
						this.MSetStatus( ObjectCollider.State.STATE_SELECTED );
						this.BuildingSound( true );
					}
				}
				else	// 自分が選ばれている.,
				{
					// While this object is moving a dinosaur, tapping it again leaves its state
					// alone; otherwise it goes back to STATE_SELECTED without restarting the
					// sound.
					if( this.eState != State.STATE_MOVE_DINOSAUR )
					{			
						goSelectedObject = gameObject;

						StageDirectorWithServer.MSelectedObject( this.gameObject.transform.parent.tag );
						this.MSetStatus( ObjectCollider.State.STATE_SELECTED );
					}
				}
			}
		}
		this.boIsDragged = false;
	}

	/// <summary>
	/// Returns seconds from from to to, negative when to is earlier; e.g. 10:00:00 to 10:01:30
	/// gives 90.
	/// </summary>
	protected float SubstractTime( System.DateTime from, System.DateTime to )
	{
		return (float)(to - from).TotalSeconds;
	}

	/// <summary>
	/// Follows the mouse, snapping the parent to free cells and trying nearby cells when the cell
	/// under the mouse is blocked. The mouse point is taken at the parent's screen depth, so dt is
	/// its offset from the parent on the ground plane.
	/// </summary>
	private void MoveObjectWithMassUnit()
	{
		// Currently Mouse Position
		Vector3 currentMousePosition = Camera.main.ScreenToWorldPoint(
			new Vector3(
				Input.mousePosition.x,
				Input.mousePosition.y,
				Camera.main.WorldToScreenPoint( transform.parent.position ).z
			)
		);

		// Calc differences mouse of previous position to currently.
		Vector3 dt = currentMousePosition - transform.parent.position;
		// Height is dropped so only grid-plane motion reaches Calc2DPos.
		dt.y = 0.0f;

		// Calculate currently building location to optimized.
		Vector3 vPosition = Calc2DPos( transform.parent.localPosition + dt, transform.localScale.z );

		// If currently location ware placed
		bool boCanPlace = CanPlace( (int)vPosition.x, (int)vPosition.z, (int)transform.localScale.z );

		// The world position will be determined by the distance of the amount the mouse moved.
		// This is on the condition that the number of drag of mouse is to be greater than
		// a certain value.
		if( dt.sqrMagnitude > 1.0f )
		{
			// Location of the offset Correction to enable whether to arrange the free
			// rotation of the conditions.
			int[] CorrectionVal = new int [] { 0, -1, 1 };

			// Save the current location from Calc2DPos() to temp variable.
			Vector3 currentLoc = ( boNoTouchOther == true && boCanPlace == false ) ?
				vPosition : Calc2DPos( transform.parent );

			// That does not match the Calc2DPos() results, set the value to temp variability with multiple judgment 
			// to that direction.
			if( boCanPlace == false )
			{
				// X is greater than zero.
				if( dt.x > 0.0f )
				{
					// Z is greater than zero.
					if( dt.z > 0.0f )
					{
						// Comparison to the transform.localScale.z is a factor is one cell by one cell.
						// However, the first case is calculated as (X + 0, Z + 1).
						for( int i = 0 ; i < 3 ; i++ )
						{
							// Blocked cell with positive x and z drag: tries one step up in z with
							// x offsets 0, -1, +1, taking the first that fits; in grid terms,
							// world x is negated and turned 45 degrees.
							if( CanPlace( (int)( currentLoc.x ) + CorrectionVal[i], (int)( currentLoc.z ) + 1, (int)transform.localScale.z ) )
							{
								vPosition.x = currentLoc.x + CorrectionVal[i] ;
								vPosition.z = currentLoc.z + 1;

								boCanPlace = true;
								break;
							}
						}
					}
					// Z is not greater than zero.
					else
					{
						// Comparison to the transform.localScale.z is a factor is one cell by one cell.
						// However, the first case is calculated as (-1 ,Z + CorrectionVal[i]).
						for( int i = 0 ; i < 3 ; i++ )
						{
							// Positive x, non-positive z drag: tries x - 1 with z offsets 0, -1,
							// +1.
							if( CanPlace( (int)( currentLoc.x ) - 1, (int)( currentLoc.z ) + CorrectionVal[i], (int)transform.localScale.z ) )
							{
								vPosition.x = currentLoc.x - 1 ;
								vPosition.z = currentLoc.z + CorrectionVal[i];

								boCanPlace = true;
								break;
							}
						}

					}
				}
				else
				{
					if( dt.z > 0.0f )
					{
						// Comparison to the transform.localScale.z is a factor is one cell by one cell.
						// However, the first case is calculated as (+1 , Z + CorrectionVal[i]).
						for( int i = 0 ; i < 3 ; i++ )
						{
							// Non-positive x, positive z drag: tries x + 1 with z offsets 0, -1,
							// +1.
							if( CanPlace( (int)( currentLoc.x ) + 1, (int)( currentLoc.z ) + CorrectionVal[i], (int)transform.localScale.z ) )
							{
								vPosition.x = currentLoc.x + 1 ;
								vPosition.z = currentLoc.z + CorrectionVal[i];

								boCanPlace = true;
								break;
							}
						}

					}
					else
					{

						// Comparison to the transform.localScale.z is a factor is one cell by one cell.
						// However, the first case is calculated as (X + CorrectionVal[i] , Z - 1).
						for( int i = 0 ; i < 3 ; i++ )
						{
							// Both non-positive: tries z - 1 with x offsets 0, -1, +1.
							if( CanPlace( (int)( currentLoc.x ) + CorrectionVal[i], (int)( currentLoc.z ) - 1, (int)transform.localScale.z ) )
							{
								vPosition.x = currentLoc.x + CorrectionVal[i] ;
								vPosition.z = currentLoc.z - 1;

								boCanPlace = true;
								break;
							}
						}
					}
				}
			}
		}

		// Current position of the difference if it is greater than the movable unit, 
		// reset the location shifting amount appropriately.
		// Keep the current position if it is smaller than the movable unit.

		if( boNoTouchOther == true && boCanPlace == true )
		{
			// The last cell and this one are both free, so the parent snaps to the new cell with
			// no colour change.
			this.Place( (int)vPosition.x, (int)vPosition.z );
		}
		else
		{
			// Cells are measured from the candidate cell when the last position was free, and from
			// the parent's own cell otherwise.
			if( boNoTouchOther == true && boCanPlace == false )
			{
				// 左上限を設けている
				if( (currentMousePosition - transform.position).sqrMagnitude > 6.0f )
				{
					// Leaving a free cell for a blocked one: the object follows the mouse freely
					// and turns red only once the mouse is more than sqrt(6), about 2.45 units,
					// away.
					transform.parent.localPosition += dt;
					this.ChangeMovePlaneColor( Color.red );
				}
				else
				{
					// Within that radius the object stays put and is treated as still placeable,
					// so a small wobble does not leave the free cell.
					boCanPlace = true;
				}
			}
			else if( boNoTouchOther == false && boCanPlace == true )
			{
				// Coming back from a blocked position to a free cell snaps it there and turns the
				// plane green.
				Place( (int)vPosition.x, (int)vPosition.z );
				this.ChangeMovePlaneColor( Color.green );
			}
			else if( boNoTouchOther == false && boCanPlace == false )
			{

				// Blocked before and still blocked: it keeps following the mouse, red.
				transform.parent.localPosition += dt;
				this.ChangeMovePlaneColor( Color.red );
			}
		}
		// This result becomes the "last check" for the next call and for callers reading
		// boNoTouchOther.
		boNoTouchOther = boCanPlace;
	}

	/// <summary>
	/// Moves the parent to the local position of grid cell (x, z), with the footprint size taken
	/// from localScale.x.
	/// </summary>
	public void Place( int x, int z )
	{
		Vector3 calcPosition = Calc3DPos( x, z, transform.localScale.x );
		transform.parent.localPosition = calcPosition;
	}

	// コンバートの基準はシーン上の3D
	// オブジェクトのスケールから2Dの座標をゲットする
	public static Vector3 Calc2DPos( Transform obj )
	{
		// Get the current scale of the building.
		float scale = obj.GetComponentInChildren<ObjectCollider>().transform.localScale.x ;

		// In the case of a horizontal, and then ( 45 degrees , Y - axis ) to change the coordinate.
		Vector3 vPosition = Quaternion.AngleAxis( 45 ,Vector3.down ) * obj.transform.localPosition ;

		// Rerange Map-Data
		Vector3 dt = StageDirectorWithServer.GetMapScale();

		// Save valid value
		vPosition.x = Mathf.Round( -vPosition.x + ( dt.x / 2.0f ) - ( scale / 2.0f ) );
		// Uses the map size and the footprint from the child ObjectCollider's localScale.x; the
		// turned position is negated in x, shifted by half the map minus half the footprint, and
		// rounded to a whole cell.
		vPosition.z = Mathf.Round( vPosition.z + ( dt.z / 2.0f ) - ( scale / 2.0f ) );

		return vPosition ;
	}
	// ↑のオーバーロード
	// 初期位置保持を用意したいから
	// local座標を直でぶちこもう
	public static Vector3 Calc2DPos( Vector3 pos, float objectScale )
	{
		// Same conversion as the Transform overload but for a raw local position and an explicit
		// footprint, so a position can be tested before the parent moves there.
		Vector3 dt = StageDirectorWithServer.GetMapScale();

		pos = Quaternion.AngleAxis( 45 ,Vector3.down ) * pos ;

		pos.x = Mathf.Round( -pos.x + dt.x / 2.0f - ( objectScale / 2.0f ) );
		pos.z = Mathf.Round( pos.z + dt.z / 2.0f - ( objectScale / 2.0f ) );

		return pos;
	}

	// 建築物の場所を決定する
	// CONVERT From The 2D to The 3D
	public static Vector3 Calc3DPos( int x, int z, float scale )
	{

		// Inverse of Calc2DPos; with a 40 by 40 map and footprint 4, cell (18, 18) gives 18 - 20 +
		// 2 = 0 on both axes, so the origin, and Calc2DPos maps the origin back to 18.
		Vector3 pos = new Vector3( x, 0.0f, z ) ;

		Vector3 dt = StageDirectorWithServer.GetMapScale();

		pos.x = pos.x - ( dt.x / 2.0f ) + ( scale / 2.0f );
		pos.z = pos.z - ( dt.z / 2.0f ) + ( scale / 2.0f );

		pos.x = -pos.x;
		pos = Quaternion.AngleAxis( -45 ,Vector3.down ) * pos ;

		return pos;
	}

	// このオブジェクトが置ける座標なのかを返す
	// Arrangeable The Position?
	protected bool PositionCanPlace()
	{
		// Tests the parent's current cell with a square footprint of localScale.x cells.
		Vector3 vPosition = Calc2DPos( transform.parent );
		return CanPlace( (int)vPosition.x, (int)vPosition.z, (int)transform.localScale.x );
	}

	// 当たり判定
	private bool CanPlace( int x, int z , int scale )
	{
		// Checks a scale-by-scale square of cells starting at (x, z); the map is indexed [z, x],
		// with rows in dimension 0. Any cell off the map returns false at once. Otherwise only
		// NONE and PATH cells count as free, so paths may be built over. A scale of 0 checks
		// nothing and returns true.
		bool flag = true;
		for( int i=x ; i<( x + scale ) ; i++ )
		{
			for( int j=z ; j<( z + scale ) ; j++ )
			{
				if( i < 0 || j < 0 || j >= StageDirectorWithServer.mapData.GetLength( 0 ) || i >= StageDirectorWithServer.mapData.GetLength( 1 ) )
				{
					return false;
				}
				// こんか所に建てられない！ :/
				if( StageDirectorWithServer.mapData[j, i] != MapData.ObjectType.NONE && StageDirectorWithServer.mapData[j, i] != MapData.ObjectType.PATH)
				{
					flag = false;
				}
			}
		}
		if( flag != true )
			return false;

		return true;
	}

	/// <summary>
	///    移動用の平面作成して、オブジェクトを半透明に
	/// </summary>
	public void MakeMovePlane()
	{
		// Instantiate takes this position as world space; the plane is then reparented to this
		// object's parent.
		Vector3 vPosition = transform.localPosition ;
		goMovePlane = Instantiate(
			Resources.Load( "Prefab/Object/MovePlane" ),
			vPosition,
			Quaternion.AngleAxis( 45, Vector3.up ) * Quaternion.AngleAxis( 90,  Vector3.right )
		) as GameObject ;


		// The plane's local x and y come from the footprint's x and z because the plane is turned
		// 90 degrees about x to lie flat.
		goMovePlane.transform.parent = this.transform.parent.transform ;
		goMovePlane.transform.localScale = new Vector3(
			this.transform.localScale.x,
		    this.transform.localScale.z,
			1
		);

		// Turning (0, 0, -30) by -30 degrees about the left axis gives about (0, 15, -25.98);
		// after the 0.2 drop below, the object and its graphics move there together.
		vPosition = Quaternion.AngleAxis( -30, Vector3.left ) * Vector3.back * 30 ;
		// ずらす部分
		vPosition.y -= 0.2f;
		this.transform.localPosition = traGraphicsRoot.localPosition = vPosition ;

		// The plane sits 0.01 below the lifted object.
		this.goMovePlane.transform.localPosition = vPosition + ( Vector3.up * -0.01f );

		// 建てられないのを表示させる
		if( boNoTouchOther == true )
		{
			this.ChangeMovePlaneColor( Color.green );
		}
		else
		{
			this.ChangeMovePlaneColor( Color.red );
		}

		// 全てのImageColliderを戻す
		UnSetImageColliderAll();
		// このオブジェクトのImageColliderは使用可能にする
		this.MSetImageCollider();

	}

	/// <summary>
	/// Turns the box collider back on for every object in each GameObjectList group; decorations
	/// without a CDecoration component are skipped, and the single nest, lab and camp are
	/// null-checked.
	/// </summary>
	private void SetImageColliderAll()
	{
		foreach(GameObject foodhouse in GameObjectList.foodhouse)
		{
			foodhouse.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}

		foreach(GameObject obstacle in GameObjectList.obstacle)
		{
			obstacle.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}

		foreach(GameObject habitats in GameObjectList.habitats)
		{
			habitats.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}

		foreach(GameObject decoration in GameObjectList.decoration)
		{
			//Habitat、Obstacle、Summoner、Storageは、ObjectColliderを持たないので処理しない.
			if(decoration.GetComponentInChildren<CDecoration>() == null)
			{
				continue;
			}else{
				decoration.GetComponentInChildren<CDecoration>().MSetImageCollider();
			}
		}

		foreach(GameObject coinPot in GameObjectList.coinPot)
		{
			coinPot.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}

		if( GameObjectList.nest != null )
		{
			GameObjectList.nest.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}

		if (GameObjectList.lab != null)
		{
			GameObjectList.lab.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}

		if( GameObjectList.exploreCamp != null )
		{
			GameObjectList.exploreCamp.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
	}

	/// <summary>
	/// Mirror of SetImageColliderAll that turns the colliders off; MakeMovePlane calls it before
	/// turning this object's own collider back on.
	/// </summary>
	private void UnSetImageColliderAll()
	{
		foreach( GameObject foodhouse in GameObjectList.foodhouse )
		{
			foodhouse.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}

		foreach( GameObject obstacle in GameObjectList.obstacle )
		{
			obstacle.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}

		foreach( GameObject habitats in GameObjectList.habitats )
		{
			habitats.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		

		foreach(GameObject coinPot in GameObjectList.coinPot)
		{
			coinPot.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}

		foreach( GameObject decoration in GameObjectList.decoration )
		{
			//Habitat、Obstacle、Summoner、Storageは、ObjectColliderを持たないので処理しない.
			if(decoration.GetComponentInChildren<CDecoration>() == null)
			{
				continue;
			}else{
				decoration.GetComponentInChildren<CDecoration>().MUnSetImageCollider();
			}
		}

		if( GameObjectList.nest != null )
		{
			GameObjectList.nest.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		
		if (GameObjectList.lab != null)
		{
			GameObjectList.lab.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}

		if( GameObjectList.exploreCamp != null )
		{
			GameObjectList.exploreCamp.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
	}

	/// <summary>
	///    移動用の平面を消して、オブジェクトを戻す
	///    </summary>
	public void DeleteMovePlane()
	{
		// Undoes the lift from MakeMovePlane by putting this object and its graphics at a fixed
		// local offset, then turns every object's collider back on.
		Destroy( goMovePlane );

		Vector3 pos =  new Vector3( 0.0f, -0.39f, 0f  );

		this.transform.localPosition = pos;
		traGraphicsRoot.localPosition = pos;

		SetImageColliderAll();
	}

	/// <summary>
	///   オブジェクトを移動用の平面の色を変える.(建築可能:緑, 建築不可:赤)
	/// </summary>
	/// <param name="color">変える色.</param>
	public void ChangeMovePlaneColor( Color color )
	{
		// Without a move plane it only logs, so calling this outside a move is harmless.
		if( goMovePlane == null )
		{
			DebugPlayMode.Log( "ERROR: NULL POINTER at ObjectCollider.cs" ) ;
			return;
		}
		goMovePlane.renderer.material.SetColor( "_TintColor", color );
	}

	/// <summary>
	///    選ばれているオブジェクトを変更する
	///    いつ：シーンに新しく置いた時
	///          クリックしていないオブジェクトをクリックした時(check前にしょり)
	///          カメラを見回している時(Checkの前に実施中)
	///          いづれか、どちらも完了したあと
	///    </summary>
	public void MSelectObject()
	{
		// Sleeps the previous selection first because MSleepObject clears goSelectedObject; this
		// object is then recorded as selected.
		if(goSelectedObject && ( goSelectedObject != gameObject ))
		{
			goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
		}
		goSelectedObject = gameObject;
		SoundManager.PlaySE( SoundManager.SE_TYPE.OBJECT_SELECT, false, 1.0f );
		// TipsはCenterFocusFlagが必要なために呼ぶべきではない

		StageDirectorWithServer.MSelectedObject(transform.parent.tag);
		this.BuildingSound(true);
		// Flashing starts two frames later, after the coroutine's frame delay, while FocusOn
		// starts centring the view now.
		StartCoroutine(SetShaderNotImmediate(FLASHING_SHADER_PATH));

		StartCoroutine(FocusOn());
	}

	/// <summary>
	/// Clears goSelectedObject even when this object is not the selected one, and tells the stage
	/// director the "map" is selected again.
	/// </summary>
	public void MSleepObject()
	{
		eState = State.STATE_SLEEP;
		goSelectedObject = null;
		StageDirectorWithServer.MSelectedObject("map");

		StartCoroutine(SetShaderNotImmediate(ORIGINAL_SHADER_PATH));

		this.BuildingSound( false );
	}


	/// <summary>
	/// Sleeps only while MObjectUnlockState allows selection to change.
	/// </summary>
	public void MSleepObjectWithState()
	{
		if(MObjectUnlockState())
		{
			MSleepObject();
		}
	}

	/// <summary>
	/// False during path editing or while the selected object is moving, shopping or moving a
	/// dinosaur; true otherwise, including when nothing is selected.
	/// </summary>
	public static bool MObjectUnlockState()
	{
		if( StageDirectorWithServer.eState == StageDirectorWithServer.State.STATE_PATH_EDIT )
		{
			return false;
		}
		else
		{
			if(goSelectedObject)
			{
				ObjectCollider obj = goSelectedObject.GetComponent<ObjectCollider>();
				return (	obj.eState != State.STATE_MOVE
					&&  obj.eState != State.STATE_SHOP
					&&  obj.eState != State.STATE_MOVE_DINOSAUR
				);
			}
			else
			{
				return true;
			}
		}
	}

	// このオブジェクトが明け渡さなくてはならないドラゴンがいた際に
	// 明け渡すことになる先のオブジェクトをここを経由して決める
	public virtual void MPassDragon( GameObject dragonReceiver )
	{
		// The receiver must carry ObjectCollider on its own GameObject, and slot iMoveDragonNum
		// must hold a dinosaur; the slot is emptied after the hand-over and both objects end
		// asleep.
		ObjectCollider oc = dragonReceiver.GetComponent<ObjectCollider>();
		//		オブジェクト型クラスのdragon[ ]へわたす
		oc.MSetDragon( cDinosaur [ iMoveDragonNum ].gameObject );
		cDinosaur[iMoveDragonNum] = null;
		// 条件を回収、復活
		Habitat.MDisableMoveAllowAll ();
		iNumDragon --;
		MSleepObject();
		oc.MSleepObject();
	}

	/// <summary>
	///    MObject移動モード遷移
	/// </summary>
	public void MMoveObject( bool makeMovePlane = true )
	{
		// オブジェクトを移動可能に
		eState = State.STATE_MOVE;
		// The original shader is set at once, which stops any flashing before the move begins.
		SetShader(this.ORIGINAL_SHADER_PATH);

		// take off self space for default
		MappingObject( transform, MapData.ObjectType.NONE );

		// The object's own cells are cleared just above this line so its old footprint does not
		// block the check.
		boNoTouchOther = this.PositionCanPlace();

		if( makeMovePlane )
		{
			// 移動用のプレーンを生成
			MakeMovePlane();
		}

		// Saved so MCancelMove can return the parent here.
		vecInitPos = transform.parent.localPosition;
	}
	/// <summary>
	/// MObjectショップモード遷移
	/// </summary>
	public void MStartShop()
	{
		// オブジェクトをショップ可能に
		eState = State.STATE_SHOP;

		// Unlike MMoveObject, the map cells under the object are not cleared before the
		// placeability check.
		SetShader(this.ORIGINAL_SHADER_PATH);

		boNoTouchOther = this.PositionCanPlace();

		// 移動用のプレーンを生成
		MakeMovePlane();

		vecInitPos = transform.parent.localPosition;
	}

	/// <summary>
	///    Move時オブジェクトを移動前の場所にもどす
	///    </summary>
	public virtual void MCancelMove()
	{
		// Position is restored before MappingObject, which reads the parent's position to find the
		// cells to mark again.
		transform.parent.localPosition = this.vecInitPos;

		// マッピングを復帰
		MappingObject( this.transform, this.GetObjectType() );

		this.DeleteMovePlane();
		this.MSleepObject();
	}

	/// <summary>
	/// Unity's Destroy takes effect at the end of the frame, so this instance still runs to the end
	/// of the method.
	/// </summary>
	public virtual void MCancelShopping()
	{
		StageDirectorWithServer.MSelectedObject( "map" );

		Destroy( transform.parent.gameObject );

		goSelectedObject = null;
	}

	/// <summary>
	///    部屋編集モードにはいるとき用の(部屋の見栄えには関係しない)
	/// </summary>
	public void MSetSemitransparent()
	{
		// Every sprite is set to white at half alpha, which replaces any earlier sprite tint.
		UISprite[] sprs = this.traGraphicsRoot.GetComponentsInChildren<UISprite>();
		Color myColor = new Color( 1.0f, 1.0f, 1.0f, 0.5f );
		foreach(UISprite spr in sprs)
		{
			spr.color = myColor;
		}
	}

	/// <summary>
	/// Resets every sprite to opaque white rather than restoring its earlier colour.
	/// </summary>
	public void MUnSetSemitransparent()
	{
		UISprite[] sprs = this.traGraphicsRoot.GetComponentsInChildren<UISprite>();
		Color myColor = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
		foreach(UISprite spr in sprs)
		{
			spr.color = myColor;
		}
	}

	/// <summary>
	/// Affects only the first BoxCollider found under traGraphicsRoot, if any.
	/// </summary>
	public void MSetImageCollider()
	{
		BoxCollider boxCollider = this.traGraphicsRoot.GetComponentInChildren<BoxCollider>();
		if(boxCollider)
		{
			boxCollider.enabled = true;
		}
	}

	public void MUnSetImageCollider()
	{
		BoxCollider boxCollider = this.traGraphicsRoot.GetComponentInChildren<BoxCollider>();
		if(boxCollider)
		{
			boxCollider.enabled = false;
		}
	}
	/// <summary>
	/// The old "graphics" child is destroyed immediately, so the new one can take the same name and
	/// be found right away; size is squareSize / 5, e.g. 10 gives a scale of 2.
	/// </summary>
	protected void BuildingGraphics( int squareSize )
	{
		DestroyImmediate( this.traGraphicsRoot.Find( "graphics" ).gameObject );

		GameObject gmo;
		if(this.eBuildingStage == BuildingStage.STATE_1ST)
		{
			gmo = Instantiate( Resources.Load( BUILDING_GRAPHICS_PATH0 ) ) as GameObject;
		}else{
			gmo = Instantiate( Resources.Load( BUILDING_GRAPHICS_PATH1 ) ) as GameObject;
		}
		gmo.name = "graphics";
		gmo.transform.parent = this.traGraphicsRoot;
    	gmo.transform.localPosition = new Vector3( 0, 0, 0 );
		float scale = (float)squareSize/5.0f;
		gmo.transform.localScale = new Vector3( scale, scale, scale );

		if( this.gameObject == goSelectedObject )
		{
			this.BuildingSound( true );
		}
		else
		{
			this.BuildingSound( false );
		}
	}
	/// <summary>
	/// Reads the "graphics" child made by BuildingGraphics or the prefab, so it must run after that
	/// child exists.
	/// </summary>
	protected void GetMoveLine()
	{
		MoveLineRoot moveLineRoot =  this.traGraphicsRoot.FindChild("graphics").GetComponent<MoveLineRoot>();
		goWalkMoveLine = moveLineRoot.goWalkMoveLine;
		goSeaMoveLine = moveLineRoot.goSeaMoveLine;
		goSkyMoveLine = moveLineRoot.goSkyMoveLine;
	}
	// 施設の報酬演出. 2013/12/16 現在イベント駆動.
	protected void MakeSplash(RewardType type, int value=0)
	{
		// The jewel fountain uses the path with "NonOneShot" added, sits lower, and is destroyed
		// after 1.5 seconds; coins also play a sound.
		string path = "Prefab/Item/Splash";
		if( type == RewardType.TYPE_JEWELS_FOUNTAIN )
		{
			path += "NonOneShot";
		}
		GameObject gmo = Instantiate( Resources.Load( path ) ) as GameObject;
		gmo.transform.parent = this.traGraphicsRoot;
		gmo.transform.localPosition = new Vector3( 0, 1192.0f, -1500.0f );
		gmo.transform.localRotation = Quaternion.Euler( 30, 0, 0 );
		gmo.transform.localScale = new Vector3( 1, 1, 1 );
		if( type == RewardType.TYPE_JEWELS_FOUNTAIN )
		{
			gmo.transform.localPosition = new Vector3( 0, 972.0f, -1500.0f );
			gmo.GetComponent<SplashAnimation>().Invoke( "Destroy", 1.5f );
		}
		SplashAnimation sa = gmo.GetComponent<SplashAnimation>();
		if( type == RewardType.TYPE_COIN )
		{
			SoundManager.PlaySE( SoundManager.SE_TYPE.COIN_COLLECT, false );
		}
		sa.Initalize( type, value );

		// ピッカー流用
		gmo.transform.parent = this.transform.parent.parent;
	}
	/// <summary>
	/// Mutes the first AudioSource under traGraphicsRoot when not playing, and always while the
	/// sound-effect option is off.
	/// </summary>
	protected void BuildingSound(bool isPlaying)
	{
		AudioSource s = this.traGraphicsRoot.GetComponentInChildren<AudioSource>();
		if( s )
		{
			s.mute = !isPlaying;

			if (!Option.GetOption (Option.OPTION_TYPE.SE_ENABLED)) {
				s.mute = true;
			}
		}
	}

	// パスの破壊処理
	protected void DestroyPath()
	{
		// 2D座標を取得
		Vector3 original2Dpos = Calc2DPos( transform.parent );
		// マップにおいてパスがおかれている場所を
		for( int i = (int)(original2Dpos.x) ; i < (int)(original2Dpos.x + this.transform.localScale.x ) ; i++ )
		{
			// Walks the footprint (localScale.x by localScale.z cells, indexed [z, x]) and
			// destroys every path object found under it.
			for( int j = (int)(original2Dpos.z) ; j < (int)(original2Dpos.z + this.transform.localScale.z ) ; j++ )
			{
				// パスがあったら無条件に
				if(StageDirectorWithServer.mapData[j,i] == MapData.ObjectType.PATH)
				{
					GameObjectList.GetPath(j, i).MDestroy() ;
				}
			}
		}
	}
	/// <summary>
	/// Writes type into every cell of the parent's footprint; e.g. cell (10, 7) with a 2 by 2 scale
	/// sets mapData[7..8, 10..11]. The footprint must lie inside the map, as C# array indexing
	/// throws otherwise.
	/// </summary>
	protected void MappingObject( Transform obj_collider, MapData.ObjectType type )
	{
		// 2D座標を取得
		Vector3 pos2d = Calc2DPos( obj_collider.parent );

		// マップにマッピング(x : 4 , z : 4)の場合、
		// x...4座標, y...5座標 と z...4座標,z....5座標にマッピングする必要がある。
		for( int i = (int)(pos2d.x) ; i < (int)(pos2d.x + obj_collider.localScale.x ) ; ++i )
		{
			for( int j = (int)(pos2d.z) ; j < (int)(pos2d.z + obj_collider.localScale.z) ; ++j )
			{
				StageDirectorWithServer.mapData[j,i] = type ;
			}
		}
	}
	// オブジェクトタイプ取得
	public MapData.ObjectType GetObjectType()
	{
		// Typeで判断, マップにオブジェクトをマッピングします
		// マップ情報を更新します.
		if( this is CDecoration )
		{
			// Returns the map type of the first class in this chain that matches this object;
			// anything unmatched is NONE.
			return MapData.ObjectType.DECORATION;
		}
		else if( this is ExploreCamp )
		{
			return MapData.ObjectType.EXPLORE_CAMP;
		}
		else if( this is FoodHouse )
		{
			return MapData.ObjectType.FOOD_HOUSE;
		}
		else if( this is Habitat )
		{
			return MapData.ObjectType.HABITAT;
		}
		else if( this is Lab )
		{
			return MapData.ObjectType.LAB;
		}
		else if( this is Nest )
		{
			return MapData.ObjectType.NEST;
		}
		else if( this is Obstacle )
		{
			return MapData.ObjectType.OBSTACLE;
		}
		else if( this is CPath )
		{
			return MapData.ObjectType.PATH;
		}
		else if( this is CoinPot )
		{
			return MapData.ObjectType.COIN_POT;
		}
		else if( this is JewelMine )
		{
			return MapData.ObjectType.JEWEL_MINE;
		}
		else if( this is Storage )
		{
			return MapData.ObjectType.STORAGE;
		}
		else if( this is Summoner )
		{
			return MapData.ObjectType.SUMMONER;
		}

		return MapData.ObjectType.NONE;
	}

	/// <summary>
	/// Static version of FocusOn that ignores object state and always runs until the camera
	/// arrives. It first creates a 1000 by 1000 collider named "Input Canceler" in front of the
	/// view and destroys it on arrival. The speed is again distance over 0.5.
	/// </summary>
	public static IEnumerator FocusOnVector3( Vector3 target )
	{
		target = - target;
		GameObject targetObject = new GameObject();
		targetObject.AddComponent<BoxCollider>().size = new Vector3( 1000, 1000, 0 );
		targetObject.transform.localRotation = Quaternion.AngleAxis( 30f, Vector3.right );
		targetObject.transform.position = new Vector3( 0f, 22f, -35f );
		targetObject.name = "Input Canceler";
		GameObject goStageDirecter = GameObject.Find( "StageDirector" );


		// 引数の値に応じて、自動フォーカスの移動時間を変更する

		// 0.5秒で移動して欲しいので、移動したい距離を0.5で割ります。
		float distance = ( target - goStageDirecter.transform.position ).magnitude;
		float speed = distance / 0.5f;
		
		// 移動したい距離を計算
		Vector3 unit = Vector3.zero;
		
		// ターゲットまで移動
		while ( target.x != goStageDirecter.transform.localPosition.x || target.z != goStageDirecter.transform.localPosition.z )
		{
			// 向かうべき方向を持つベクトル
			unit = target - goStageDirecter.transform.localPosition;
			unit.Normalize();

			// 配置をなるべく正確にするため、Vector2.Fabsを使いません
			goStageDirecter.transform.localPosition = new Vector3(

				Mathf.MoveTowards( goStageDirecter.transform.localPosition.x, target.x, Mathf.Abs( speed * unit.x * Time.deltaTime )),
				goStageDirecter.transform.localPosition.y,
				Mathf.MoveTowards( goStageDirecter.transform.localPosition.z, target.z, Mathf.Abs( speed * unit.z * Time.deltaTime ))
				);

			// コルーチンを順次処理
			yield return goStageDirecter.transform.localPosition;
		}


		Destroy( targetObject );

		yield break;
	}
}
