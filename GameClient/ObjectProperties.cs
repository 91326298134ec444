/*
 * Holds per-object ids, a data slot and keyed dictionaries, accessed through the
 * GameObjectExtensions getters and setters.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectProperties : MonoBehaviour {

	public int Id;
	public Guid Guid;
	public string Sid;
	public object Data;
	public Dictionary<string, float> CustomValues;
	public Dictionary<string, string> CustomStrings;
	public Dictionary<string, object> CustomData;

}
