// Stand-in for the Fiksu attribution plug-in. Calls are recorded (Calls) and nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

public class Fiksu : MonoBehaviour
{
	public enum FiksuPurchaseEvent { EVENT1 }

	/// <summary>Every call made, in order, as "Name(arguments)".</summary>
	public static readonly List<string> Calls = new List<string>();

	static void Record(string call) { lock (Calls) Calls.Add(call); }

	public static void Initialize() { Record("Initialize()"); }

	public static void SetAppTrackingEnabled(bool enabled) { Record("SetAppTrackingEnabled(" + enabled + ")"); }

	public static void SetClientID(string clientID) { Record("SetClientID(" + clientID + ")"); }

	public static void UploadRegistrationEvent(string username) { Record("UploadRegistrationEvent(" + username + ")"); }

	public static void UploadPurchase(FiksuPurchaseEvent purchaseEvent, double price, string currency)
	{
		Record("UploadPurchase(" + purchaseEvent + ", " + price + ", " + currency + ")");
	}
}
