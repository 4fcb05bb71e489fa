/*
 * Builds and filters the grid of collection icons. Init clones the template button once for each
 * entry in the player's collection array, numbers each clone, destroys the template, lets UIGrid
 * lay out the clones and records the panel's start position. Sort and SortNeo then show only the
 * matching icons, pack them six to a row and return a caught/total string. After each filter the
 * row count sets the clip range and the bottom scroll limit, and Update clamps the draggable panel
 * against these limits every frame once setup is done.
 */
using UnityEngine;
using DinosaurLib;


public class CreateCollectionIcon : MonoBehaviour
{
	/// <summary>
	/// Extra travel allowed past the top; it is also added to the bottom limit when there are more
	/// than two rows.
	/// </summary>
	const float SLIDE_LIMIT = 50;
	
	public GameObject _dinoButton;
	
	GameObject[] dinosaurIcons;
	
	[SerializeField]private UIPanel _uipanel;
	[SerializeField]private UIDraggablePanel _uidraggablepanel;
	
	Vector3 _uipanel_initial_position;
    Vector4 _uipanel_initial_cliprange;
	
	float slideLimitBottom;
	
	float _ICON_HEIGHT =146;
	
	/// <summary>
	/// Clip ranges for one, two, or three or more rows. The two-row range is twice as tall and
	/// centred 78 lower, so its top edge stays at about -1.5, as with one row.
	/// </summary>
	private static readonly Vector4 ONE_LINE_CLIP_RANGE = new Vector4(452, -80, 960, 157);
	private static readonly Vector4 TWO_LINE_CLIP_RANGE = new Vector4(452, -80-78, 960, 314);
	private static readonly Vector4 OVER_LINE_CLIP_RANGE = new Vector4(452, -184, 960, 360);
	
	bool _bUpdateFlag;
	
	void Update()
	{
		// Does nothing until InitializeSlideSetting has recorded the panel's start position.
		if(! _bUpdateFlag )
			return;
		
		CheckSlideLimit();
	}
	
	public void Init(int eraID,int attributeID)
	{
		CreateButton(eraID,attributeID);
	}
	
	//図鑑アイコンボタン群の生成
	void CreateButton(int eraID,int attributeID)
	{
		dinosaurIcons = new GameObject[DApiReceiverData.playerData.dinosaurCollections.Length];
		//一時生成
		for(int i=0;i<DApiReceiverData.playerData.dinosaurCollections.Length;i++)
		{
			GameObject dinosaurIconButton = Instantiate(_dinoButton,new Vector3(0.0f,0.0f,0.0f), Quaternion.identity) as GameObject;
			dinosaurIconButton.name = string.Format("{0:d3}", i+1)+"dino";
			dinosaurIconButton.transform.parent = transform;
			dinosaurIconButton.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			dinosaurIconButton.transform.localScale = new Vector3(1.0f,1.0f,1.0f);
			dinosaurIconButton.transform.localRotation = Quaternion.identity;
			
			dinosaurIconButton.GetComponent<CollectionIcon>().SetNumber(i);
			dinosaurIconButton.GetComponent<CollectionIcon>().SetNewIcon();
			
			dinosaurIcons[i] = dinosaurIconButton;
		}
		Destroy(_dinoButton);
		
		//アイコン配置
		GetComponent<UIGrid>().Reposition();
		//スライド範囲
		InitializeSlideSetting(eraID,attributeID);
		
		//アイコンをカテゴリ別にソート
		Sort(eraID,attributeID);
	}
	
	
	void InitializeSlideSetting(int eraID,int attributeID)
	{
		_uipanel_initial_position = _uipanel.transform.localPosition;
		_bUpdateFlag = true;
	}
	
	void CheckSlideLimit()
	{
    	// Panel position and clip offset move in opposite directions. Position y is kept between
    	// start minus SLIDE_LIMIT and start plus slideLimitBottom, and clip y within the mirrored
    	// range. Each snap back also zeroes momentum so the drag does not carry past the limit
    	// again.
    	if( _uipanel.transform.localPosition.y < _uipanel_initial_position.y - SLIDE_LIMIT )
		{
			_uidraggablepanel.currentMomentum = Vector3.zero;
			Vector3 adjust_position = _uipanel_initial_position;
			adjust_position.y -= SLIDE_LIMIT;
			_uipanel.transform.localPosition = adjust_position;
		}
		
		if( _uipanel_initial_cliprange.y + SLIDE_LIMIT < _uipanel.clipRange.y )
        {
        	_uidraggablepanel.currentMomentum = Vector3.zero;
        	
        	Vector4 adjust_cliprange = _uipanel_initial_cliprange;
			adjust_cliprange.y += SLIDE_LIMIT;
            _uipanel.clipRange = adjust_cliprange ;
        }
		
		//下に抜ける
		if( _uipanel_initial_position.y + slideLimitBottom < _uipanel.transform.localPosition.y )
		{
			_uidraggablepanel.currentMomentum = Vector3.zero;
			Vector3 check_position = _uipanel_initial_position;
			check_position.y += slideLimitBottom;
			_uipanel.transform.localPosition = check_position;
		}
		
		if( _uipanel.clipRange.y < _uipanel_initial_cliprange.y - slideLimitBottom )
        {
        	_uidraggablepanel.currentMomentum = Vector3.zero;
        	
        	Vector4 check_cliprange = _uipanel_initial_cliprange;
			check_cliprange.y -= slideLimitBottom;
            _uipanel.clipRange = check_cliprange ;
        }
				
	}
	
