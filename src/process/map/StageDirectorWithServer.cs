/*
 * Builds and runs the scrollable map for the current era. Start loads the era's map prefab under
 * this object, removes the fog pieces for expansions already made, lets a temporary map maker
 * place the saved objects, and then fills the static placement grid mapData. While input is held,
 * Translate moves the map, keeping it inside a four-cornered scroll area. After release, Update
 * keeps the map gliding with a decaying speed. MSetObject spawns a newly bought object in shop
 * state and passes it to MSelectedObject, which records the static eState and starts the matching
 * MainGUI coroutine. MSetExpansion plays the fog-clearing camera animation and rebuilds mapData
 * through GetMapData, which marks occupied cells from GameObjectList and blocked cells from a text
 * placement mask.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DinosaurLib;

// 3Fマップのステージ監督
// 機能
//  ・マップ移動(StageDirectorに付属)
//  ・マップデータの作成
//  ・オブジェクトの追加
//  ・拡張システムの制御
public class StageDirectorWithServer : MonoBehaviour
{
    /// <summary>
    /// Map-wide mode stored in the static eState. MSelectedObject sets one value per selectable
    /// object type, and MSetObject sets STATE_PATH_EDIT when a path-mode decoration is bought.
    /// </summary>
    public enum State
    {
        STATE_NORMAL = 0,
        STATE_SHOP = 1,
        STATE_PATH_EDIT = 2,
        STATE_FOODHOUSE = 3,
        STATE_HABITAT = 4,
        STATE_NEST = 5,
        STATE_EXPLORE_CAMP = 6,
        STATE_DECORATION = 7,
        STATE_PATH = 8,
        STATE_OBSTACLE = 9,
        STATE_LAB = 10,
        STATE_COINPOT = 11,
        STATE_JEWELMINE = 12,
        STATE_STORAGE = 13,
        STATE_SUMMONER = 14,
    }

    /// <summary>
    /// Static, so other classes read and change it without an instance. Start resets it to
    /// STATE_NORMAL, and so does selecting "map".
    /// </summary>
    public static State eState;  // マップ状態変数
    /// <summary>
    /// This class only clears the flag, near the end of MStartExpansionAnimation.
    /// </summary>
    public static bool expansionAnimation = false;  // 拡張アニメーション中は true
    /// <summary>
    /// Placement grid indexed [z, x], meaning [row, column]. A cell value of 0 means empty. It is
    /// created in Start and rebuilt from scratch by every GetMapData call.
    /// </summary>
    public static MapData mapData;//マップデータ

    /// <summary>
    /// Fixed local position used by MSetObject, without grid snapping, while the tutorial event is
    /// 30 or 2.
    /// </summary>
    private static readonly Vector3 HABITAT_TUTORIAL_BUILD_POSITION = new Vector3(6.36396f, 0f, -16.26346f);
    /// <summary>
    /// Fixed local position used by MSetObject, without grid snapping, while the tutorial event is
    /// 7.
    /// </summary>
    private static readonly Vector3 FOODHOUSE_TUTORIAL_BUILD_POSITION = new Vector3(12.72792f, 0f, -14.84924f);
    /// <summary>
    /// Camera focus points for special expansions (expansionFlag 3), indexed [era index][expansion
    /// no - 1]. The first era has no entries, the second has one, the third has two.
    /// </summary>
    private static readonly Vector3[][] EXPANSION_SPECIAL_FINISH_FOCUS =
    {
        new Vector3[]{},
        new Vector3[]{ new Vector3(-11.5f, 0f, 2f) },
        new Vector3[]{ new Vector3(-18f, 0f, -15f), new Vector3(-18f, 0f, -7f) },
    };

    /// <summary>
    /// Static handle to the live instance. It is set in Start and cleared in OnDestroy. The static
    /// MakeEraMap parents the map prefab under it.
    /// </summary>
    public static StageDirectorWithServer stageDirectorWithServer;
    /// <summary>
    /// One row per era, indexed by nowEraId - 1. Each row holds four corners of the allowed map
    /// local position, in order. Translate treats the area as triangles (0,1,2) and (0,2,3), and
    /// OutsideDirection uses the diagonals 0→2 and 1→3.
    /// </summary>
    private Vector3[,] vaScrollArea = {   {new Vector3(21, 0, 30), new Vector3(21, 0, -45), new Vector3(-21, 0, -45), new Vector3(-21, 0, 30),},   // 時代１
                                            {new Vector3(40, 0, 58), new Vector3(40, 0, -58), new Vector3(-25, 0, -58), new Vector3(-25, 0, 58),},   // 時代２
                                            {new Vector3(40, 0, 58), new Vector3(40, 0, -58), new Vector3(-25, 0, -58), new Vector3(-25, 0, 58),}};  // 時代３

    /// <summary>
    /// Found among the children of this object's parent. Translate and Update read its boIsInput
    /// flag to tell a drag from a glide.
    /// </summary>
    private InputDirector cInputDirector;
    /// <summary>
    /// Camera targets for normal fog removal, indexed [era index, expansion no - 1]. Zero vectors
    /// fill the slots of eras with fewer expansions.
    /// </summary>
    private Vector3[,] vecAnimationFocusTarget = { {new Vector3(7.5f, 0, 9.5f), new Vector3(3.5f, 0, -24), Vector3.zero, Vector3.zero , Vector3.zero },    // 時代１    
                                                    {new Vector3(13, 0, 24), new Vector3(17, 0, -10.5f), new Vector3(-4.5f, 0, -27), Vector3.zero , Vector3.zero },    // 時代２    
                                                    {new Vector3(-11, 0, 19), new Vector3(11, 0, -10), new Vector3(-10, 0, -33), new Vector3(-18, 0, -15) , new Vector3(-18, 0, -7) }};    // 時代３       
    /// <summary>
    /// Set by MSetMapStatus and again at the start of MStartExpansionAnimation.
    /// </summary>
    public int numExpansion;// 拡張済みの回数 = 消した霧の枚数
    /// <summary>
    /// MStartExpansionAnimation turns this off so the camera pan is not clamped to the scroll area,
    /// and turns it back on at the end.
    /// </summary>
    public bool boIsBounds = true;//境界線判定オン、オフ trueはあり、falseはOFF
    /// <summary>
    /// Remembered when a path-mode decoration is bought. MSetPath replaces it with the first
    /// decoration master before placing a tile.
    /// </summary>
    private DinosaurLib.MasterDecoration oPathMaster;//パスデータを格納しておく

    /// <summary>
    /// Last offset applied while input was held. Update reuses its direction for the glide after
    /// release.
    /// </summary>
    private Vector3 vMoveDirection = Vector3.zero;   // マップの移動方向
    /// <summary>
    /// Holds the component fetched in MSelectedObject, cast to the concrete type the GUI coroutine
    /// expects. Selecting "map" leaves the previous value in place.
    /// </summary>
    static private object cObjCol;// オブジェクトの参照を格納しておく
    /// <summary>
    /// The value 100000 marks "input just released". Update then replaces it with the length of the
    /// last drag offset.
    /// </summary>
    private float fSpeed;           // マップ移動速度

    // Use this for initialization
    void Start ()
    {
        cInputDirector = transform.parent.GetComponentInChildren<InputDirector>();
        // Must come before MakeEraMap, because that static method parents the map prefab under
        // stageDirectorWithServer and moves it.
        stageDirectorWithServer = this; // 初期化
        GameObjectList.Init();
        // マップの作成
        MakeEraMap();
        //霧の作成
        this.MSetMapStatus();
        this.MSetSpecialFog();

        // The map maker is added only to run MakeMap once, then removed. Destroy on a component
        // removes it at the end of the frame, not immediately.
        CMapMakerWithServer ccmk = gameObject.AddComponent<CMapMakerWithServer>();
        ccmk.MakeMap();
        Destroy(ccmk);
        
        // GetMapData writes into mapData, so it must exist first. Calling CreateMapData on a null
        // field would throw.
        mapData = new MapData();   // 1Fのマップ作成
        StageDirectorWithServer.GetMapData();	// 1Fのマップデータを取得する
        eState = State.STATE_NORMAL;      // グローバル変数にて操作するためstatic修飾子をつける
    }

    // シーンオブジェクトの参照を切る
    void OnDestroy()
    {
        stageDirectorWithServer = null;
    }

    // 移動
    void Translate(Vector3 offset)
    {
        // Era 1 maps to row 0 of vaScrollArea.
        int nID = (int)CurrentPlayer.playerData.nowEraId - 1;
        Vector3 pos = transform.localPosition + offset;

        
        // Clamping applies only when nothing is selected, or the selected object is being moved or
        // shopped. In any other selection state the offset is applied unchecked.
        if (ObjectCollider.goSelectedObject == null ||
            ( ObjectCollider.goSelectedObject != null && (ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState == ObjectCollider.State.STATE_MOVE || ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().eState == ObjectCollider.State.STATE_SHOP))
            )
                
        {
            // The target position counts as inside if it lies in either triangle of the scroll
            // area. Clamping runs only when it is in neither and bounds are on.
            if (!IsInside((Vector3 )pos, vaScrollArea[nID, 0], vaScrollArea[nID, 1], vaScrollArea[nID, 2]) && !IsInside((Vector3 )pos, vaScrollArea[nID, 0], vaScrollArea[nID, 2], vaScrollArea[nID, 3])
                && boIsBounds == true
                )
            {
                // Rotates the offset 45 degrees about Y. One axis of this rotated frame is then
                // zeroed, depending on the side the position left by, and the result is rotated
                // back, so the movement slides along the edge instead of stopping dead.
                offset = Quaternion.AngleAxis(45, Vector3.up) * offset;
                // Cases 1 and 3 drop the rotated x part, and cases 2 and 4 drop the rotated z
                // part.
                switch (OutsideDirection((Vector3 )pos))
                {
                    case 1:
                        offset.x = 0;
                        break;
                    case 2:
                        offset.z = 0;
                        break;
                    case 3:
                        offset.x = 0;
                        break;
                    case 4:
                        offset.z = 0;
                        break;
                }
                offset = Quaternion.AngleAxis(-45, Vector3.up) * offset;
                // The sliding offset is tested again. If it still leaves the area, the map does
                // not move this step.
                pos = transform.localPosition + offset;
                if (!IsInside((Vector3 )pos, vaScrollArea[nID, 0], vaScrollArea[nID, 1], vaScrollArea[nID, 2]) && !IsInside((Vector3 )pos, vaScrollArea[nID, 0], vaScrollArea[nID, 2], vaScrollArea[nID, 3])
                    && boIsBounds == true
                    )
                {
                    offset = Vector3.zero;
                }
            }
        }
        // Translate with no space argument moves in this transform's local axes.
        transform.Translate(offset);

        // タップで移動したときは滑らかに止まらないので強制的に移動
        if(cInputDirector.boIsInput)
        {
            vMoveDirection = offset;
            fSpeed = 100000;
        }
    }

    /// <summary>
    /// Zeroing the speed stops any glide in progress at once. Update only acts while fSpeed &gt; 0.
    /// </summary>
    public void StopStageDirector()
    {
        fSpeed = 0;
    }

    /// <summary>
    /// Glide after release. The first frame turns the sentinel into the last offset's length,
    /// capped at 1. Each frame moves fSpeed units (not scaled by frame time), then the speed drops
    /// at 2 per second above 0.5 and at 1 per second below. Example: start at 1, reach 0.5 after
    /// 0.25 s, then 0 after another 0.5 s.
    /// </summary>
    void Update()
    {
        if (!cInputDirector.boIsInput && fSpeed > 0)
        {
            if (fSpeed == 100000)
            {
                fSpeed = vMoveDirection.magnitude;
            }
            if (fSpeed > 1)
            {
                fSpeed = 1;
            }
            Translate(vMoveDirection.normalized * fSpeed);

            if (fSpeed > 0.5f)
            {
                fSpeed = Mathf.MoveTowards(fSpeed, 0, 2 * Time.deltaTime);
            }
            else
            {
                fSpeed = Mathf.MoveTowards(fSpeed, 0, 1f * Time.deltaTime);
            }
        }
    }


    // マップスクロール判定
    int OutsideDirection(Vector3 pos)
    {
        // Splits the plane outside the scroll area into four wedges, using the two diagonals of
        // the era's quadrilateral, and returns 1 to 4 for the wedge holding pos.
        int nID = (int)CurrentPlayer.playerData.nowEraId - 1;
        Vector3 vec1 = vaScrollArea[nID, 2] - vaScrollArea[nID, 0];
        Vector3 vec2 = vaScrollArea[nID, 3] - vaScrollArea[nID, 1];

        // b1 tells which side of diagonal 1→3 the point lies on, and b2 tells the side of diagonal
        // 0→2. Each of the four combinations picks one edge of the area.
        bool b1 = IsLeftside(vec2, pos - vaScrollArea[nID, 1]);
        bool b2 = IsLeftside(vec1, pos - vaScrollArea[nID, 0]);

        if (b1)
        {
            if (b2)
            {
                return 4;
            }
            else
            {
                return 3;
            }
        }
        else
        {
            if (b2)
            {
                return 1;
            }
            else
            {
                return 2;
            }
        }
    }

    // 外積を利用して左右を判定する
    bool IsLeftside(Vector3 vec, Vector3 point)
    {
        // The Y part of the cross product of two XZ-plane vectors gives the turn direction. A
        // negative value is counted as "left" here, and zero counts as not left.
        if (Vector3.Cross(vec, point).y < 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    
    // 三角形上の点かの判定に使用
    bool IsInside(Vector3 P, Vector3 A, Vector3 B, Vector3 C)
    {
        // マイナスの時外側。プラスの時内側
        int sign = 0;
        // それぞれの直線AB BC CA
        if (Vector3.Cross(B - A, P - A).y >= 0)
        {
            // Each edge adds 1 or subtracts 1, depending on which side P lies on. A result of ±3
            // means P is on the same side of all three edges, which holds for either winding of A,
            // B, C. A point exactly on an edge counts as the non-negative side.
            sign++;
        }
        else
        {
            sign--;
        }

        if (Vector3.Cross(C - B, P - B).y >= 0)
        {
            sign++;
        }
        else
        {
            sign--;
        }

        if (Vector3.Cross(A - C, P - C).y >= 0)
        {
            sign++;
        }
        else
        {
            sign--;
        }

        if (sign == 3 || sign == -3)
        {// 内積プラスとマイナスの時は外側。すべてで一緒の時は内側
            return true;
        }
        else
        {
            return false;
        }

    }

    // マップの生成
    // 時代によってマップを変更する
    private static void MakeEraMap()
    {
        // Players take the era from the server data, and anyone else (such as a visited friend)
        // from CurrentPlayer. That data must be loaded before Start runs.
        int i;	// 生成する時代ID

        if (CurrentPlayer.IsPlayer())
        {
            i = DinosaurLib.DApiReceiverData.playerData.nowEraId;
        }
        else
        {
            i = CurrentPlayer.playerData.nowEraId;
        }

        string path = "Prefab/Map/";	// プレファブパス

        // 時代ごとに
        switch (i)
        {
            // Eras 1, 2 and 3 each pick their own map prefab under Prefab/Map/.
            case (1):
                path += "MapTriassic";
                break;
            case (2):
                path += "MapJurassic";
                break;
            case (3):
                path += "MapCretaceous";
                break;
            default:
                break;
        }

        GameObject clone;
        // Resources.Load finds the prefab by its path under a Resources folder. Naming the clone
        // "map" is what the fog paths "map/graphics/fog..." rely on.
        clone = (GameObject)Instantiate(Resources.Load(path));
        clone.name = "map";
        clone.transform.parent = stageDirectorWithServer.transform;
        // Era 3 starts the view at a different offset from the other eras.
        stageDirectorWithServer.transform.localPosition = (i == 3)? new Vector3(15f, 0f, 30f) : new Vector3(-9.4f, 0, 16.87f);
    }
    
    /// <summary>
    /// Maps a type string to the map state, caches the selected object's component in cObjCol, and
    /// starts the matching selection coroutine on MainGUI. Every case except "map" reads
    /// ObjectCollider.goSelectedObject, so it must already be set. An unknown string only logs an
    /// error and leaves eState unchanged.
    /// </summary>
    public static void MSelectedObject(string type)
    {
        switch (type)
        {
            case "decoration":
                eState = State.STATE_DECORATION;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<CDecoration>();	            // 選択したオブジェクトからCDecorationを取得
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectDecorationObject((CDecoration)cObjCol));
                break;
            case "exploreCamp":
                eState = State.STATE_EXPLORE_CAMP;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<ExploreCamp>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectExploreCampObject((ExploreCamp)cObjCol));
                break;
            case "foodHouse":
                eState = State.STATE_FOODHOUSE;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<FoodHouse>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectFoodHouseObject((FoodHouse)cObjCol));
                break;
            case "habitat":
                eState = State.STATE_HABITAT;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<Habitat>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectHabitatObject((Habitat)cObjCol));
                break;
            case "nest":
                eState = State.STATE_NEST;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<Nest>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectNestObject((Nest)cObjCol));
                break;
            case "path":
                eState = State.STATE_PATH;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<CPath>();
                // The path GUI receives false here, while MSetObject passes true when entering
                // path-edit mode.
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectPathObject(false));
                break;
            case "obstacle":
                eState = State.STATE_OBSTACLE;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<Obstacle>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectObstacleObject((Obstacle)cObjCol));
                break;
            case "map":
                eState = State.STATE_NORMAL;
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().NonSelectObject());	// 初期化
                break;
            case "lab":
                eState = State.STATE_LAB;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<Lab>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectLabObject((Lab)cObjCol));
                break;
            case "coinpot":
                eState = State.STATE_COINPOT;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<CoinPot>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectCoinPotObject((CoinPot)cObjCol));
                break;
            case "jewelmine":
                eState = State.STATE_JEWELMINE;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<JewelMine>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectJewelMineObject((JewelMine)cObjCol));
                break;
            case "storage":
                eState = State.STATE_STORAGE;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<Storage>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectStorageObject((Storage)cObjCol));
                break;
            case "summoner":
                eState = State.STATE_SUMMONER;
                cObjCol = ObjectCollider.goSelectedObject.GetComponent<Summoner>();
                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectSummonerObject((Summoner)cObjCol));
                break;
            default:
                DebugPlayMode.LogError("ERROR: MSelectedObjectの引数が無効です");
                break;
        }
    }

    // master データ と 配置番地
    public void MSetObject(DinosaurLib.MasterMapObject master, uint dx = 0, uint dz = 0)
    {
        // パスの配置は特別処理
        // パスは連続して配置するのでScroll無しで連続配置
        // 他のオブジェクトはScrollしてもしなくても連続して配置する
        if (master.GetType() == typeof(DinosaurLib.MasterDecoration))
        {
            DinosaurLib.MasterDecoration mde = (DinosaurLib.MasterDecoration)master;
            // A decoration with mode 1 is a path. Instead of spawning an object, it switches to
            // path-edit mode and keeps the master for later tile placement.
            if (mde.mode == 1)
            {
                // shop端末を表示させない
                eState = State.STATE_PATH_EDIT;

                MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectPathObject(true));
                oPathMaster = (DinosaurLib.MasterDecoration)master;

                return;
            }
        }

        // プレファブの生成
        GameObject clone = null;
        // Base prefabs are picked by exact runtime type, so a subclass of one of these masters
        // matches none of them. Only these eleven types get a base prefab.
        if (master.GetType() == typeof(DinosaurLib.MasterHabitat))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Habitat/HabitatBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterDecoration))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Decoration/DecorationBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterExploreCamp))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/ExploreCampBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterLab))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/LabBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterNest))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/NestBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterFoodHouse))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/FoodHouseBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterObstacle))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Obstacle/ObstacleBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterCoinPot))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/CoinPotBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterJewelMine))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/JewelMineBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterStorage))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/StorageBase"), Vector3.zero, Quaternion.identity);
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterSummonerObject))
        {
            clone = (GameObject)Instantiate(Resources.Load("Prefab/Factory/SummonerBase"), Vector3.zero, Quaternion.identity);
        }

        // The new object starts in shop state. The selected object is pointed at its "Collider"
        // child, which the dx/dz branch below reads.
        ObjectCollider cObjClone = clone.GetComponentInChildren<ObjectCollider>();
        cObjClone.eState = ObjectCollider.State.STATE_SHOP;				        // 現在状態をショップ中に設定する
        ObjectCollider.goSelectedObject = clone.transform.Find("Collider").gameObject;
        clone.transform.parent = transform;
        // The collider is scaled to squareSize cells in X and Z. MappingObjectData later reads
        // this X scale back as the object's footprint.
        clone.transform.Find("Collider").transform.localScale = new Vector3(master.squareSize, 0.1f, master.squareSize);

        // The visual model comes from the master's prefabPath and is placed at the origin of the
        // graphics root, with unit scale.
        GameObject graObj = (GameObject)Instantiate(Resources.Load(master.prefabPath), Vector3.zero, Quaternion.identity);
        graObj.transform.parent = cObjClone.traGraphicsRoot;
        graObj.name = "graphics";
        graObj.transform.localScale = new Vector3(1, 1, 1);
        graObj.transform.localPosition = new Vector3(0, 0, 0);        // 角度の下方修正に関係

        // プレファブを配置する
        Vector3 vec3BlockPos;   // ブロック座標

        // チュートリアルのとき
        if(TutorialController.GetCurrentTutorialEvent() == 30 || TutorialController.GetCurrentTutorialEvent() == 2)
        {
            vec3BlockPos = HABITAT_TUTORIAL_BUILD_POSITION;
        }
        else if (TutorialController.GetCurrentTutorialEvent() == 7)
        {
            vec3BlockPos = FOODHOUSE_TUTORIAL_BUILD_POSITION;
        }
        // パスが配置されている座標から配置する
        else
        {
            // With both dx and dz nonzero, placement starts from the local position of the
            // selected collider's parent. Otherwise it starts from the negated world position of
            // the map.
            if (dx != 0 && dz != 0)
            {
                vec3BlockPos = new Vector3( ObjectCollider.goSelectedObject.transform.parent.localPosition.x,0,ObjectCollider.goSelectedObject.transform.parent.localPosition.z );
            }
            else
            {
                vec3BlockPos = new Vector3(-transform.position.x, 0, -transform.position.z);
            }

            // Converting to a grid cell and back snaps the position onto the grid for an object of
            // this square size.
            vec3BlockPos = ObjectCollider.Calc2DPos(vec3BlockPos, master.squareSize);
            // オブジェクトの配置(マップデータを考慮に入れて) 原点は、中心。大きい数字が左下に向かう
            vec3BlockPos = ObjectCollider.Calc3DPos((int)vec3BlockPos.x, (int)vec3BlockPos.z, master.squareSize);
        }

        clone.transform.localPosition = vec3BlockPos;
        // MStartShop runs after the position is set. The selection is then moved from the collider
        // child to the ObjectCollider's own game object.
        cObjClone.MStartShop();
        ObjectCollider.goSelectedObject = cObjClone.gameObject;
        
        // データをセットしてサーバーに送信
        if (master.GetType() == typeof(DinosaurLib.MasterHabitat))
        {
            Habitat cHabClone = cObjClone.GetComponent<Habitat>();
            cHabClone.cMaster = (DinosaurLib.MasterHabitat)master;
            // Habitat and food house write into the cData object already on the component, while
            // the other types get a new data object. Status 2 is used for several new objects.
            cHabClone.cData.status = 2;
            cHabClone.cData.masterId = master.id;
            cHabClone.cData.savingCoin = 0;
            cHabClone.cData.dinosaurNo = new List<System.DateTime>();
            cHabClone.cData.eventTime = DinoDateTime.GetDinosaurPstTime();

            // Each branch ends by selecting the new object, which sets eState and opens its GUI.
            MSelectedObject("habitat");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterDecoration))
        {
            DinosaurLib.MasterDecoration mDeco = (DinosaurLib.MasterDecoration)master;
            DinosaurLib.DecorationData decoData = new DinosaurLib.DecorationData();
            decoData.status = 2;
            decoData.masterId = master.id;
            decoData.no = 1;

            CDecoration decoClone = (CDecoration)cObjClone;
            decoClone.cData = decoData;
            decoClone.cMaster = mDeco;

            MSelectedObject("decoration");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterExploreCamp))
        {
            DinosaurLib.ExploreCampData campData = new DinosaurLib.ExploreCampData();
            campData.exploring = 1;
            campData.exploringBeginDateTime = DinoDateTime.GetDinosaurPstTime();
            // A default DateTime stands in the dinosaur slot here and in the lab's two base slots.
            campData.dinosaurNo = new System.DateTime();
            campData.resultDinosaurMasId = 0;
            campData.no = 1;
            campData.masterId = master.id;

            ExploreCamp campClone = (ExploreCamp)cObjClone;
            campClone.cData = campData;
            campClone.cMaster = (DinosaurLib.MasterExploreCamp)master;

            MSelectedObject("exploreCamp");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterLab))
        {
            DinosaurLib.LabData labData = new DinosaurLib.LabData();
            labData.breeding = 1;
            labData.breedingBeginDateTime = DinoDateTime.GetDinosaurPstTime();
            labData.baseADinosaurId = new System.DateTime();
            labData.baseBDinosaurId = new System.DateTime();
            labData.resultDinosaurMasId = 0;
            labData.status = 0;
            labData.masterId = master.id;
            labData.no = 1;

            Lab labClone = (Lab)cObjClone;
            labClone.cData = labData;
            labClone.cMaster = (DinosaurLib.MasterLab)master;

            MSelectedObject("lab");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterFoodHouse))
        {
            // 恐竜食糧庫
            FoodHouse cFHClone = (FoodHouse)cObjClone;
            cFHClone.cMaster = (DinosaurLib.MasterFoodHouse)master;
            cFHClone.cData.making = 1;
            cFHClone.cData.masterId = master.id;
            cFHClone.cData.makingBeginDateTime = new System.DateTime();
            cFHClone.cData.status = 2;
            cFHClone.cData.no = 1;

            MSelectedObject("foodHouse");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterCoinPot))
        {
            DinosaurLib.CoinPotData cpData = new DinosaurLib.CoinPotData();

            // Writes the master id to the Unity console.
            print(master.id);
            cpData.masterId = master.id;
            cpData.no = 1;
            cpData.savingCoin = 0;
            cpData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();

            CoinPot cpClone = (CoinPot)cObjClone;
            cpClone.cData = cpData;
            cpClone.cMaster = (DinosaurLib.MasterCoinPot)master;

            MSelectedObject("coinpot");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterJewelMine))
        {
            DinosaurLib.JewelMineData jmData = new DinosaurLib.JewelMineData();

            jmData.masterId = master.id;
            jmData.no = 1;
            jmData.collectTime = DinoDateTime.GetDinosaurPstTime();
            jmData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();

            jmData.status = 2;

            JewelMine jmClone = (JewelMine)cObjClone;
            jmClone.cData = jmData;
            jmClone.cMaster = (DinosaurLib.MasterJewelMine)master;

            MSelectedObject("jewelmine");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterNest))
        {
            // shop端末を表示させない
            cObjClone.eState = ObjectCollider.State.STATE_MOVE;

            DinosaurLib.NestData nestData = new DinosaurLib.NestData();
            nestData.status = 2;
            nestData.dinosaurDatas = new List<DinosaurLib.NestItem>();
            // The nest uses master id 1, not master.id.
            nestData.masterId = 1;
            nestData.buildBeginDateTime = DinoDateTime.GetDinosaurPstTime();

            // The nest data is added to the server-side nest list right away, while the other
            // types only attach data to their component.
            DinosaurLib.DApiReceiverData.nestDataLists.Add(nestData);

            Nest nestClone = (Nest)cObjClone;
            DinosaurLib.MapObjectData nestObjectData = nestData;
            // Init takes the data through a ref parameter of the base MapObjectData type, so a
            // local of that type is passed.
            nestClone.Init(ref nestObjectData);

            MSelectedObject("nest");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterObstacle))
        {
            DinosaurLib.ObstacleData obstacleData = new DinosaurLib.ObstacleData();
            obstacleData.canceling = 1;
            obstacleData.cancelingBeginDateTime = new System.DateTime();

            Obstacle cObstacleClone = (Obstacle)cObjClone;
            cObstacleClone.cData = obstacleData;
            cObstacleClone.cMaster = (DinosaurLib.MasterObstacle)master;

            MSelectedObject("obstacle");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterStorage))
        {
            DinosaurLib.StorageData storageData = new DinosaurLib.StorageData();

            storageData.upgradeLevel = 0;
            storageData.masterId = master.id;
            storageData.no = 1;
            storageData.status = 2;

            Storage storageClone = (Storage)cObjClone;
            storageClone.cData = storageData;
            storageClone.cMaster = (DinosaurLib.MasterStorage)master;

            MSelectedObject("storage");
        }
        else if (master.GetType() == typeof(DinosaurLib.MasterSummonerObject))
        {
            DinosaurLib.SummonerObjectData summonerData = new DinosaurLib.SummonerObjectData();

            summonerData.masterId = master.id;
            summonerData.no = 1;
            summonerData.status = 2;

            Summoner summonerClone = (Summoner)cObjClone;
            summonerClone.cData = summonerData;
            summonerClone.cMaster = (DinosaurLib.MasterSummonerObject)master;

            MSelectedObject("summoner");
        }
    }

    /// <summary>
    /// Places one path tile at a world position. The position is made relative to the object named
    /// "StageDirector", snapped to a 1×1 cell, and converted to grid indices. Nothing happens if
    /// the cell is not empty.
    /// </summary>
    private void MSetPath(Vector3 vecPos)
    {
        vecPos -= GameObject.Find("StageDirector").transform.position;
        //マップ上の座標を計算
        vecPos = ObjectCollider.Calc2DPos(vecPos, 1f);
        vecPos = ObjectCollider.Calc3DPos((int)vecPos.x, (int)vecPos.z, 1f);
        //マップサーチ用の座標に変換
        Vector3 vecBlockPos = ObjectCollider.Calc2DPos(vecPos, 1f);

        // マップデータで配置可能かを判断する
        if ((int)mapData[(int)vecBlockPos.z, (int)vecBlockPos.x] == 0)
        {   // 0 は空白の場所のみ配置できる
            // The cost is the first entry of the decoration master list, checked against the coins
            // of the current era (index nowEraId - 1). When coins fall short, a shortage dialog
            // shows instead.
            if (DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] >= DinosaurLib.DApiReceiverData.masterDecorationLists[0].coinsToBuy)
            {
                {
                    oPathMaster = DinosaurLib.DApiReceiverData.masterDecorationLists[0];

                    //player
                    GameObject clone = (GameObject)Instantiate(Resources.Load("Prefab/Decoration/PathBase"), Vector3.zero, Quaternion.identity);
                    // Adding the tile to the decoration list lets later GetMapData calls map it
                    // again as a path.
                    GameObjectList.decoration.Add(clone);
                    clone.transform.parent = transform;
                    clone.transform.Find("Collider").transform.localScale = new Vector3(1, 0.1f, 1);

                    CPath path = clone.GetComponentInChildren<CPath>();
                    path.Place((int)vecBlockPos.x, (int)vecBlockPos.z);
                    path.ChangeGraphicObject(CPath.GraphicType.HORIZONTAL);

                    DinosaurLib.DecorationData data = new DinosaurLib.DecorationData();
                    DinosaurLib.MasterDecoration master = new DinosaurLib.MasterDecoration();
                    master = oPathMaster;
                    data.masterId = oPathMaster.id;
                    // The new tile's data has number 0 and status 0, with its position taken from
                    // the snapped local position of the tile's parent object. It is added to the
                    // server-side decoration list.
                    data.no = 0;
                    data.posX = path.transform.parent.localPosition.x;
                    data.posZ = path.transform.parent.localPosition.z;
                    data.status = 0;
                    data.buildBeginDateTime = System.DateTime.Now;

                    DinosaurLib.DApiReceiverData.decorationDataLists.Add(data);

                    path.cMaster = (DinosaurLib.MasterDecoration)master;
                    path.cData = data;

                    // コイン消費
                    DinosaurLib.DApiReceiverData.playerData.statusInfo.coins[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1] -= path.cMaster.coinsToBuy;
                    // The grid cell is marked PATH here directly, so the next tile sees it as
                    // occupied without a full GetMapData rebuild.
                    path.position2D = vecBlockPos;
                    mapData[(int)path.position2D.z, (int)path.position2D.x] = MapData.ObjectType.PATH;

                    path.MChangeObject(true);
               }
            }
            else
            {
                MainGUI.GetMainGUI().SetShortageDialog(ShortageDialog.Value.coin, DinosaurLib.DApiReceiverData.masterDecorationLists[0].coinsToBuy);
            }
        }
    }

    // 霧の処理
    public void MSetMapStatus()
    {
        // Players count their own expansions; visitors use the friend count, which skips the
        // pending-status check.
        numExpansion = (CurrentPlayer.IsPlayer()) ? CalcNumExpansion() : CalcNumExpansionFriend();
        // Destroys fog1 through fogN. Example: N = 2 removes fog1 and fog2; N = 0 removes nothing.
        for (int i = 1; i <= numExpansion; i++)
        {
            MDeleteFog(i);
        }
    }

    public static int CalcNumExpansion()
    {
        // Starts from the expansion number of the current era. One is subtracted when the last
        // condition (index num - 1) has expansionFlag 2, or when the era's expansion status is 1.
        // Example: no 3 with status 1 gives 2.
        int num = DinosaurLib.DApiReceiverData.playerData.expansionInfo[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].no;
        if (num != 0)
        {
            // 最後の拡張が期間外の拡張だったら１引く
            if (DinosaurLib.DApiReceiverData.masterExpands[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].expandConditions[num - 1].expansionFlag == 2)
            {
                num--;
            }
            else if (DinosaurLib.DApiReceiverData.playerData.expansionInfo[DinosaurLib.DApiReceiverData.playerData.nowEraId - 1].status == 1)
            {
                num--;
            }
        }
        return num;
    }

    public static int CalcNumExpansionFriend()
    {
        // Same count for a visited map, read from CurrentPlayer. Only the expansionFlag 2 rule
        // applies.
        int num = CurrentPlayer.playerData.expansionInfo[CurrentPlayer.playerData.nowEraId - 1].no;
        if (num != 0)
        {
            // 最後の拡張が期間外の拡張だったら１引く
            if (DinosaurLib.DApiReceiverData.masterExpands[CurrentPlayer.playerData.nowEraId - 1].expandConditions[num - 1].expansionFlag == 2)
            {
                num--;
            }
        }
        return num;
    }

    // 消すPrefabの名前を作ってインスタンスを殺す
    public void MDeleteFog(int deleteID)
    {
        // Builds the child path, for example id 3 gives "map/graphics/fog3". That child must
        // exist: Find returns null otherwise, and reading .gameObject would throw.
        string objName = "map/graphics/fog";
        Destroy(transform.Find(objName + deleteID.ToString()).gameObject);
        
        // Each cleared fog is reported to the goal system with its id.
        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_EXPAND, deleteID);
    }

    // 特別拡張用の霧の処理
    public void MSetSpecialFog()
    {
        // With no special-expansion data, all special fog stays.
        if (CurrentPlayer.playerData.expansionSpecialData == null)
        {
            // 空なら戻る
            return;
        }
        DinosaurLib.ExpansionSpecialData expansionSpecialData = CurrentPlayer.playerData.expansionSpecialData[CurrentPlayer.playerData.nowEraId - 1];

        // Item i controls fogSp(i+1). The player's own map clears only status 2 items, while a
        // visited map clears items with status 1 or 2.
        for (int i = 0; i < expansionSpecialData.items.Length; i++)
        {
            if (CurrentPlayer.IsPlayer())
            {
                if (expansionSpecialData.items[i].status == 2)
                {// 擬似拡張しているので特拡はdestroy
                    MDeleteSpecialFog(i + 1);
                }
            }
            else
            {
                if (expansionSpecialData == null)
                {
                    return;
                }
                if (expansionSpecialData.items[i].status == 2 || expansionSpecialData.items[i].status == 1)
                {// 擬似拡張しているので特拡はdestroy
                    MDeleteSpecialFog(i + 1);
                }
            }
        }
    }

    // 特別拡張の霧を消す
    private void MDeleteSpecialFog(int deleteID)
    {
        // Same as MDeleteFog but for the "fogSp" children, reported as the special-expansion goal.
        string objName = "map/graphics/fogSp";
        Destroy(transform.Find(objName + deleteID.ToString()).gameObject);
        GoalsDirector.CheckGoal(GoalsDirector.GOAL_TYPE.NUM_EXPAND_SPECIAL, deleteID);
    }

    /// <summary>
    /// StartCoroutine runs the animation up to its first yield before returning. GetMapData
    /// therefore rebuilds the grid for the new expansion count while the fog is still on screen.
    /// </summary>
    public void MSetExpansion(DinosaurLib.ExpandCondition ec)
    {
        // アニメ開始
        StartCoroutine(MStartExpansionAnimation(ec));
        
        // マップデータの番地に変換
        GetMapData();
    }
    
    // アニメーションの流れの関数化
    public IEnumerator MStartExpansionAnimation(DinosaurLib.ExpandCondition ec)
    {
        // The count is refreshed from server data, since this expansion has just been granted.
        numExpansion = CalcNumExpansion();

        int nowEraID = DinosaurLib.DApiReceiverData.playerData.nowEraId - 1;

        // Two-finger input and scroll bounds are off for the whole animation, and both are
        // restored at its end.
        InputDirector.boTwoTouchEnable = false;
        boIsBounds = false;

        CheckTutorial();

        // 入力用コライダー
        GameObject planeCollider = new GameObject();
        // A large box collider, tilted and placed in front of the camera, covers the screen during
        // the animation. It is destroyed when the animation ends.
        planeCollider.AddComponent<BoxCollider>().size = new Vector3(1000, 1000, 0);
        planeCollider.transform.localRotation = Quaternion.AngleAxis(30, Vector3.right);
        planeCollider.transform.position = new Vector3(0, 22, -35);
        planeCollider.name = "Input Canceler";

        //メニューボタンをOFFにする
        GameObject bottomRightAnchor = ((GameObject)Camera.mainCamera.transform.Find("bottomRightAnchor").gameObject);

        // Both menu anchors are hidden during the animation and shown again before the finish
        // dialog.
        GameObject topLeftAnchor = ((GameObject)Camera.mainCamera.transform.Find("topLeftAnchor").gameObject);
        bottomRightAnchor.SetActive(false);
        topLeftAnchor.SetActive(false);

        // 背景をスクロールに対応させる
        GameObject goBackground = Camera.main.transform.Find("centerAnchor/seaPanel").gameObject;
        // The background scale is saved here and restored after the camera has been reset.
        Vector3 backgroundScale = goBackground.transform.localScale;
        // Special expansions (flag 3) use the fogSp objects, others use fog. Only the sprites
        // under the fog's Image/bottom are faded.
        string prefixPath = "map/graphics/" + ((ec.expansionFlag == 3) ? "fogSp" : "fog");
        UISprite[] sprites = transform.Find(prefixPath + ec.no.ToString() + "/Image/bottom").GetComponentsInChildren<UISprite>();

        // 霧を消すスピード
        float fDeleteSpeed = 1f;

        float fMaxDistance;     // 消えたときのカメラの移動スピードの調整に使用　距離 / n
        float fMaxZoom;         // 消えたときのカメラのズームに使用　拡大率 / n
        Color color = Color.white;

        // The map jumps to world z 20 with the camera at size 8. The first loop then returns it to
        // the origin while zooming out to 13.
        base.transform.position = new Vector3(0,0,20); 
        Camera.mainCamera.orthographicSize = 8;
        Camera.mainCamera.transform.localScale = new Vector3(8,8,8);
        SoundManager.PlaySE(SoundManager.SE_TYPE.EXPANSION_ANIMATION, false);
        
        float zoomSize;
        // Both steps are divided by 3, so the move and the zoom finish together in about 3
        // seconds. Example: distance 20 at 6.67 per second, and zoom 13 - 8 = 5 at 1.67 per
        // second.
        fMaxDistance = transform.position.z / 3f;
		fMaxZoom = (13f - Camera.mainCamera.orthographicSize) / 3f;
		yield return 0;
        // Exact comparison ends the loop, because MoveTowards lands exactly on its target.
        while (
			transform.position.z != 0 
			|| Camera.mainCamera.orthographicSize != 13)
        {
			transform.position = Vector3.MoveTowards(transform.position, Vector3.zero,
			                                         fMaxDistance * Time.deltaTime);

            zoomSize = Mathf.MoveTowards(Camera.mainCamera.orthographicSize, 13, fMaxZoom * Time.deltaTime);
            Camera.mainCamera.orthographicSize = zoomSize;
            Camera.mainCamera.transform.localScale = new Vector3(zoomSize,zoomSize,zoomSize);
            yield return 0;
        }
        bool finished;
        do 
        {
            finished = true;
            for (uint i = 0; i < sprites.Length; i++)
            {
                // Each sprite's alpha falls at 1 per second, so a fully opaque sprite takes about
                // 1 second. The color is white with that alpha, so any tint is replaced by white.
                color.a = Mathf.MoveTowards(sprites[i].color.a, 0, fDeleteSpeed * Time.deltaTime);
                sprites[i].color = color;
                if (color.a != 0)
                    finished = false;
            }
            yield return 0;
        }
        while (!finished);

        // 霧にズームアップ
        // それぞれによって出る場所を変える 2D平面図で作るのでyの値は直書き
        int targetNum = ec.no-1;
        float camSize = Camera.mainCamera.orthographicSize;
        // The zoom from the current size down to 7, and the pan to the target, are both divided by
        // 3 so they finish together in about 3 seconds. Example: 13 to 7 at 2 per second.
        float maxZoomIn = (camSize - 7f) / 3f;
        // The focus point is picked by era and expansion number, from the special table or the
        // normal table.
        Vector3 target = (ec.expansionFlag == 3) ? EXPANSION_SPECIAL_FINISH_FOCUS[nowEraID][targetNum] : vecAnimationFocusTarget[nowEraID, targetNum];

        float maxDistance = (target - transform.position).magnitude / 3f;
        
        while (transform.position.x != target.x || transform.position.z != target.z || Camera.mainCamera.orthographicSize != 7f)
        {
			transform.position = Vector3.MoveTowards(transform.position, target, 
			                                         maxDistance * Time.deltaTime);

            camSize = Mathf.MoveTowards(Camera.mainCamera.orthographicSize, 7, maxZoomIn * Time.deltaTime);
            Camera.mainCamera.orthographicSize = camSize;
            Camera.mainCamera.transform.localScale = new Vector3(camSize, camSize, camSize);
            yield return 0;
        }
        // The faded fog object is removed only after the camera reaches the focus point.
        Destroy(transform.Find(prefixPath + ec.no.ToString()).gameObject);

        bottomRightAnchor.SetActive(true);
        topLeftAnchor.SetActive(true);

        // コレクション
        if (DinosaurLib.DApiReceiverData.playerData.collectionExclamationMark == 1)
        {//マークをつける
            MainGUI.GetMainGUI().collectionExclamation.SetActive(true);
        }
        else
        {//マークを消す
            MainGUI.GetMainGUI().collectionExclamation.SetActive(false);
        }

        // カメラを戻す
        Camera.mainCamera.transform.localScale = new Vector3(7,7,7);
        Camera.mainCamera.orthographicSize = 7;

        goBackground.transform.localScale = backgroundScale;

        //強制的にクリックしていたオブジェクトを返却させる
        if (ObjectCollider.goSelectedObject)
        {
            // Any object still selected is put back to sleep, so it does not stay in an edit state
            // after the animation.
            ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
        }
        expansionAnimation = false;
        // The dialog and status check run only after the flag is cleared. The input blocker is
        // removed and bounds and two-touch are restored after them.
        MainGUI.GetMainGUI().SetExpansionFinishDialog(ec);
        MainGUI.GetMainGUI().CheckStatus();
        Destroy(planeCollider);
        boIsBounds = true;
        InputDirector.boTwoTouchEnable = true;
    }

    /// <summary>
    /// チェックチュートリアル - Check Tutorial
    /// </summary>
    private void CheckTutorial()
    {
        // The checks run in order: event 15 moves to 28, then event 29 moves to 16.
        if (TutorialController.GetCurrentTutorialEvent() == 15)
        {
            TutorialController.SetNextTutorialEvent(28);
        }
		if (TutorialController.GetCurrentTutorialEvent() == 29)
		{
			TutorialController.SetNextTutorialEvent(16);
		}
    }

    // 配置マスクデータからマップの大きさを計算する
    public static Vector3 GetMapScale()
    {
        // Reads the placement mask for this era and expansion count. The mask is text with rows
        // separated by '\n' and all rows the same width.
        int nID = (int)CurrentPlayer.playerData.nowEraId - 1;
        int nowCnt = CurrentPlayer.IsPlayer() ? CalcNumExpansion() : CalcNumExpansionFriend();
        
        int widthNum = 0;

        // Counts characters up to and including the first newline, so widthNum is the row width
        // plus 1. The mask must contain a newline.
        do
        {
            char c = TopographicalMapData.PlacementMaskData[nID, nowCnt][widthNum++];
            if (c == '\n') break;
        } while (true);
        // The depth assumes no trailing newline. Example: "000\n010" has Length 7 and widthNum 4,
        // giving x = 3 and z = (7+1)/4 = 2.
        Vector3 vecMapScale = new Vector3(widthNum - 1, 0f, (float)((TopographicalMapData.PlacementMaskData[nID, nowCnt].Length + 1) / widthNum));

        return vecMapScale;
    }

    // マップデータの配置
    private static void MappingObjectData(GameObject obj, MapData.ObjectType type)
    {
        try
        {
            // The footprint side is the collider's X scale cut to an int (squareSize). Every cell
            // of the square starting at the object's grid cell gets the type. Example: scale 2 at
            // x 5, z 3 marks x 5–6 and z 3–4.
            int scale = (int)(obj.GetComponentInChildren<ObjectCollider>().transform.localScale.x);
            Vector3 pos = ObjectCollider.Calc2DPos(obj.transform);

            for (int i = (int)pos.x; i < ((int)pos.x + scale); i++)
            {
                for (int j = (int)pos.z; j < ((int)pos.z + scale); j++)
                {
                    mapData[j, i] = type;
                }
            }
        }
        catch (MissingReferenceException e)
        {
            DebugPlayMode.LogError("MappingObjectData(): オブジェクトの参照が無効です");
            DebugPlayMode.LogError(e.Message);
        }
    }

    private static void MappingPathData(GameObject obj)
    {
        try
        {
            // Only decorations with a CPath component are affected. Each path marks its single
            // grid cell as PATH.
            if (obj.GetComponentInChildren<CPath>())
            {
                Vector3 pos = ObjectCollider.Calc2DPos(obj.transform);
                mapData[(int)pos.z, (int)pos.x] = MapData.ObjectType.PATH;    // 配置した場所を当たり判定に入れる
            }
        }
        catch (MissingReferenceException e)
        {
            DebugPlayMode.LogError("MappingPathData(): Objectの参照が無効です");
            DebugPlayMode.LogError(e.Message);
        }
    }


    // 霧なしのマップ配置平面データを生成
    public static void GetMapData()
    {
        // 再計算
        Vector3 size = StageDirectorWithServer.GetMapScale();
        // The grid is created with rows = mask depth and columns = mask width, then each object
        // list marks its cells. The mask pass comes last so it can block cells.
        mapData.CreateMapData((int)size.z, (int)size.x);


        // 設置されたオブジェクトの配置をマップデータから抜く
        if (GameObjectList.habitats.Count > 0)
        {
            foreach (GameObject o in GameObjectList.habitats)
            {
                MappingObjectData(o, MapData.ObjectType.HABITAT);
            }
        }

        if (GameObjectList.foodhouse.Count > 0)
        {
            foreach (GameObject o in GameObjectList.foodhouse)
            {
                MappingObjectData(o, MapData.ObjectType.FOOD_HOUSE);
            }
        }

        if (GameObjectList.obstacle.Count > 0)
        {
            foreach (GameObject o in GameObjectList.obstacle)
            {
                MappingObjectData(o, MapData.ObjectType.OBSTACLE);
            }
        }

        if (GameObjectList.coinPot.Count > 0)
        {
            foreach (GameObject o in GameObjectList.coinPot)
            {
                MappingObjectData(o, MapData.ObjectType.COIN_POT);
            }
        }

        if (GameObjectList.decoration.Count > 0)
        {
            foreach (GameObject o in GameObjectList.decoration)
            {
                MappingObjectData(o, MapData.ObjectType.DECORATION);
            }

            // パスは、存在がDCのPrefabになっているので再度回してパスを取り込む
            foreach (GameObject o in GameObjectList.decoration)
            {
                MappingPathData(o);
            }
        }

        // Nest, lab and explore camp are single objects rather than lists, and each is mapped only
        // when present.
        if (GameObjectList.nest != null)
        {
            MappingObjectData(GameObjectList.nest, MapData.ObjectType.NEST);
        }

        if (GameObjectList.lab != null)
        {
            MappingObjectData(GameObjectList.lab, MapData.ObjectType.LAB);
        }

        if (GameObjectList.exploreCamp != null)
        {
            MappingObjectData(GameObjectList.exploreCamp, MapData.ObjectType.EXPLORE_CAMP);
        }

        if (GameObjectList.jewelMine.Count > 0)
        {
            foreach (GameObject o in GameObjectList.jewelMine)
            {
                MappingObjectData(o, MapData.ObjectType.JEWEL_MINE);
            }
        }

        if (GameObjectList.storage.Count > 0)
        {
            foreach (GameObject o in GameObjectList.storage)
            {
                MappingObjectData(o, MapData.ObjectType.STORAGE);
            }
        }

        if (GameObjectList.summoner.Count > 0)
        {
            foreach (GameObject o in GameObjectList.summoner)
            {
                MappingObjectData(o, MapData.ObjectType.SUMMONER);
            }
        }

        // 拡張霧を外す
        int nID = CurrentPlayer.playerData.nowEraId - 1;
        int nowCnt = CurrentPlayer.IsPlayer() ? CalcNumExpansion() : CalcNumExpansionFriend();
        int x = 0, z = 0;
        DebugPlayMode.Log("[Era:" + nID + ", Ex:" + nowCnt + "]");
        // Walks the mask text while tracking row z and column x. Each '\n' moves to the next row
        // and restarts the column.
        for (int j = 0; j < TopographicalMapData.PlacementMaskData[nID, nowCnt].Length; j++)
        {
            char c = TopographicalMapData.PlacementMaskData[nID, nowCnt][j];
            if (c == '\n')
            {
                z++;
                x = 0;
            }
            else
            {
                // A '1' blocks the cell even if an object was mapped onto it.
                if (c == '1')
                {
                    mapData[z, x] = MapData.ObjectType.NO_PLACEMENT;
                }

                // 特別拡張用
                if ((int)mapData[z, x] == 0)
                {
                    if (CheckExpandSpecialRelease(c) == false)
                    {
                        mapData[z, x] = MapData.ObjectType.NO_PLACEMENT;
                    }
                }
                x++;

            }
        }
    }

    /// <summary>
    /// チェック拡張特殊解放 - Check Expand Special Release
    /// </summary>
    /// <param name="mapKind"></param>
    /// <returns></returns>
    public static bool CheckExpandSpecialRelease(char mapKind)
    {
        // marker '0'-pure map, '1'-no pltz, '2'-castle
        if (mapKind == '0')
            return true;
        // The era comes from CurrentPlayer, while the release status comes from the player's own
        // special-expansion items. Era 2 releases '2' when item 0 has status 2. Era 3 releases '2'
        // by item 0 and '3' by item 1. Any other era or marker is not released.
        switch (CurrentPlayer.playerData.nowEraId)
        {
            case 2:
                { 
                    if (mapKind == '2')
                    {
                        DinosaurLib.ExpansionInfo ei = DinosaurLib.DApiReceiverData.playerData.expansionSpecialData[CurrentPlayer.playerData.nowEraId - 1].items[0];
                        if (ei.status == 2)
                            return true;
                    }
                    return false;
                } 
            case 3:
                { 
                    if (mapKind == '2') 
                    {
                        DinosaurLib.ExpansionInfo ei = DinosaurLib.DApiReceiverData.playerData.expansionSpecialData[CurrentPlayer.playerData.nowEraId - 1].items[0];
                        if (ei.status == 2) 
                            return true; 
                    }
                    else if (mapKind == '3') 
                    {
                        DinosaurLib.ExpansionInfo ei = DinosaurLib.DApiReceiverData.playerData.expansionSpecialData[CurrentPlayer.playerData.nowEraId - 1].items[1];
                        if (ei.status == 2) 
                            return true; 
                    } 
                    return false;
                } 
        }
        return false;
    }
}
