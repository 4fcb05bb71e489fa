/*
 * Static registry of the scene's placed objects: one list per category, plus single references for
 * the nest, lab and explore camp, all reachable through static fields. Init creates the lists and
 * must run before Clear, GetPath or any list access, since the list fields start out null. Clear
 * empties the existing lists and nulls the three single references without making new lists.
 */
using UnityEngine;
using System.Collections.Generic;

public static class GameObjectList 
{
	public static List<GameObject> habitats;
	public static List<GameObject> decoration;
	public static List<GameObject> foodhouse;
	public static List<GameObject> dinosaur;
	public static List<GameObject> obstacle;
	public static List<GameObject> coinPot;
	public static List<GameObject> jewelMine;
	public static List<GameObject> storage;
	public static List<GameObject> summoner;
	
	public static GameObject nest;
	public static GameObject lab;
	public static GameObject exploreCamp;
	
	public static void Init()
	{
		habitats = new List<GameObject>();
		decoration = new List<GameObject>();
		foodhouse = new List<GameObject>();
		dinosaur = new List<GameObject>();
		obstacle = new List<GameObject>();
		coinPot = new List<GameObject>();
		jewelMine = new List<GameObject>();
		storage = new List<GameObject>();
		summoner = new List<GameObject>();
	}
	public static void Clear()
	{
		habitats.Clear();          
		decoration.Clear();        
		foodhouse.Clear();
		dinosaur.Clear();          
		obstacle.Clear();
		coinPot.Clear();
		jewelMine.Clear();         
		storage.Clear();
		summoner.Clear();
		nest = null;               
		lab = null;                
		exploreCamp = null;
	}
	/// <summary>
	/// Scans decorations in list order and returns the first CPath on an object or its children
	/// whose position2D, truncated to int, equals the given cell. For example, z 3.9 matches z_2d
	/// 3, not 4. Returns null when nothing matches.
	/// </summary>
	public static CPath GetPath(int z_2d, int x_2d)
	{
		foreach (GameObject decoObject in GameObjectList.decoration)
		{
			CPath path = decoObject.GetComponentInChildren<CPath>();
			
			if (path != null && (int)path.position2D.z == z_2d && (int)path.position2D.x == x_2d)
			{
				return path;
			}
		}
		return null;
	}
}
