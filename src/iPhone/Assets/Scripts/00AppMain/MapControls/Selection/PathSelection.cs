/*
 * Builds the panel for paths and switches the map in and out of path editing. Initalize(true) and
 * the edit path button both enter edit mode: every map object is made semitransparent and its
 * image collider is turned off. The ok button restores both; Initalize(false) restores only the
 * opacity. The four sweep helpers walk the same GameObjectList collections and work in pairs. Ok
 * also clears the selection and records the coin spend for paths created since editing began,
 * counted in CPath.iNumCreatedPaths, which edit path resets to zero.
 */
using UnityEngine;
using P31;
using DinosaurLib;

public class PathSelection : MainSelection
{
	/// <summary>
	/// True while editing paths; it picks the ok button over the edit path button.
	/// </summary>
	private bool _mode;	
	public PathSelection(){
		return;
	}
	
	public void Initalize(bool mode){
		_mode  = mode;
		RemoveButtonPanel();
		// Edit mode dims every object and removes its image collider. View mode only restores
		// opacity and leaves colliders as they are.
		if (mode) {
			SetTitle(Localization.instance.Get("MainPageEditPathTitle"));
			Semitransparent();
			UnSetImageColliderAll();
		} else {
			// Outside editing, the title is the name of the first entry in the decoration master
			// list.
			SetTitle( DApiReceiverData.masterDecorationLists[0].name);
			UnSetSemitransparent();
		}
		MakeButton();
		return;
	}
	
