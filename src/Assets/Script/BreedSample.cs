/*
 * Starts a master-data download through DApiAccess and clears the player's breed history, then
 * shows buttons that run DinosaurCombination calls and log the results by master id. The repeated
 * runs size their counters from DApiReceiverData.dinosaurMasters and index them by master id minus
 * one. Those tallies therefore need the master data in place and result ids from 1 to the number
 * of masters.
 */
using UnityEngine;
using System;
using LitJson;
using DinosaurLib;

public class BreedSample : MonoBehaviour
{
	public GameObject _bee;
	public int count;
	public int _beeCount;

	public int baseA_DinosaurMasId=36;
	public int baseB_DinosaurMasId=2;

	public int eraId=1;
	public int SuccessionCnt=100;

	void Start ()
	{
		// The string passed here is the name of MFailReceiver below, so the two must change
		// together.
		DApiAccess dAccess = new DApiAccess( gameObject, "MFailReceiver" );
		// The coroutine runs over later frames, so Start returns before the download finishes.
		StartCoroutine( dAccess.GetAllMasterData(1));
		
		//恐竜掛け合わせ履歴を初期化
		DApiReceiverData.playerData.breedHistories = new System.Collections.Generic.List<BreedHistory>();
		
	}

	private	void MFailReceiver( DApiAccessResult p ){
		string str = string.Format("MFailReceiver code:{0} p:{1}",p.code,p.msg);
		DebugPlayMode.Log( str );
	}
	
	
	void OnGUI(){
		GUI.Label(new Rect(0, 100, 100, 20),""+_beeCount);
		int first_button_top_x = 50;
		int button_top = first_button_top_x;
		int button_top_space = 20;					//間隔
		int _w = 200;
		int _h = 17;

		// Buttons are stacked 20 pixels apart from y=50, at 50, 70, 90 and 110.
		if( GUI.Button(new Rect(10,button_top,_w,_h),"DinosaurBreed") ){
			DinosaurBreed();
		}

		button_top+=button_top_space;

		if( GUI.Button(new Rect(10,button_top,_w,_h),"DinosaurExploreCamp") ){
			DinosaurExploreCamp();
		}

		button_top+=button_top_space;

		if( GUI.Button(new Rect(10,button_top,_w,_h),"DinosaurExploreCamp succession") ){
			DinosaurExploreCampSuccession();
		}
		
		button_top+=button_top_space;
		
		if( GUI.Button(new Rect(10,button_top,_w,_h),"selectDinosaur") ){
			selectDinosaur();
		}
	}
	
	/// <summary>
	/// Breeds the same pair SuccessionCnt times and counts each result id. For example, a retCode
	/// of 5 increments dCount[4], which is later logged as resultMasId 5.
	/// </summary>
	void DinosaurBreed(){
		int[] dCount = new int[DApiReceiverData.dinosaurMasters.Length];
		
		for(int i=0;i<SuccessionCnt;i++){
			int retCode = DinosaurCombination.DinosaurBreed(baseA_DinosaurMasId, baseB_DinosaurMasId, eraId, Setting.COMBINATION_DINOSAUR_ERA1_MAS_ID );
			dCount[retCode-1]++;
		}
		
		for(int i=0;i<dCount.Length;i++){
			if(dCount[i]>0){
				// The count is argument {0} but appears last in the text; the ids come first.
				string str = string.Format("DinosaurBreedTotal baseA_MasId {1} baseB_MasId {2} resultMasId {3} count {0} ",dCount[i],baseA_DinosaurMasId,baseB_DinosaurMasId,(i+1));
				DebugPlayMode.Log( str );
			}
		}
	}

	void DinosaurExploreCamp()
	{
		DinosaurCombination.DinosaurExploreCamp ( baseA_DinosaurMasId );
	}

	void selectDinosaur()
	{
		DinosaurCombination.selectDinosaurTest();
	}

	/// <summary>
	/// Each run returns four ids, in the order good, GREAT, AWESOME and FIND. Each id is tallied in
	/// its own array so every outcome gets a separate table.
	/// </summary>
	void DinosaurExploreCampSuccession()
	{
		int[] goodCount = new int[DApiReceiverData.dinosaurMasters.Length];
		int[] greatCount = new int[DApiReceiverData.dinosaurMasters.Length];
		int[] awesomeCount = new int[DApiReceiverData.dinosaurMasters.Length];
		int[] findCount = new int[DApiReceiverData.dinosaurMasters.Length];
		string str;
		int result;
		for(int i=0;i<SuccessionCnt;i++){
			int[] evolutionResults = DinosaurCombination.DinosaurExploreCamp ( baseA_DinosaurMasId );
			result = evolutionResults[0];
			goodCount[result-1]++;
			result = evolutionResults[1];
			greatCount[result-1]++;
			result = evolutionResults[2];
			awesomeCount[result-1]++;
			result = evolutionResults[3];
			findCount[result-1]++;
		}
		
		str = string.Format ("DinosaurExploreCampSuccession baseMasId:{0} sampleCnt:{1}", baseA_DinosaurMasId,SuccessionCnt );
		str+= Environment.NewLine;
		str+= "------------------------------------------------------------------------------------";
		str+= Environment.NewLine;

		// strs points to each tally array in turn, and only ids with a nonzero count are printed.
		int[] strs = goodCount;
		for (int i = 0;i < strs.Length;i++) {
			if (strs[i] > 0) {
				str += string.Format ("  good MasId:{0}  count:{1} ", (i+1), strs[i]);
				str+= Environment.NewLine;
			}
		}
		strs = greatCount;
		for (int i = 0;i < strs.Length;i++) {
			if (strs[i] > 0) {
				str += string.Format ("  GREAT MasId:{0}  count:{1} ", (i+1), strs[i]);
				str+= Environment.NewLine;
			}
		}
		strs = awesomeCount;
		for (int i = 0;i < strs.Length;i++) {
			if (strs[i] > 0) {
				str += string.Format ("  AWESOME MasId:{0}  count:{1} ", (i+1), strs[i]);
				str+= Environment.NewLine;
			}
		}
		strs = findCount;
		for (int i = 0;i < strs.Length;i++) {
			if (strs[i] > 0) {
				str +=  string.Format ("  FIND! MasId:{0}  count:{1} ", (i+1), strs[i]);
				str+= Environment.NewLine;
			}
		}

		DebugPlayMode.Log ( str );
	}
}
