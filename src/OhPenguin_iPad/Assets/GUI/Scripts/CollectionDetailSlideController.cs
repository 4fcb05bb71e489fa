/*
 * Keeps a vertically dragged text panel within a band around where it started.
 * InitializeSlideSetting saves the panel's start position and clip range, pads the label with
 * newlines, works out the up and down limits and then turns on the per-frame check. Update clamps
 * the panel each frame until StopSlideControl turns the check off and puts back both saved values.
 * Dragging moves position and clip centre in opposite directions, so each limit is checked on
 * both.
 */
using UnityEngine;

public class CollectionDetailSlideController : SlideController
{
	private const float															_SLIDE_LIMIT						= 25f;
	
	
	
	#region members
	public UILabel																_info								;
	
	[SerializeField]
	private UIPanel																_word_uipanel						;
	[SerializeField]
	private UIDraggablePanel													_word_uidraggablepanel				;
	
	[SerializeField]
	private Vector3																_uipanel_initial_position			;
	[SerializeField]
	private Vector4																_uipanel_initial_cliprange			;
	[SerializeField]
	private float																_SLIDE_LIMIT_UP						;
	[SerializeField]
	private float																_SLIDE_LIMIT_DOWN					;
	
	private bool																_bUpdateFlag						;
	
	public Bounds																_word_bounds						;
	public Vector2																_word_relative						;
	public Vector2																_word_relative_local				;
	#endregion
	
	
	
	#region unity methods
	private void Update()
	{
		if(!_bUpdateFlag) return;
		
		
		CheckSlideLimit();
	}
	#endregion
	
	
	
	#region public methods
	public void InitializeSlideSetting()
	{
		// The check is off while the start values and limits are being rebuilt.
		_bUpdateFlag						= false;
		
		_uipanel_initial_position			= _word_uipanel.transform.localPosition;
		_uipanel_initial_cliprange			= _word_uipanel.clipRange;
		
		_SLIDE_LIMIT_DOWN					= _SLIDE_LIMIT;
		
		int isliceCount						= 0;
		// Finds the smallest n for which (label height + n) × scale reaches the clip height, then
		// uses one less. For example, height 3, scale 20 and clip 100 stop at n = 2, so one
		// newline is added. A label already taller than the clip gives -1, and nothing is
		// appended.
		while((_info.relativeSize.y + isliceCount) * _info.transform.localScale.y < _uipanel_initial_cliprange.w)
		{
			isliceCount						+= 1; 
		}
		isliceCount							-= 1;
		
		for (int i = 0 ; i < isliceCount ; ++i) 
		{
			_info.text						+= "\n";
		}
		
		// Reads the label size again after the padding. A label that fits allows only the fixed
		// slack upward; a taller one also allows its overflow. For example, 300 against a clip of
		// 200 gives 125.
		if(_info.relativeSize.y * _info.transform.localScale.y < _word_uipanel.clipRange.w)
		{
			_SLIDE_LIMIT_UP						= _SLIDE_LIMIT;	
		}
		else
		{
			_SLIDE_LIMIT_UP						= _info.relativeSize.y * _info.transform.localScale.y - _word_uipanel.clipRange.w + _SLIDE_LIMIT;	
		}
		_bUpdateFlag						= true;
	}
	
	public void StopSlideControl()
	{
		// Turned off first so later frames don't clamp against limits for a layout that is being
		// reset.
		_bUpdateFlag						= false;
		
		_word_uipanel.transform.localPosition
											= _uipanel_initial_position;
		_word_uipanel.clipRange				= _uipanel_initial_cliprange;
	}
	#endregion
	
	
	
	#region private methods
	private void CheckSlideLimit()
	{
		if(_word_uipanel.transform.localPosition.y < _uipanel_initial_position.y - _SLIDE_LIMIT_DOWN)
		{
			// Momentum is cleared so the drag does not keep pushing past the limit after the snap.
			_word_uidraggablepanel.currentMomentum	= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.y								-= _SLIDE_LIMIT_DOWN;
			_word_uipanel.transform.localPosition 
												= vec3 ;
		}
		// The clip centre moves opposite to the position, so the down limit is checked here as an
		// upper bound.
		if(_uipanel_initial_cliprange.y + _SLIDE_LIMIT_DOWN < _word_uipanel.clipRange.y)
		{
			_word_uidraggablepanel.currentMomentum	= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.y								+= _SLIDE_LIMIT_DOWN;
			_word_uipanel.clipRange				= vec4	;
		}
		
		if(_uipanel_initial_position.y + _SLIDE_LIMIT_UP < _word_uipanel.transform.localPosition.y)
		{
			_word_uidraggablepanel.currentMomentum	= Vector3.zero;
			Vector3 vec3						= _uipanel_initial_position;
			vec3.y								+= _SLIDE_LIMIT_UP;
			_word_uipanel.transform.localPosition
												= vec3 ;
		}
		
		// The matching clip-side check for the up limit.
		if(_word_uipanel.clipRange.y < _uipanel_initial_cliprange.y - _SLIDE_LIMIT_UP)
		{
			_word_uidraggablepanel.currentMomentum	= Vector3.zero;
			Vector4 vec4						= _uipanel_initial_cliprange;
			vec4.y								-= _SLIDE_LIMIT_UP;
			_word_uipanel.clipRange				= vec4	;
		}
	}
	#endregion
}
