/*
 * At wake, hands MecanimEventManager the single dataSource, or the dataSources array when no
 * single source is set; with neither set it only logs a message.
 */
using UnityEngine;

public class MecanimEventSetupHelper : MonoBehaviour 
{
	public MecanimEventData dataSource;
	public MecanimEventData[] dataSources;

	public MecanimEventSetupHelper()
	{

	}

	// Use this for initialization
	void Awake () 
	{
		if(dataSource == null)
		{
			if(dataSources == null || dataSources.Length <= 0)
			{
				Debug.Log("Please setup data source of event system.");
				return;
			}
		}

		if(dataSource != null)
		{
			MecanimEventManager.SetEventDataSource(dataSource);
		}
		else
		{
			MecanimEventManager.SetEventDataSource(dataSources);
		}
	}
}
