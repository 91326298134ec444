// Stand-in for the Facebook SDK for Unity, both generations the game calls: the 6.x global FB/FBResult with
// Facebook.HttpMethod and Facebook.MiniJSON.Json, and the 7.x Facebook.Unity FB/IResult/AccessToken. There is no
// Facebook here: init completes, the user is never logged in, logins and Graph requests come back with an error, so
// there is no user, token or friend. As on a device, each answer comes on a later frame than its call.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

/// <summary>The answer to a 6.x login or Graph request.</summary>
public class FBResult
{
	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}

public static class FB
{
	internal const string NotLoggedIn = "Not logged in to Facebook";

	public static bool IsLoggedIn { get { return Facebook.Unity.FB.IsLoggedIn; } }
	public static string UserId { get { return IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.UserId : ""; } }
	public static string AccessToken { get { return IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.TokenString : ""; } }
	public static DateTime AccessTokenExpiresAt { get { return IsLoggedIn ? Facebook.Unity.AccessToken.CurrentAccessToken.ExpirationTime : DateTime.MinValue; } }

	public static void Init(InitDelegate onInitComplete)
	{
		Facebook.Unity.FB.Later(() =>
		{
			Facebook.Unity.FB.IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		});
	}

	/// <summary>Asks for the permissions in scope; no login is possible here.</summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		if (callback != null) Facebook.Unity.FB.Later(() => callback(new FBResult("", "Facebook login is not available")));
	}

	public static void LogInWithReadPermissions(IEnumerable<string> permissions, Facebook.Unity.FacebookDelegate<Facebook.Unity.ILoginResult> callback)
	{
		Facebook.Unity.FB.LogInWithReadPermissions(permissions, callback);
	}

	public static void Logout() { Facebook.Unity.FB.LogOut(); }

	/// <summary>A Graph API request; without a login every request is refused.</summary>
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
	{
		if (callback != null) Facebook.Unity.FB.Later(() => callback(new FBResult("", IsLoggedIn ? null : NotLoggedIn)));
	}
}

namespace Facebook
{
	public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
	/// <summary>JSON text as plain objects: Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool, null.</summary>
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json)) return ToObject(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) dict[p.Name] = ToObject(p.Value);
					return dict;
				case JsonValueKind.Array:
					var list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray()) list.Add(ToObject(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	class LoginResult : ILoginResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; }
		public AccessToken AccessToken { get { return null; } }
	}

	public class AccessToken
	{
		/// <summary>The token of the logged-in user; null, since no one logs in here.</summary>
		public static AccessToken CurrentAccessToken { get; private set; }

		public string UserId { get; private set; }
		public string TokenString { get; private set; }
		public DateTime ExpirationTime { get; private set; }
	}

	public static class FB
	{
		public static bool IsInitialized { get; internal set; }
		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			if (callback != null) Later(() => callback(new LoginResult { Error = "Facebook login is not available", RawResult = "" }));
		}

		public static void LogOut() { }

		/// <summary>Hands an answer to its caller on a later frame than this one, through the SDK's own object.</summary>
		internal static void Later(Action answer)
		{
			if (SDKObject.s_instance == null)
			{
				var go = new GameObject("UnityFacebookSDKPlugin");
				UnityEngine.Object.DontDestroyOnLoad(go);
				SDKObject.s_instance = go.AddComponent<SDKObject>();
			}
			SDKObject.s_instance.m_due.Add(new KeyValuePair<int, Action>(Time.frameCount, answer));
		}
	}

	/// <summary>The SDK's object in the scene (the real SDK makes one too): it answers, late in a frame after the call's.</summary>
	class SDKObject : MonoBehaviour
	{
		internal static SDKObject s_instance;
		internal readonly List<KeyValuePair<int, Action>> m_due = new List<KeyValuePair<int, Action>>();

		void LateUpdate()
		{
			foreach (KeyValuePair<int, Action> answer in m_due.FindAll(a => a.Key < Time.frameCount))
			{
				m_due.Remove(answer);
				answer.Value();
			}
		}
	}
}
