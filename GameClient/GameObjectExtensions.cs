/*
 * Stores per-object data on a GameObject through an ObjectProperties component that GetProperties
 * finds or adds on demand, so every getter and setter here attaches that component on first use.
 * Keyed getters fall back to 0f, string.Empty or null when the dictionary or key is missing. Keyed
 * setters create their dictionary on the first write, then add or overwrite. The child helpers
 * collect an object's direct children and destroy them, optionally sparing listed objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Schema;
using System.Xml.Serialization;

public static class GameObjectExtensions {

	/// <summary>
	/// Because a missing component is added, even read calls such as GetId or GetValueByKey leave
	/// an ObjectProperties on an object that had none.
	/// </summary>
	public static ObjectProperties GetProperties(this GameObject obj) {
		ObjectProperties properties = obj.GetComponent<ObjectProperties>();
		
		if(properties == null) {
			properties = obj.AddComponent<ObjectProperties>();
		}

		return properties;
	}

	public static int GetId(this GameObject obj) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return 0;
		return properties.Id;
	}

	public static void SetId(this GameObject obj, int value) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return;
		properties.Id = value;
	}
	
	public static Guid GetGuid(this GameObject obj) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return Guid.Empty;
		return properties.Guid;
	}

	public static void SetGuid(this GameObject obj, Guid value) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return;
		properties.Guid = value;
	}
	
	public static string GetSid(this GameObject obj) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return string.Empty;
		return properties.Sid;
	}

	public static void SetSid(this GameObject obj, string value) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return;
		properties.Sid = value;
	}
	
	public static object GetData(this GameObject obj) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return null;
		return properties.Data;
	}

	public static void SetData(this GameObject obj, object value) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return;
		properties.Data = value;
	}
	
	/// <summary>
	/// A missing dictionary and a missing key both yield 0f, so this call alone cannot tell a
	/// stored 0f from an absent entry.
	/// </summary>
	public static float GetValueByKey(this GameObject obj, string key) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null || properties.CustomValues == null || properties.CustomValues.ContainsKey(key) == false) return 0f;
		return properties.CustomValues[key];
	}

	/// <summary>
	/// The dictionary is created only on the first write. The ContainsKey branch adds new keys and
	/// overwrites existing ones, so setting a key twice keeps one entry holding the later value.
	/// </summary>
	public static void SetValueByKey(this GameObject obj, string key, float value) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return;
		
		if(properties.CustomValues == null) {
			properties.CustomValues = new Dictionary<string, float>();
		}
		
		if(properties.CustomValues.ContainsKey(key) == false) {
			properties.CustomValues.Add(key, value);
		}
		else {
			properties.CustomValues[key] = value;
		}
	}
	
	public static string GetStringByKey(this GameObject obj, string key) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null || properties.CustomStrings == null || properties.CustomStrings.ContainsKey(key) == false) return string.Empty;
		return properties.CustomStrings[key];
	}

	public static void SetStringByKey(this GameObject obj, string key, string value) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return;
		
		if(properties.CustomStrings == null) {
			properties.CustomStrings = new Dictionary<string, string>();
		}
		
		if(properties.CustomStrings.ContainsKey(key) == false) {
			properties.CustomStrings.Add(key, value);
		}
		else {
			properties.CustomStrings[key] = value;
		}
	}
	
	public static object GetDataByKey(this GameObject obj, string key) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null || properties.CustomData == null || properties.CustomData.ContainsKey(key) == false) return null;
		return properties.CustomData[key];
	}

	public static void SetDataByKey(this GameObject obj, string key, object value) {
		ObjectProperties properties = obj.GetProperties();
		if(properties == null) return;
		
		if(properties.CustomData == null) {
			properties.CustomData = new Dictionary<string, object>();
		}
		
		if(properties.CustomData.ContainsKey(key) == false) {
			properties.CustomData.Add(key, value);
		}
		else {
			properties.CustomData[key] = value;
		}
	}

	/// <summary>
	/// GetComponentsInChildren returns this object's own Transform plus every descendant, or only
	/// the active ones unless includeInactive is set. Keeping those whose parent is this transform
	/// leaves the direct children. For A with child B and grandchild C, the result is [B].
	/// </summary>
	public static List<Transform> GetImmediateChildren(this GameObject obj, bool includeInactive = false) {
		List<Transform> children = new List<Transform>();
		
		Transform thisTransform = obj.transform;
		
		Transform[] transforms = obj.GetComponentsInChildren<Transform>(includeInactive);
		foreach(Transform transform in transforms) {
			if(transform.parent == thisTransform) {
				children.Add(transform);
			}
		}
		
		return children;
	}

	/// <summary>
	/// Object.Destroy takes effect after the current frame's update, so the destroyed children
	/// still appear in the hierarchy until then.
	/// </summary>
	public static void DestroyImmediateChildren(this GameObject obj, bool includeInactive = false) {
		foreach(var child in obj.GetImmediateChildren(includeInactive)) {
			GameObject.Destroy(child.gameObject);
		}
	}

	public static void DestroyImmediateChildren(this GameObject obj, List<GameObject> ignoreList, bool includeInactive = false) {
		foreach(var child in obj.GetImmediateChildren(includeInactive)) {
			// A null ignoreList destroys every direct child, as the overload above does. Entries
			// are matched against each child's GameObject with Unity's == operator.
			if(ignoreList != null) {
				bool shouldIgnore = false;
				foreach(var ignore in ignoreList) {
					if(ignore == child.gameObject) {
						shouldIgnore = true;
						break;
					}
				}
				
				if(shouldIgnore == true) continue;
			}
			
			GameObject.Destroy(child.gameObject);
		}
	}
	
}
