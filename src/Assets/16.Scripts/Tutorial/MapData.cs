/*
 * Holds a z-by-x grid of ObjectType values for a map. CreateMapData must run before any indexer or
 * GetLength call. The indexer reads any out-of-range cell as NO_PLACEMENT and ignores writes to
 * it, so callers can probe past the edges.
 */
using UnityEngine;

public class MapData
{
	public enum ObjectType
	{
		NONE = 0,
		NO_PLACEMENT,
		DECORATION,
		EXPLORE_CAMP,
		FOOD_HOUSE,
		HABITAT,
		LAB,
		NEST,
		OBSTACLE,
	    PATH,
		COIN_POT,
		JEWEL_MINE,
		STORAGE,
		SUMMONER
	}
	
	private ObjectType[,] mapData;
	
	public void CreateMapData(int mapScale_z, int mapScale_x)
	{
		// New cells start as NONE, the enum's zero value.
		mapData = new ObjectType[mapScale_z, mapScale_x];
	}

	public ObjectType this[int index_z, int index_x]
	{
		get
		{
			if(CheckMapRange(index_z, index_x))
			{
				return mapData[index_z, index_x];
			}
			return ObjectType.NO_PLACEMENT;
		}
		set
		{
			if(CheckMapRange(index_z, index_x))
			{
				mapData[index_z, index_x] = value;	
			}
		}
	}
	
	private  bool CheckMapRange(int index_z, int index_x)
	{
		return 0 <= index_z && index_z < mapData.GetLength(0)
		    && 0 <= index_x && index_x < mapData.GetLength(1);
	}
	
	public int GetLength(int index)
	{
		return mapData.GetLength(index);
	}
}
