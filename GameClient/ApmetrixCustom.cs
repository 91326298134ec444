using System;

using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Forwards each analytics call to ApmetrixStatic only while AnalyticsEnabled is true. Every method
/// returns -1 when tracking is off, so callers cannot tell a disabled call from an error by the
/// return value alone.
/// </summary>
public class ApmetrixCustom
{
	/// <summary>
	/// Sets whether or not analytics is enabled.
	/// If not enabled, analytics functions will return -1.
	/// </summary>
	public static bool AnalyticsEnabled = true;

	/// <summary>
	/// Analytics tables the screens name. Registration completions go to the corporate key-event
	/// table.
	/// </summary>
	public static class Corporate
	{
		public static class KeyEvent
		{
			public const int RegComplete = 1;
		}
	}

	public static class EventType
	{
		public const int TRAIN = ApmetrixEventType.Trained;
	}

	/// <summary>
	/// Initializes a new Apmetrix log event
	/// </summary>
	/// <param name="table">The table being logged</param>
	/// <param name="dimensions">Array of dimension values corresponding to db columns</param>
	/// <returns>The event ID. -1 on error.</returns>
	public static int logEvent(int table, params string[] dimensions)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.logEvent(table, dimensions);
		else
			return -1;
	}

	/// <summary>
	/// Initializes a new apmetrix log event that only occurs once across
	/// all user devices
	/// </summary>
	/// <param name="table">The table being logged</param>
	/// <param name="oneTimeTag">The globally unique event tag</param>
	/// <param name="dimensions">Array of dimension values corresponding to db columns</param>
	/// <returns>The event ID. -1 on error. 0 if the event has already been logged previously.</returns>
	public static int logOneTimeEvent(int table, string oneTimeTag, params string[] dimensions)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.logOneTimeEvent(table, oneTimeTag, dimensions);
		else
			return -1;
	}
	
	/// <summary>
	/// Logs a standard apmetrix event to the designated table
	/// </summary>
	/// <param name="evt">The event name to be logged</param>
	/// <param name="location">Describes where the event occurred</param>
	/// <param name="coordinates">Event coordinates. Typically chapter-level-position-realm</param>
	/// <returns>The managed event id. Returns -1 on error (disabled)</returns>
	public static int ApTrak(string evt, string location, params string[] coordinates)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.ApTrak(evt, location, coordinates);
		else
			return -1;
	}
	
	/// <summary>
	/// Logs a monetize event on the specified virtual currency.
	/// </summary>
	/// <param name="transaction">Possible values: [acquire, pay]</param>
	/// <param name="qty">The amount of the virtual currency associated with the event</param>
	/// <param name="location">The user's position in the game 'store', e.g. ApTrak coordinates</param>
	/// <param name="type">The virtual currency type as a string</param>
	/// <param name="localCost">The cost of the purchase in the local currency</param>
	/// <param name="localCurrency">The local currency used for the purchase, e.g. USD, EUR</param>
	/// <param name="convertedCurrency">The base currency used in the game. Necesssary to convert apples and apples</param>
	/// <returns>The managed event id. Returns -1 on error (disabled)</returns>
	private static int monetize(string transaction, int qty, string type, 
	                           string location, float localCost, string localCurrency, string convertedCurrency)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.monetize(transaction, qty, type, location, localCost, localCurrency, convertedCurrency);
		else
			return -1;
	}
	
	/// <summary>
	/// Logs an 'in app purchase' - a type of apmetrix monetization event
	/// </summary>
	/// <param name="qty">The number of items purchased</param>
	/// <param name="item">The name of the item being purchased</param>
	/// <param name="location">The location of the store relative to the player</param>
	/// <param name="itemCost">The cost per item</param>
	/// <param name="localCurrency">The currency of the purchase, e.g USD</param>
	/// <param name="convertedCurrency">The base currency of the virtual realm</param>
	/// <returns>The managed event id. Returns -1 on error (disabled)</returns>
	public static int inApPurchase(int qty, string item, string location, float itemCost,
	                           string localCurrency = "0", string convertedCurrency = "0")
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.inApPurchase(qty, item, location, itemCost, localCurrency, convertedCurrency);
		else
			return -1;
	}
	

	/// <summary>
	/// Logs a virtual item event - apmetrix specific event for tracking item economies
	/// </summary>
	/// <param name="transaction">Possible values: [acquire, spend]</param>
	/// <param name="qty">The amount of virtual currency in the transaction</param>
	/// <param name="itemType">The type of item</param>
	/// <param name="location">The player's position in the game store</param>
	/// <param name="prim">Virtual currency used in transaction</param>
	/// <param name="sec">Optional item type</param>
	/// <param name="third">Another optional item type</param>
	/// <returns>The managed event id. Returns -1 on error (disabled)</returns>
	public static int virtualItem(string transaction, int qty, string itemType, string location, int prim, int sec = 0, int third = 0)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.virtualItem(transaction, qty, itemType, location, new int[]{ prim, sec, third });
		else
			return -1;
	}

	/// <summary>
	/// Logs an offer event
	/// </summary>
	/// <param name="action">ID of the action being taken: 0: click, 1: viewed, 2: attempted, 3: fail, 4: success, 5: skip</param>
	/// <param name="offerType">The type of event this is related to</param>
	/// <param name="location">Where the offer is taking place</param>
	/// <returns>The managed event id. Returns -1 on error (disabled)</returns>
	public static int offer(int action, string offerType, string location)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.offer(action, offerType, location);
		else
			return -1;
	}

	/// <summary>
	/// Starts the timer for the given tag
	/// </summary>
	/// <param name="timerName">Tag denoting what the timer is measuring</param>
	/// <returns>Returns the managed event id, -1 on error</returns>
	public static int startTimer(string timerName)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.startTimer(timerName);
		else
			return -1;
	}

	/// <summary>
	/// Logs the timer, timetags it, and discards the tag
	/// </summary>
	/// <param name="timerName">Tag denoting what the timer is measuring</param>
	/// <returns>Returns the managed event id, -1 on error</returns>
	public static int stopTimer(string timerName)
	{
		if(AnalyticsEnabled)
			return ApmetrixStatic.stopTimer(timerName);
		else
			return -1;
	}
}
