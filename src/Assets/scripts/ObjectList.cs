/*
 * Holds three small data records (a choice type with a count, an x and y direction with a time,
 * and two sync counters) and ObjectList, a List of JObject with indexed and last-item accessors.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChoiceInfo
{
	public ObjType m_eType;
	public int m_nCount;
}
	
////////////////////////////////////////////////
public class DirEvent
{
	public int m_nXDir;
	public int m_nYDir;
	public int m_nDirTime;
	//-------------------------------------------------------------------
	public DirEvent(int xDir, int yDir, int dirTime)
	{
		m_nXDir = xDir;
		m_nYDir = yDir;
		m_nDirTime = dirTime;
	}
}
////////////////////////////////////////////////
public class SyncTileInfo
{
	public int m_nNumSyncTiles;
	public int m_nNumSyncdObjects;
	//-------------------------------------------------------------------
	public SyncTileInfo()
	{
		// A new instance starts with both counters at zero.
		m_nNumSyncTiles = 0;
		m_nNumSyncdObjects = 0;
	}
}
////////////////////////////////////////////////
public class ObjectList : List<JObject>
{
	public const  long	serialVersionUID = 0;
	//-------------------------------------------------------------------
	public ObjectList()  
	{
	}
	//-------------------------------------------------------------------
	public JObject ObjectAt(int index)  
	{
	// List indexing applies, so any index outside 0 to Count - 1 throws
	// ArgumentOutOfRangeException.
	return this[index];
	}
	//-------------------------------------------------------------------
	public JObject LastObject()  
	{
	// With three items, Count - 1 is 2. On an empty list it is -1, so the indexer throws.
	return this[Count - 1];
	}
}
