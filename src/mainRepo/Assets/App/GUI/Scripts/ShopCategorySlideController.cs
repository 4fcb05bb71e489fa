/*
 * Horizontal counterpart of the vertical slide controllers, for a row of shop categories.
 * InitializeSlideSetting resets the panel, picks a clip window from the child count, saves the
 * start values, sets the limits and asks the grid to reposition. Only then is the per-frame clamp
 * enabled. SlideON and SlideOFF turn dragging on or off and remove any running spring.
 */
using UnityEngine;

public class ShopCategorySlideController : SlideController
{
	#region constants
	private const float		_SLIDE_LIMIT			= 100f;
	private const int		_ITEM_MAX				= 4;
	#endregion
	
	
	#region members
	[SerializeField]
	private UIGrid												_uigrid								;
	[SerializeField]
	private Vector3												_uipanel_initial_position			;
	[SerializeField]
	private Vector4												_uipanel_initial_cliprange			;
	[SerializeField]
	private float												_SLIDE_LIMIT_SIDE_A					;
	[SerializeField]
	private float												_SLIDE_LIMIT_SIDE_B					;
	
	private int													_childCount							;
	
	[SerializeField]
	private bool												slideBool				= true;
	private bool												_updateFlag							;
	#endregion
	
	
	#region unity method
	private void Update()
	{
		
		if(!_updateFlag) return;
		
		
		CheckSlideLimit();
	}
	#endregion
	
	
	#region public Methods
	public void InitializeSlideSetting(UIGrid grid)
	{
		// Replaces the grid before rebuilding, so the counts and cell width below come from the
		// new one.
		_uigrid = grid;
		InitializeSlideSetting();
	}
	
	public void InitializeSlideSetting()
	{
		_updateFlag							= false;
		// The panel stays disabled while its position and clip are rewritten, and is re-enabled
		// only at the end.
		_uipanel.enabled					= false;
		
		_uipanel.transform.localPosition	= new Vector3(0f, 0f, _uipanel.transform.localPosition.z);
		_uipanel.clipRange					= Vector4.zero;
		_childCount							= 0;
		_SLIDE_LIMIT_SIDE_A					= 0f;
		_SLIDE_LIMIT_SIDE_B					= 0f;
		
		_childCount							= _uigrid.transform.childCount;
		// Only 1, 2 or 3 children get their own clip window. Zero and four or more share the last
		// one.
		if(_childCount == 1)
		{
			_uipanel.clipRange		= new Vector4(-330f, 0f, 252f, 640f);
		}
		else if(_childCount == 2)
		{
			_uipanel.clipRange		= new Vector4(-180f, 0f, 556f, 640f);
		}
		else if(_childCount == 3)
		{
			_uipanel.clipRange		= new Vector4(-24f, 0f, 860f, 640f);
		}
		else
		{
			_uipanel.clipRange		= new Vector4(0f, 0f, 910f, 640f);
		}
		
		
		_uipanel_initial_position			= _uipanel.transform.localPosition;
		_uipanel_initial_cliprange			= _uipanel.clipRange;
		_SLIDE_LIMIT_SIDE_A					= _SLIDE_LIMIT;
		// The leftward limit counts from the fourth item on. With cell width 200 and 6 children,
		// it is 100 + 200 × 3 = 700. Four children already add one cell.
		_SLIDE_LIMIT_SIDE_B					= (_childCount < _ITEM_MAX) ? _SLIDE_LIMIT : _SLIDE_LIMIT + _uigrid.cellWidth * (_childCount - _ITEM_MAX + 1);
		
		_uigrid.repositionNow				= true;
		_uipanel.enabled					= true;
		
		_updateFlag							= true;
	}
	
	
	private void CheckSlideLimit()
	{
		// Side A caps rightward position and leftward clip travel. Side B caps the opposite
		// direction.
		if(_uipanel_initial_position.x + _SLIDE_LIMIT_SIDE_A < _uipanel.transform.localPosition.x)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.x								+= _SLIDE_LIMIT_SIDE_A;
			_uipanel.transform.localPosition 	= vec3;
		}
	
		if(_uipanel.clipRange.x < _uipanel_initial_cliprange.x - _SLIDE_LIMIT_SIDE_A)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.x								-= _SLIDE_LIMIT_SIDE_A;
			_uipanel.clipRange					= vec4;
		}

		
		if(_uipanel.transform.localPosition.x < _uipanel_initial_position.x - _SLIDE_LIMIT_SIDE_B)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.x								-= _SLIDE_LIMIT_SIDE_B;
			_uipanel.transform.localPosition 	= vec3;
		}
	
		if(_uipanel_initial_cliprange.x + _SLIDE_LIMIT_SIDE_B < _uipanel.clipRange.x)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.x								+= _SLIDE_LIMIT_SIDE_B;
			_uipanel.clipRange					= vec4;
		}
	}
	
	public void SlideON()
	{
		_uidraggablepanel.enabled = true;
		// A horizontal drag scale of 1 lets the panel move sideways again. SlideOFF sets it to 0.
		_uidraggablepanel.scale.x = 1;
		_uidraggablepanel.currentMomentum = Vector3.zero;
		// Removes any spring still running so it does not move the panel against the drag.
		SpringPanel springPanel = _uipanel.transform.GetComponent<SpringPanel>();
		if(springPanel != null)
		{
			Destroy(springPanel);
		}
		// Pulls the panel back inside its bounds, passing the inspector-set slideBool through.
		_uidraggablepanel.RestrictWithinBounds(slideBool);
	}
	
	public void SlideOFF()
	{
		_uidraggablepanel.enabled = false;
		_uidraggablepanel.currentMomentum = Vector3.zero;
		_uidraggablepanel.scale.x = 0;
		SpringPanel springPanel = _uipanel.transform.GetComponent<SpringPanel>();
		if(springPanel != null)
		{
			Destroy(springPanel);
		}
	}
	#endregion
}
