/*
 * Base class holding the panel and drag component that each slide controller clamps.
 */
using UnityEngine;


public class SlideController : MonoBehaviour
{
	#region members

	[SerializeField]
	protected UIPanel															_uipanel							;
	[SerializeField]
	protected UIDraggablePanel													_uidraggablepanel					;
	
	#endregion

}
