/*
 * Mutable generic pair holding two values in public fields.
 */
using UnityEngine;

public class Pair < F, S > 
{
	public F First;
	public S Second;
	
	public Pair(){}
	public Pair(F first, S second) { First = first; Second = second; }
}
