/*
 * Calls handlers by priority bucket, lowest number first, in insertion order within a bucket.
 */
using System.Collections.Generic;

public class OrderedEventManager
{
	private List<List<System.Delegate>> Handlers = new List<List<System.Delegate>>();
	
	public void AddHandler(System.Delegate handler, int priority)
	{
		while(Handlers.Count < priority)
		{
			Handlers.Add(new List<System.Delegate>());
		}
		// Priority is 1-based: 3 on an empty list makes three buckets and stores into index 2; 0
		// or less throws.
		Handlers[priority - 1].Add(handler);
	}
	
	public void RemoveHandler(System.Delegate handler)
	{
		foreach(List<System.Delegate> list in Handlers)
		{
			if(list.Contains(handler))
			{
				list.Remove(handler);
				break;
			}
		}
	}
	
	public void InvokeHandlers(params object[] args)
	{
		for(int i = 0; i < Handlers.Count; i++)
		{
			foreach(System.Delegate d in Handlers[i])
			{
				d.DynamicInvoke(args);
			}
		}
	}
}
