// Stand-in for the Mecanim Event System plug-in: the event data asset (MecanimEventData and its entries), the emitter
// on a character, and MecanimEventManager, which holds the data sources the game registers.
using System.Collections.Generic;
using UnityEngine;

/// <summary>The events of one animator state; the game hands entries on without reading them.</summary>
public class MecanimEventDataEntry
{
}

public class MecanimEventData : MonoBehaviour
{
	/// <summary>The asset bundle the data belongs to; emitters with the same id use it.</summary>
	public int id;
	public MecanimEventDataEntry[] data = new MecanimEventDataEntry[0];
}

public class MecanimEventEmitter : MonoBehaviour
{
	/// <summary>Which event data (by its id) this character's animator uses.</summary>
	public int id;
}

public static class MecanimEventManager
{
	static readonly List<MecanimEventData> sources = new List<MecanimEventData>();

	/// <summary>The data sources registered last.</summary>

	public static void SetEventDataSource(MecanimEventData dataSource)
	{
		sources.Clear();
		if (dataSource != null) sources.Add(dataSource);
	}

	public static void SetEventDataSource(MecanimEventData[] dataSources)
	{
		sources.Clear();
		if (dataSources != null)
			foreach (MecanimEventData d in dataSources) if (d != null) sources.Add(d);
	}
}
