/*
 * Clamps vertical drag of a panel holding one text label. InitializeSlideSetting saves the panel's
 * start position and clip range, records the label's bounds and sizes in public fields and sets
 * the limits. Update then holds both position and clip centre within those limits every frame.
 * Unlike the collection detail controller, it does no padding and has no stop method.
 */
using UnityEngine;


public class ShopInfoDialogSlideController : SlideController
{
	#region constants
	private const float															_SLIDE_LIMIT						= 30f;
	#endregion
	
	
	#region members
	[SerializeField]
	private UILabel																_word								;
	
	private Vector3																_uipanel_initial_position			;
	private Vector4																_uipanel_initial_cliprange			;
	private float																_SLIDE_LIMIT_UP						;
	private float																_SLIDE_LIMIT_DOWN					;
	
	private bool																_updateFlag							;
	
	public Bounds																_word_bounds						;
	public Vector2																_word_relative						;
	public Vector2																_word_relative_local				;
	#endregion
	
	
	#region unity methods
	private void Update()
	{
		if(!_updateFlag) return;
		
		
		CheckSlideLimit();
	}
	#endregion
	
	
	#region public methods
	public void InitializeSlideSetting()
	{
		_uipanel_initial_position			= _uipanel.transform.localPosition;
		_uipanel_initial_cliprange			= _uipanel.clipRange;
		// These three values are recorded for outside readers. The clamp below does not use them.
		_word_bounds						= NGUIMath.CalculateRelativeWidgetBounds(_word.transform)	;
		_word_relative						= _word.relativeSize														;
		_word_relative_local				= new Vector2(_word_relative.x * _word.transform.localScale.x, _word_relative.y * _word.transform.localScale.y);
		
		_SLIDE_LIMIT_DOWN					= _SLIDE_LIMIT;
		// Upward travel is the label's overflow past the clip height plus 30, never below zero. A
		// label 150 tall in a clip of 200 gives 0, so it cannot rise at all. A label 400 tall
		// gives 230.
		_SLIDE_LIMIT_UP						= Mathf.Max(0f, _word.relativeSize.y * _word.transform.localScale.y - _uipanel.clipRange.w + _SLIDE_LIMIT);
		
		_updateFlag							= true;
	}
	#endregion
	
	
	#region private methods
	private void CheckSlideLimit()
	{
		// The downward limit is the fixed slack, checked on position here and on the clip centre
		// next.
		if(_uipanel.transform.localPosition.y < _uipanel_initial_position.y - _SLIDE_LIMIT_DOWN)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.y								-= _SLIDE_LIMIT_DOWN;
			_uipanel.transform.localPosition 	= vec3 ;
		}
	
		if(_uipanel_initial_cliprange.y + _SLIDE_LIMIT_DOWN < _uipanel.clipRange.y)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.y								+= _SLIDE_LIMIT_DOWN;
			_uipanel.clipRange					= vec4	;
		}
		
		// The upward limit applies in the same paired way. Each hit also zeroes momentum so the
		// drag stops at the edge.
		if(_uipanel_initial_position.y + _SLIDE_LIMIT_UP < _uipanel.transform.localPosition.y)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.y								+= _SLIDE_LIMIT_UP;
			_uipanel.transform.localPosition 	= vec3 ;
		}
		
		if(_uipanel.clipRange.y < _uipanel_initial_cliprange.y - _SLIDE_LIMIT_UP)
		{
			_uidraggablepanel.currentMomentum		= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.y								-= _SLIDE_LIMIT_UP;
			_uipanel.clipRange					= vec4	;
		}
	}
	#endregion
}
