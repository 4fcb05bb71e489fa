/*
 * One scrolling list of the breed dialog. Init records its side, builds one LabAacScript row per
 * player dinosaur under the UIGrid in sorted order, and sets drag limits. Picking a row marks it
 * STATE_SELECTED and resets the opposite list. BreedDialog then has that list mark the same
 * dinosaur STATE_SELECTED_THE_OTHER, and HandleBreedException adjusts the list for attribute 8 and
 * epic pairs. Once InitializeSlideSetting has run, each Update clamps panel position and clip
 * range to the limits. After a row press ends, it springs lists shorter than LIST_MAX_CAPACITY
 * back to their start.
 */
using UnityEngine;
using System.Collections.Generic;

public class LabSelectScript : MonoBehaviour {

	/// <summary>
	/// Distance the panel may move below its start position. It is also the base of SLIDE_UP_LIMIT.
	/// </summary>
	private const float SLIDE_LIMIT = 35f;

	[SerializeField]
	private UIPanel _uipanel;
	[SerializeField]
	private UIGrid _uigrid;
	[SerializeField]
	private UIDraggablePanel _uidraggablepanel;
	[SerializeField]
	private BreedDialog _breedDialog;
	[SerializeField]
	private UISprite _dinosaurIcon;

	private Vector3 _uipanel_initial_position;
	private Vector4 _uipanel_initial_cliprange;
	[SerializeField]
	private float SLIDE_UP_LIMIT;
	[SerializeField]
	private float SLIDE_DOWN_LIMIT;
	/// <summary>
	/// Stays false until InitializeSlideSetting stores the start position and limits, so Update
	/// never clamps against unset values.
	/// </summary>
	private bool _b_flag_update;
	[SerializeField]
	private int _childCount;
	
	/// <summary>
	/// InitializeSlideSetting uses its own local 6, so changing this value only affects
	/// AdjustPosition.
	/// </summary>
	public static int LIST_MAX_CAPACITY = 6;
	
	private bool _bSpringPanel = false;
	
	
	private void Update(){
		if(this._b_flag_update == false) return;
		//表示位置調整
		this.CheckSlideLimit();
		// Clamping runs first. The spring then starts once per press release, because the flag is
		// cleared here.
		if(this._bSpringPanel){
			this._bSpringPanel = false;
			this.AdjustPosition();
		}
	}
	


	private List<LabAacScript> _labAacScriptList = new List<LabAacScript>();

	private BreedDialog.SelectListPosition _listPosition;

	public LabAacScript _selectedDinosaur;

	/// <summary>
	/// Rows are appended to _labAacScriptList and the grid without removing earlier ones, so this
	/// is meant to run once per list.
	/// </summary>
	public void Init(BreedDialog.SelectListPosition listPos){

		this._listPosition = listPos;

		List<DinosaurLib.DinosaurData> sortedDinosaurData = GetSortDinosaurList();

		foreach(DinosaurLib.DinosaurData dd in sortedDinosaurData){
			GameObject go = Instantiate(Resources.Load("Prefab/lab_aac"), new Vector3(0,0,0), Quaternion.identity) as GameObject;
			go.GetComponent<LabAacScript>().Init(dd, this);
			_labAacScriptList.Add(go.GetComponent<LabAacScript>());

			go.GetComponent<UIDragPanelContents>().draggablePanel = _uidraggablepanel;
			go.transform.parent = this._uigrid.transform;
			go.transform.localPosition = new Vector3(0,0,0);
			go.transform.localRotation = new Quaternion(0,0,0,0);
			go.transform.localScale = new Vector3(1,1,1);
			UIPanel uiPanel = go.GetComponent<UIPanel>();
			if(uiPanel != null)Destroy(uiPanel);
		}

		this.InitializeSlideSetting();
	}

