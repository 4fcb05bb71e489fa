/*
 * Models one square of road on the 2D map grid. Init loads its data and master entry, scales it to
 * its square and computes its grid cell. MChangeObject counts the road neighbours in
 * StageDirectorWithServer.mapData and picks a GraphicType. ChangeGraphicObject swaps in the
 * matching prefab and records the shape in cData.status. Tapping a road in path-edit state runs
 * MDestroy, which refunds half the price, clears the cell and makes each neighbouring road
 * recompute its shape. In any other state, the tap selects the road.
 */
using UnityEngine;
using DinosaurLib;
using System.Collections.Generic;

/// <summary>
/// 道を表すクラス
/// </summary>
public class CPath : ObjectCollider 
{
	/// <summary>
	/// The first four values index the own[] flags in MChangeObject. In that method, LEFT is x+1,
	/// UP is z-1, RIGHT is x-1 and DOWN is z+1.
	/// </summary>
	enum Direction
	{
		LEFT,
		UP,
		RIGHT,
		DOWN,
		OWN,
	}

	/// <summary>
	/// The integer value of each member is appended to the prefab path and saved in cData.status,
	/// so the order of members must match the dcr_path prefabs.
	/// </summary>
	public enum GraphicType
	{
		VERTICAL,           // 縦
		HORIZONTAL,         // 横
		UPPER_LEFT,         // ┐
		LOWER_LEFT,         // ┘
		UPPER_RIGHT,        // ┌
		LOWER_RIGHT,        // └
		CROSS,              // ┼
	}
	/// <summary>
    /// 何本道を出したか
    /// </summary>
	public static int	iNumCreatedPaths = 0;
	
	public Vector3 position2D;               // 2Dマップでの座標
	public DecorationData cData;			//  保存するデータ
	public MasterDecoration cMaster;		//  マスタデータ
	
	/// <summary>
    /// 初期化
    /// </summary>
	public override void Init( ref MapObjectData data )
	{
		cData = (DecorationData)data;
		// masterId is 1-based, so masterId 1 reads element 0.
		cMaster = DApiReceiverData.masterDecorationLists[ cData.masterId - 1 ];
		
		// Shrinks each side by 0.2; for example, squareSize 1 gives a 0.8 by 0.8 footprint,
		// leaving a gap between tiles.
		this.transform.localScale = new Vector3( cMaster.squareSize - 0.2f, 0.1f, cMaster.squareSize - 0.2f );		//  3Dモデルの横幅を貼ってるサイズにする
		GameObjectList.decoration.Add( this.transform.parent.gameObject );
		this.transform.parent.name = cMaster.name;		
		position2D = Calc2DPos( new Vector3( (float)cData.posX, 0, (float)cData.posZ ) , cMaster.squareSize );    //  エリアオブジェクトサイズから2Dの座標を求める
	}
	
	public override void MSetStatus( State state )
	{
		switch( state ) {
		case State.STATE_SELECTED:
			MSelectObject();
			goStageDirector.SendMessage( "StopStageDirector" ); //  ここで止めて上げないと処理がぶつかって大変なことになることがある。 
			break;
		}
	}

	/// <summary>
	/// Runs every time the object is enabled, not only once.
	/// </summary>
	void OnEnable(){
		FlashIfActive();
	}

	/// <summary>
    /// タップした時の処理
    /// </summary>
	protected override void NyOnMouseUp()
	{
		// A release that ended a drag is not treated as a tap.
		if( !boIsDragged ) {    //  ドラッグではなく本来の値の処理
			if( StageDirectorWithServer.eState == StageDirectorWithServer.State.STATE_PATH_EDIT ) {
				MDestroy();                         //  道を削除する
			} else {                                //  道を削除しない状態
				// If another object is selected and it is being moved or placed from the shop, the
				// tap is ignored and the selection stays where it is.
				if( goSelectedObject != null && goSelectedObject != this.gameObject ) {
					if( goSelectedObject.GetComponent< ObjectCollider >().eState != State.STATE_MOVE && 
					   goSelectedObject.GetComponent< ObjectCollider >().eState != State.STATE_SHOP ) { // 移動中だと消しちゃったら変だから
						goSelectedObject.SendMessage( "MSleepObject" );             //  選択していたものを非選択にしてから
						goSelectedObject = this.gameObject;                         //  自分を選択したことにする
						MSetStatus( State.STATE_SELECTED );
					}
				} else {
					goSelectedObject = this.gameObject;                             //  今回選択したものが対応する
					MSetStatus( State.STATE_SELECTED );
				}
			}
		}
		
		// Cleared on every release, including ignored ones, so the next touch starts undragged.
		boIsDragged = false;                //  設置中かどうかのフラグを初期化する
		
		return;
	}
	
	/// <summary>
    /// 道を削除する
    /// </summary>
	public void MDestroy()
	{
		iNumCreatedPaths--;
		
		GameObjectList.decoration.Remove( this.transform.parent.gameObject );
		DApiReceiverData.decorationDataLists.Remove( cData );
		// The refund is half the price, truncated; for example, coinsToBuy 25 gives 12 coins. The
		// coin array is indexed by the 1-based era id minus one.
		MakeSplash(RewardType.TYPE_COIN, (int)(cMaster.coinsToBuy / 2));
		DApiReceiverData.playerData.statusInfo.coins[DApiReceiverData.playerData.nowEraId-1] += (int)(cMaster.coinsToBuy / 2);

		// The cell is cleared before the neighbours are refreshed, so their recount no longer sees
		// this road.
		StageDirectorWithServer.mapData[ ( int )position2D.z, ( int )position2D.x ] = MapData.ObjectType.NONE;
		Destroy( this.transform.parent.gameObject );

		// もし隣接する道があったら、そいつらの見た目を再設定する
		Vector3 pos = new Vector3( position2D.x, 0, position2D.z );
		int[] addX = { 1, 0, -1, 0 };
		int[] addZ = { 0, 1 , 0, -1 };
		// All four neighbours are checked, so the order of the offsets does not matter here.
		for ( uint i = 0; i < 4; ++i )
		{
			int x = ( int )pos.x + addX[ i ];
			int z = ( int )pos.z + addZ[ i ];
			
			if( StageDirectorWithServer.mapData[z, x] == MapData.ObjectType.PATH ) {
				// Called without isCreating, so the neighbour only redraws itself and does not
				// recurse or change the counter.
				GameObjectList.GetPath( z, x ).MChangeObject();
			}
		}
	}