	private void MakeButton (){
		var prefab = Resources.Load(buttonPrefabPath) as GameObject;
		
		GameObject button ;
		if(_mode) {
		button = Instantiate(prefab) as GameObject;
		SetButtonImage(button,_prefab, "icon_main_check" , false);
		button.name = "ok";
		SetButtonName(button, Localization.instance.Get("MainPageOkButton"));
		SetButtonPostion(button, _buttonNo);
		}else{
		button = Instantiate(prefab) as GameObject;
		SetButtonImage(button,_prefab, "icon_main_editpaths" , false);
		button.name = "edit path";
		SetButtonName(button, Localization.instance.Get("MainPageEditPathButton"));
		SetButtonPostion(button, _buttonNo);
		}
		return;
	}
	private void ButtonMessageReceiver (string buttonName){
		switch (buttonName) {
		case "ok" :
			
			// The comparison with false uses Unity's object-to-bool conversion, so a null or
			// destroyed selection counts as none. In that case the no-selection panel is started
			// and the map itself is reported as selected; otherwise the selected object is put to
			// rest.
			if(ObjectCollider.goSelectedObject == false){
			     MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().NonSelectObject());
			     StageDirectorWithServer.MSelectedObject("map");
			}
			if(ObjectCollider.goSelectedObject != false){
				ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
			}
			UnSetSemitransparent();
			SetImageColliderAll();
			// Spend is recorded only when paths were made this session: the first decoration's
			// coinsToBuy times the path count, e.g. 10 × 3 = 30, under the era 1 parameter.
			if (CPath.iNumCreatedPaths > 0) {
				EffectMeasureManager.AddUsedValueData(EnumEffectMeasureCategory1.DECORATIONS, 
				                                      EnumEffectMeasureCategory2.PATH, 
				                                      EnumMasterDataParam.ERA_ID_1 , 
				                                      0 , 
				                                      DApiReceiverData.masterDecorationLists[0].coinsToBuy * CPath.iNumCreatedPaths, 
				                                      0);
			}
			break;
		case "edit path" :
			if( ObjectCollider.goSelectedObject != null){
				ObjectCollider.goSelectedObject.GetComponent<ObjectCollider>().MSleepObject();
			}
			// The stage is put into path edit state and the path panel is reselected in edit mode.
			// The map is dimmed and its colliders are removed. The created-path count is zeroed so
			// that ok later counts only this session's paths.
			StageDirectorWithServer.eState = StageDirectorWithServer.State.STATE_PATH_EDIT;
		  	MainGUI.GetMainGUI().StartCoroutine(MainGUI.GetMainGUI().SelectPathObject(true));
			Semitransparent();
			UnSetImageColliderAll();
			CPath.iNumCreatedPaths = 0;
			break;
		default:
			DebugPlayMode.Log(buttonName);
			break;
		}
		return;
	}
	
	/// <summary>
	/// Restores normal opacity on every map object. Each list entry must have an ObjectCollider in
	/// its children, because the result is used without a null check. Decorations use CDecoration
	/// instead and skip objects that lack one. nest, lab and exploreCamp are single objects and are
	/// touched only when present.
	/// </summary>
	private void UnSetSemitransparent (){
		foreach (GameObject obj in GameObjectList.foodhouse) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.obstacle) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.habitats) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.decoration) {
			CDecoration c_decoration = obj.GetComponentInChildren<CDecoration> ();
			if (c_decoration == null) {
				continue;
			}
			c_decoration.MUnSetSemitransparent ();
		}
		foreach (GameObject obj in GameObjectList.coinPot) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.jewelMine) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.storage) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.summoner) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		if (GameObjectList.nest != null) {
			GameObjectList.nest.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		if (GameObjectList.lab != null) {
			GameObjectList.lab.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
		if (GameObjectList.exploreCamp != null) {
			GameObjectList.exploreCamp.GetComponentInChildren<ObjectCollider>().MUnSetSemitransparent();
		}
	}
	
	/// <summary>
	/// Counterpart of UnSetSemitransparent over the same collections. A collection added to one of
	/// the four sweeps must be added to all of them, or its objects stay dimmed or without
	/// colliders after editing.
	/// </summary>
	private void Semitransparent (){
			
		foreach (GameObject obj in GameObjectList.foodhouse) {
			obj.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.obstacle) {
			obj.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.habitats) {
			obj.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.decoration) {
			CDecoration c_decoration = obj.GetComponentInChildren<CDecoration> ();
			if (c_decoration == null) {
				continue;
			}
		 	c_decoration.MSetSemitransparent ();
		}
		foreach (GameObject obj in GameObjectList.coinPot) {
			obj.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.jewelMine) {
			obj.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.storage) {
			obj.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		foreach (GameObject obj in GameObjectList.summoner) {
			obj.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		if (GameObjectList.nest != null) {
			GameObjectList.nest.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		if (GameObjectList.lab != null) {
			GameObjectList.lab.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
		if (GameObjectList.exploreCamp != null) {
			GameObjectList.exploreCamp.GetComponentInChildren<ObjectCollider>().MSetSemitransparent();
		}
	}
	/// <summary>
	/// Turns image colliders back on across the same collections, so objects can be tapped again
	/// once editing ends.
	/// </summary>
	private void SetImageColliderAll (){
		foreach (GameObject obj in GameObjectList.foodhouse) {
			obj.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.obstacle) {
			obj.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.habitats) {
			obj.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.decoration) {
			CDecoration c_decoration = obj.GetComponentInChildren<CDecoration> ();
			if (c_decoration == null) {
				continue;
			}
			c_decoration.MSetImageCollider ();
		}
		foreach (GameObject obj in GameObjectList.coinPot) {
			obj.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.jewelMine) {
			obj.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.storage) {
			obj.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.summoner) {
			obj.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		if (GameObjectList.nest != null) {
			GameObjectList.nest.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		if (GameObjectList.lab != null) {
			GameObjectList.lab.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
		if (GameObjectList.exploreCamp != null) {
			GameObjectList.exploreCamp.GetComponentInChildren<ObjectCollider>().MSetImageCollider();
		}
	}
	/// <summary>
	/// Removes image colliders across the same collections, leaving the map objects without them
	/// while paths are edited.
	/// </summary>
	private void UnSetImageColliderAll (){
		foreach (GameObject obj in GameObjectList.foodhouse) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.obstacle) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.habitats) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.decoration) {
			CDecoration c_decoration = obj.GetComponentInChildren<CDecoration> ();
			if (c_decoration == null) {
				continue;
			}
			c_decoration.MUnSetImageCollider ();
		}
		foreach (GameObject obj in GameObjectList.coinPot) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.jewelMine) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.storage) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		foreach (GameObject obj in GameObjectList.summoner) {
			obj.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		if (GameObjectList.nest != null) {
			GameObjectList.nest.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		if (GameObjectList.lab != null) {
			GameObjectList.lab.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
		if (GameObjectList.exploreCamp != null) {
			GameObjectList.exploreCamp.GetComponentInChildren<ObjectCollider>().MUnSetImageCollider();
		}
	}
}