	/// <summary>
	/// Orders rows by dinosaurMasId ascending, then by level descending within a species, then by
	/// name within a level. Example: (species 2, Lv5, B), (1, Lv4, Z), (1, Lv4, A) and (1, Lv6, C)
	/// come out as C, A, Z, then B. The shared DApiReceiverData.dinosaurDatas list is itself
	/// reordered by masId here.
	/// </summary>
	private List<DinosaurLib.DinosaurData> GetSortDinosaurList(){
		List<DinosaurLib.DinosaurData> tempSortDinosaurDatas = new List<DinosaurLib.DinosaurData>();

		List<DinosaurLib.DinosaurData> dinosaurDatas = DinosaurLib.DApiReceiverData.dinosaurDatas;
		dinosaurDatas.Sort( ( DinosaurLib.DinosaurData dd1, DinosaurLib.DinosaurData dd2) => dd1.dinosaurMasId - dd2.dinosaurMasId );
		List<DinosaurLib.DinosaurData> listSameSpecies = new List<DinosaurLib.DinosaurData>();
		List<DinosaurLib.DinosaurData> listSameLevel = new List<DinosaurLib.DinosaurData>();
		for(int i = 0; i < dinosaurDatas.Count; ++i){
			listSameSpecies.Add(dinosaurDatas[i]);
			// Entries gather until the next one has a different masId, or the end is reached. This
			// relies on the masId sort keeping equal ids next to each other.
			if(i+1 < dinosaurDatas.Count && dinosaurDatas[i].dinosaurMasId == dinosaurDatas[i+1].dinosaurMasId){
				continue;
			}
			listSameSpecies.Sort( ( DinosaurLib.DinosaurData dd1, DinosaurLib.DinosaurData dd2) =>
				Dinosaur.CalcDinosaurLv(dd2.exp) - Dinosaur.CalcDinosaurLv(dd1.exp) );

			for(int j = 0; j < listSameSpecies.Count; ++j){
				listSameLevel.Add(listSameSpecies[j]);
				// The same run detection is applied by level, relying on the level sort just
				// above.
				if(j+1 < listSameSpecies.Count && Dinosaur.CalcDinosaurLv(listSameSpecies[j].exp) == Dinosaur.CalcDinosaurLv(listSameSpecies[j+1].exp)){
					continue;
				}

				listSameLevel.Sort( ( DinosaurLib.DinosaurData dd1, DinosaurLib.DinosaurData dd2) => string.Compare(dd1.dinosaur_name, dd2.dinosaur_name) );
				foreach(DinosaurLib.DinosaurData dd in listSameLevel){
					tempSortDinosaurDatas.Add(dd);
				}
				listSameLevel.Clear();
			}

			listSameSpecies.Clear();
		}
		return tempSortDinosaurDatas;
	}

	public void InitDinosaursState(){

		foreach(var las in _labAacScriptList){
			las.InitState();
		}
	}

	/// <summary>
	/// The Unity object test is false for null or destroyed rows. The previous pick returns to
	/// STATE_ACTIVE. The opposite list is reset before the new pick is marked there, so an earlier
	/// pick from this side no longer blocks a row over there.
	/// </summary>
	public void SetSelectedDinosaur(LabAacScript las){
		if(_selectedDinosaur){
			_selectedDinosaur.SetState(BreedDialog.DinosaurState.STATE_ACTIVE);
		}

		_selectedDinosaur = las;
		_selectedDinosaur.SetState(BreedDialog.DinosaurState.STATE_SELECTED);

		this._breedDialog.InitAnotherDinosaursState(this._listPosition);

		this._breedDialog.SetAnotherDinosaurState(this._listPosition, las, BreedDialog.DinosaurState.STATE_SELECTED_THE_OTHER);
	}


	/// <summary>
	/// Rows are matched by dinosaur no rather than by object, because each list holds its own row
	/// objects for the same dinosaurs.
	/// </summary>
	public void SetDinosaurState(LabAacScript las, BreedDialog.DinosaurState bds){

		foreach(LabAacScript labScript in _labAacScriptList){
			if(las._dinosaurData.no == labScript._dinosaurData.no){
				labScript.SetState(bds);
			}
		}

		HandleBreedException(las);
	}

	//絶滅生物とイレギュラー生物の進化制限
	private void HandleBreedException(LabAacScript las){
		// Attribute id of the dinosaur picked on the other side. If it or a row's attribute id is
		// 8, an ACTIVE row becomes DEACTIVE. Rows paired with the pick in
		// masterBreedEpicException, in either column, that also pass status 1, level 4 or more and
		// era, go from DEACTIVE back to ACTIVE. Since the pair check runs second, a paired row
		// with attribute 8 ends ACTIVE. The SELECTED_THE_OTHER row is left untouched by both
		// rules.
		int selectDinosaurAttId = DinosaurLib.DApiReceiverData.dinosaurMasters[las._dinosaurData.dinosaurMasId - 1 ].dinosaurAttributeId;

		//今回検索した生物が関わる、Epic生物との制限リスト
		List<int> epicException = new List<int>();
		foreach(DinosaurLib.MasterBreedEpicException meb in DinosaurLib.DApiReceiverData.masterBreedEpicException){
			if(las._dinosaurData.dinosaurMasId == meb.unitDinoMasIdA)epicException.Add(meb.unitDinoMasIdB);
			if(las._dinosaurData.dinosaurMasId == meb.unitDinoMasIdB)epicException.Add(meb.unitDinoMasIdA);
		}
		foreach(LabAacScript labScript in _labAacScriptList){
			int dinoAttId = DinosaurLib.DApiReceiverData.dinosaurMasters[labScript._dinosaurData.dinosaurMasId - 1 ].dinosaurAttributeId;

			//イレギュラー生物認定されているかどうか。進化生物認可されていれば、Epic
			if(dinoAttId == 8 || selectDinosaurAttId == 8){
				if((BreedDialog.DinosaurState)labScript.GetState() == BreedDialog.DinosaurState.STATE_ACTIVE){
					labScript.SetState(BreedDialog.DinosaurState.STATE_DEACTIVE);
				}
			}
			if(epicException.Contains(labScript._dinosaurData.dinosaurMasId)){
				if( labScript._dinosaurData.status == 1 
				   && Dinosaur.CalcDinosaurLv(labScript._dinosaurData.exp) >= 4 
				    && labScript.CheckEra()){
					//STATE_DEACTIVEのもののみ状態変更を行う
					if(labScript.GetState() == BreedDialog.DinosaurState.STATE_DEACTIVE){ 
						labScript.SetState(BreedDialog.DinosaurState.STATE_ACTIVE);
					}
				}
			}
		}
	}