	/// <summary>
    /// 周りの見た目を変更する。
    /// </summary>
	public void MChangeObject( bool isCreating = false )
	{
		bool[] own = { false, false, false, false };        //  上下左右にそれぞれ道があるかどうか判定するフラグ
		int num = 0;                                        //  隣接する道の合計をカウント
		
		Vector3 pos = position2D;                           //  2Dの状態で操作しておく
		int[] addX = { 1, 0, -1,  0 };                      //  xを+-するための配列
		int[] addZ = { 0, -1, 0, 1 };                       //  zを+-するための配列
		
		if( isCreating ) {
			iNumCreatedPaths++;
		}
		
		for ( int i = 0; i < 4; ++i ) {                     //  左から時計回り方向に処理を行うのでその方向をインデックスに持つ配列
			int x = ( int )pos.x + addX[ i ];               //  使用するのはy座標を使わない2D上での座標なので
			int z = ( int )pos.z + addZ[ i ];               //  3Dの座標z　を2Dの座標yに代入している
			
			if( StageDirectorWithServer.mapData[z, x] == MapData.ObjectType.PATH ) {
				num++;                                      //  隣接する道発見したので、カウントアップ
				own[ i ] = true;
				
				// When a road is placed, each adjacent road also recomputes its shape to connect
				// to the new one. That call uses the default false, so it stops after one level.
				if(isCreating) {
					GameObjectList.GetPath( z, x ).MChangeObject();
				}
			}
		}
		
		if( num == 0 ) {                                    //  周りに道がない場合
			ChangeGraphicObject( GraphicType.HORIZONTAL );
		} else if( num == 1 ) {                             //  1辺だけ道があった場合
			// A single neighbour gives a straight piece aligned toward it, and no neighbour at all
			// gives HORIZONTAL.
			if( own[ ( int )Direction.UP ] || own[ ( int )Direction.DOWN ] ) {  //  上下方向に道があったらたて
				ChangeGraphicObject( GraphicType.VERTICAL );
			} else {                                                            //  左右だったら横
				ChangeGraphicObject( GraphicType.HORIZONTAL );
			}
		} else if( num == 2 ) {                             //  2辺だけ道があった場合
			if( own[ ( int )Direction.UP ] && own[ ( int )Direction.DOWN ] ) {  //  上下両方に道があったら 縦
				ChangeGraphicObject( GraphicType.VERTICAL );
			} else if( own[ ( int )Direction.LEFT ] && own[ ( int )Direction.RIGHT ] ) {    //  左右両方に道があったら 横
				ChangeGraphicObject( GraphicType.HORIZONTAL );
			} else if( own[ ( int )Direction.DOWN ] ) {     //  DOWN側に道があったら
				if( own[ ( int )Direction.LEFT ] ) {                                        //  LEFT側に道があれば
					ChangeGraphicObject( GraphicType.UPPER_RIGHT );
				} else {                                                                    //  RIGHT側に道があれば
					ChangeGraphicObject( GraphicType.UPPER_LEFT );
				}
			} else {                                        //  UP側に道があったら
				if( own[ ( int )Direction.LEFT ] ) {                                        //  LEFT側に道があれば
					ChangeGraphicObject( GraphicType.LOWER_RIGHT );
				} else {                                                                    //  RIGHT側に道があれば
					ChangeGraphicObject( GraphicType.LOWER_LEFT );
				}
			}
		} else {
			// Reached when three or four neighbours are present.
			ChangeGraphicObject( GraphicType.CROSS );                       //  3辺に道があったら交差点
		}
	}
	
	/// <summary>
    /// Graphicを変更する
    /// </summary>
	public void ChangeGraphicObject( GraphicType type )
	{
		// Any previous child named graphics is removed before the new one is added, so only one
		// shape mesh remains.
		if( !!traGraphicsRoot.Find( "graphics" ) ) {    //  子ファイルにGraphicsがあったら
			Destroy( traGraphicsRoot.Find( "graphics" ).gameObject );       //  削除
		}
		
		int t = ( int )type;
		// For example, CROSS (value 6) loads "Prefab/Decoration/dcr_path6".
		string prefabName = "Prefab/Decoration/dcr_path" + t;       //  指定した数字の道のプレハブ
		
		// Every shape change puts this road to sleep and makes it the selected object.
		eState = State.STATE_SLEEP;
		goSelectedObject = this.gameObject;
		
		GameObject obj = Instantiate( Resources.Load( prefabName ), Vector3.zero, Quaternion.identity ) as GameObject;
		obj.transform.parent = traGraphicsRoot;
		obj.name = "graphics";
		obj.transform.localScale = new Vector3( 1, 1, 1 );
		obj.transform.localPosition = Vector3.zero;
		
		// Stores the shape so the saved data keeps the chosen graphic.
		cData.status = (int)type;
	}
}
