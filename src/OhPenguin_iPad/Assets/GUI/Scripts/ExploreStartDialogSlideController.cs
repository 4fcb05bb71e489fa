/*
 * Clamps vertical drag of a panel that holds a grid of items. Initialize saves the start position
 * and clip range and derives limits from the cell height and child count. Only then does Update
 * clamp each frame. AdjustPosition is reached by a message, such as the one SlideControlSender
 * sends on release, and springs the panel back home when every item fits.
 */
using UnityEngine;

public class ExploreStartDialogSlideController : SlideController
{
	#region constant
	[SerializeField]
	private int																	_ITEM_MAX							= 5;
	#endregion
	
	
	#region members
	[SerializeField]
	private UIGrid																_uigrid								;
	[SerializeField]
	private Vector3																_uipanel_initial_position			;
	[SerializeField]
	private Vector4																_uipanel_initial_cliprange			;
	[SerializeField]
	private float																_SLIDE_LIMIT_SIDE_A					;
	[SerializeField]
	private float																_SLIDE_LIMIT_SIDE_B					;
	/// <summary>
	/// Static, so this value is shared by every instance of the class. The last Initialize call
	/// sets it for all of them.
	/// </summary>
	[SerializeField]
	private static float														_SLIDE_LIMIT						;
	[SerializeField]
	private int																	_childCount							;
	
	private bool																_updateFlag							;
	#endregion
	
	
	
	#region unity method
	private void Update()
	{
		
		if(!_updateFlag) return;
		
		
		CheckSlideLimit();
	}
	#endregion
	
	
	#region public methods
	public void Initialize()
	{
		_uipanel_initial_position			= _uipanel.transform.localPosition;
		_uipanel_initial_cliprange			= _uipanel.clipRange;
		_childCount							= _uigrid.transform.childCount;
		_SLIDE_LIMIT						= _uigrid.cellHeight / 2;
		// The upward limit grows by one cell for each item beyond the maximum. With cell height
		// 100 and 8 children, it is 50 + 300 = 350. With 5 or fewer children, it is 50.
		_SLIDE_LIMIT_SIDE_A					= (_childCount < _ITEM_MAX) ? _SLIDE_LIMIT : _SLIDE_LIMIT + _uigrid.cellHeight * (_childCount - _ITEM_MAX);
		_SLIDE_LIMIT_SIDE_B					= _SLIDE_LIMIT;

		_updateFlag							= true;
	}
	
	
	private void CheckSlideLimit()
	{
		// Side A caps upward position and downward clip travel. Side B caps the opposite
		// direction.
		if(_SLIDE_LIMIT_SIDE_A + _uipanel_initial_position.y < _uipanel.transform.localPosition.y)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.y								+= _SLIDE_LIMIT_SIDE_A;
			_uipanel.transform.localPosition 	= vec3;
		}
	
		if(_uipanel.clipRange.y < _uipanel_initial_cliprange.y - _SLIDE_LIMIT_SIDE_A)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.y								-= _SLIDE_LIMIT_SIDE_A;
			_uipanel.clipRange					= vec4;
		}

		
		if(_uipanel.transform.localPosition.y < _uipanel_initial_position.y - _SLIDE_LIMIT_SIDE_B)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.y								-= _SLIDE_LIMIT_SIDE_B;
			_uipanel.transform.localPosition 	= vec3;
		}
	
		if(_uipanel_initial_cliprange.y + _SLIDE_LIMIT_SIDE_B < _uipanel.clipRange.y)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.y								+= _SLIDE_LIMIT_SIDE_B;
			_uipanel.clipRange					= vec4;
		}
	}
	
	#endregion
	
	
	
	#region event receivers
	private void AdjustPosition()
	{
		// Counts the grid's children now rather than using the value saved by Initialize.
		if(_uigrid.transform.childCount <= _ITEM_MAX)
		{
			DebugPlayMode.Log("Adjust");
			SpringPanel.Begin(_uipanel.gameObject, _uipanel_initial_position, 13f);
		}
		else
		{
			DebugPlayMode.Log("NOT Adjust");
		}
	}
	#endregion
}