	void UpdateSlideLimit(int numDinosaur)
	{
		int maxPerLine = GetComponent<UIGrid>().maxPerLine;
		
		// Rows are rounded up: with maxPerLine 6, 13 icons give 2 + 1 = 3 rows, and 0 icons give 0
		// rows, which falls to the default range.
		int numLine = numDinosaur/maxPerLine;
		if( (numDinosaur % maxPerLine) != 0)
		{
			numLine += 1;
		}
		
		switch(numLine)
		{
			case 1:
				_uipanel.clipRange = ONE_LINE_CLIP_RANGE;
				break;
			case 2:
				_uipanel.clipRange = TWO_LINE_CLIP_RANGE;
				break;
			default:
				_uipanel.clipRange = OVER_LINE_CLIP_RANGE;
				break;
		}
		_uipanel_initial_cliprange = _uipanel.clipRange;
		
		// Two rows or fewer allow 50 units of travel. Each further row adds one cellHeight, so 5
		// rows with cellHeight 157 give 3*157+50 = 521.
		slideLimitBottom = 50;
		if( numLine > 2){
			slideLimitBottom = (numLine - 2) * GetComponent<UIGrid>().cellHeight + SLIDE_LIMIT;
		}
	}
	
	//絞込
	public string Sort(int era,int attribute)
	{
		// Callers pass a zero-based era, while master eraId is one-based; -1 passes through
		// unchanged and matches every era.
		if(era!=-1)
			era++;
		//当該アイコンを参照
		int iconnum = 0;
		
		int _totalCount = 0;
		int _caughtCount = 0;
		
		//全アイコン調査
		for(int i=0;i<DApiReceiverData.playerData.dinosaurCollections.Length;i++)
		{
			//時代が一致
			if(era==-1 || DApiReceiverData.dinosaurMasters[i].eraId==era)
			{
				//属性が一致
				if(attribute==0 || DApiReceiverData.dinosaurMasters[i].dinosaurAttributeId == attribute)
				{
					if(!dinosaurIcons[i].active)
					{
						dinosaurIcons[i].SetActive(true);
					}
					// Matches are packed in the order they appear, six to a row, 154 apart across
					// and 157 down; the eighth match (iconnum 7) goes to (154, -157).
					dinosaurIcons[i].transform.localPosition = new Vector3(154*(iconnum%6),-157 * (iconnum/6),0);
					
					if(CurrentPlayer.playerData.dinosaurCollections[i]!=0)
					{
						_caughtCount++;
					}
					_totalCount++;
					iconnum++;
					continue ;
				}
			}
			dinosaurIcons[i].SetActive(false);
		}
		// The panel returns to a fixed position before the limits are worked out again for the new
		// count.
		_uipanel.transform.localPosition = new Vector3(-452, 43, -1);
		UpdateSlideLimit(_totalCount);
		
		return _caughtCount.ToString()+ "/" +_totalCount.ToString();
	}

	//NEOソート
	public string SortNeo(int era)
	{
		if(era!=-1)
			era++;
		//当該アイコンを参照
		int iconnum = 0;
		
		int _totalCount = 0;
		int _caughtCount = 0;
		
		//全アイコン調査
		for(int i=0;i<DApiReceiverData.playerData.dinosaurCollections.Length;i++)
		{
			//時代が一致
			if(era==-1 || DApiReceiverData.dinosaurMasters[i].eraId==era)
			{
				//NEOで無いものは処理しない
				if(DApiReceiverData.dinosaurMasters[i].neoFlag == 1) {

					if(!dinosaurIcons[i].active)
					{
						dinosaurIcons[i].SetActive(true);
					}
					dinosaurIcons[i].transform.localPosition = new Vector3(154*(iconnum%6),-157 * (iconnum/6),0);
					
					if(CurrentPlayer.playerData.dinosaurCollections[i]!=0)
					{
						_caughtCount++;
					}
					_totalCount++;
					iconnum++;
					continue ;
				}
			}
			dinosaurIcons[i].SetActive(false);
		}
		_uipanel.transform.localPosition = new Vector3(-452, 43, -1);
		UpdateSlideLimit(_totalCount);
		
		return _caughtCount.ToString()+"/"+_totalCount.ToString();
	}
}
