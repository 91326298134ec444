// Stand-in for the Apmetrix analytics plug-in (ApmetrixStatic, Apmetrix, ApmetrixEventType, ApmetrixInterface,
// ApmetrixTaskMaster). Calls are recorded (ApmetrixStatic.Calls) and nothing is sent anywhere. Each logging call answers
// a new event id, as the game's ApmetrixCustom expects; a one-time event already logged answers 0.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class ApmetrixStatic
{
	public enum RETURN_STATUS
	{
		APMETRIX_SUCCESS = 0,
		APMETRIX_WARNING_IGNORED_SESSION_ALREADY_OPEN = 1,
		APMETRIX_ERROR_INVALID_ARGUMENTS = -1,
		APMETRIX_ERROR_EVENT_DROPPED = -2,
	}

	/// <summary>Offer actions, as ApmetrixCustom.offer documents them (1 viewed, 4 success, 5 skip).</summary>
	public const int PRESENTED = 1;
	public const int ACCEPTED = 4;
	public const int DECLINED = 5;

	/// <summary>Every call made, in order, as "name(arguments)".</summary>
	public static readonly List<string> Calls = new List<string>();

	static bool sessionOpen;
	static int lastEventId;
	static readonly HashSet<string> oneTimeTags = new HashSet<string>();
	static readonly Dictionary<string, DateTime> timers = new Dictionary<string, DateTime>();

	static int Record(string name, params object[] args)
	{
		lock (Calls)
		{
			Calls.Add(name + "(" + string.Join(", ", args.Select(a => a is string[] s ? "[" + string.Join(", ", s) + "]" : a is int[] n ? "[" + string.Join(", ", n) + "]" : a)) + ")");
			return ++lastEventId;
		}
	}

	public static int init(int mode, string version, string key)
	{
		if (string.IsNullOrEmpty(version) || string.IsNullOrEmpty(key)) return (int)RETURN_STATUS.APMETRIX_ERROR_INVALID_ARGUMENTS;
		Record("init", mode, version, key);
		if (sessionOpen) return (int)RETURN_STATUS.APMETRIX_WARNING_IGNORED_SESSION_ALREADY_OPEN;
		sessionOpen = true;
		return (int)RETURN_STATUS.APMETRIX_SUCCESS;
	}

	public static int setCustomerID(string customerID) { return Record("setCustomerID", customerID); }

	public static int logEvent(int table, string[] dimensions) { return Record("logEvent", table, dimensions); }

	public static int logOneTimeEvent(int table, string oneTimeTag, string[] dimensions)
	{
		lock (Calls) if (!oneTimeTags.Add(oneTimeTag)) return 0;
		return Record("logOneTimeEvent", table, oneTimeTag, dimensions);
	}

	public static int ApTrak(string evt, string location, string[] coordinates) { return Record("ApTrak", evt, location, coordinates); }

	public static int monetize(string transaction, int qty, string type, string location, float localCost, string localCurrency, string convertedCurrency)
	{
		return Record("monetize", transaction, qty, type, location, localCost, localCurrency, convertedCurrency);
	}

	public static int inApPurchase(int qty, string item, string location, float itemCost, string localCurrency, string convertedCurrency)
	{
		return Record("inApPurchase", qty, item, location, itemCost, localCurrency, convertedCurrency);
	}

	public static int virtualItem(string transaction, int qty, string itemType, string location, int[] currencies)
	{
		return Record("virtualItem", transaction, qty, itemType, location, currencies);
	}

	public static int offer(int action, string offerType, string location) { return Record("offer", action, offerType, location); }

	public static int startTimer(string timerName)
	{
		lock (Calls) timers[timerName] = DateTime.UtcNow;
		return Record("startTimer", timerName);
	}

	/// <summary>Logs the seconds since startTimer (none if it was never started) and forgets the timer.</summary>
	public static int stopTimer(string timerName)
	{
		DateTime started;
		lock (Calls)
		{
			if (!timers.TryGetValue(timerName, out started)) return -1;
			timers.Remove(timerName);
		}
		return Record("stopTimer", timerName, (DateTime.UtcNow - started).TotalSeconds);
	}
}

/// <summary>The plug-in's scene object; its event tables are numbered.</summary>
public class Apmetrix : MonoBehaviour
{
	public static class Types
	{
		/// <summary>The table the game's button and action events go to (table 2, as its other action logs).</summary>
		public const int BUTTON_PRESSED = 2;
	}
}

/// <summary>Event tables by name.</summary>
public static class ApmetrixEventType
{
	/// <summary>The table "Trained" events go to (table 2, as the game's other "Trained" logs).</summary>
	public const int Trained = 2;
}

public class ApmetrixInterface : MonoBehaviour
{
}

public class ApmetrixTaskMaster : MonoBehaviour
{
}