	/// <summary>
	/// Example: with cellHeight 100 and 8 rows, SLIDE_UP_LIMIT is 35 + 100*(8-6+1) = 335. With 5
	/// rows it stays 35. _childCount counts whatever children the grid has at this moment.
	/// </summary>
	private void InitializeSlideSetting(){
		this._uipanel_initial_position = this._uipanel.transform.localPosition;
		this._uipanel_initial_cliprange = this._uipanel.clipRange;
		this._childCount = this._uigrid.gameObject.transform.childCount;
		int maxCapacity = 6;
		SLIDE_DOWN_LIMIT = SLIDE_LIMIT;
		SLIDE_UP_LIMIT = _childCount < maxCapacity ? SLIDE_LIMIT : SLIDE_LIMIT + this._uigrid.cellHeight*(this._childCount-maxCapacity+1);
		this._b_flag_update = true;

	}
	
	/// <summary>
	/// Going past a limit snaps the value back to that limit and zeroes the drag momentum. Clip y
	/// is limited in the direction opposite to position y: position below start minus DOWN pairs
	/// with clip above start plus DOWN.
	/// </summary>
	private void CheckSlideLimit(){

		if(this._uipanel.transform.localPosition.y < this._uipanel_initial_position.y - SLIDE_DOWN_LIMIT){
			this._uidraggablepanel.currentMomentum = Vector3.zero;
			Vector3 tmp_pos = this._uipanel_initial_position;
			tmp_pos.y -= SLIDE_DOWN_LIMIT;
			this._uipanel.transform.localPosition = tmp_pos;
		}

		if(this._uipanel_initial_cliprange.y + SLIDE_DOWN_LIMIT < this._uipanel.clipRange.y){
			this._uidraggablepanel.currentMomentum = Vector3.zero;
			Vector4 tmp_clip = this._uipanel_initial_cliprange;
			tmp_clip.y += SLIDE_DOWN_LIMIT;
			this._uipanel.clipRange = tmp_clip;
		}

		if(this._uipanel_initial_position.y + SLIDE_UP_LIMIT < this._uipanel.transform.localPosition.y){
			this._uidraggablepanel.currentMomentum = Vector3.zero;
			Vector3 tmp_pos = this._uipanel_initial_position;
			tmp_pos.y += SLIDE_UP_LIMIT;
			this._uipanel.transform.localPosition = tmp_pos;
		}

		if(this._uipanel.clipRange.y < this._uipanel_initial_cliprange.y - SLIDE_UP_LIMIT){
			this._uidraggablepanel.currentMomentum = Vector3.zero;
			Vector4 tmp_clip = this._uipanel_initial_cliprange;
			tmp_clip.y -= SLIDE_UP_LIMIT;
			this._uipanel.clipRange = tmp_clip;
		}
	}

	
	/// <summary>
	/// Only lists with fewer than LIST_MAX_CAPACITY rows spring back to the start position, with
	/// strength 13. Longer lists stay where the drag left them, inside CheckSlideLimit's bounds.
	/// </summary>
	private void AdjustPosition(){
		if(this._childCount < LIST_MAX_CAPACITY){
			DebugPlayMode.Log("ADJUST POSITION");
			SpringPanel.Begin(this._uipanel.gameObject, this._uipanel_initial_position, 13f);
		}
	}
	
	private  void ItemOnPressEnded(){
		this._bSpringPanel = true;
	}

	/// <summary>
	/// Asks with this list's own position, so the result is the opposite list's pick.
	/// </summary>
	public LabAacScript GetSelectedDinosaur(){
		return _breedDialog.GetSelectedDinosaurInfo( _listPosition );
	}


}
