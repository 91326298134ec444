// Stand-in for the engine's player: the typed commands that take the place of touch, keys and a screen. Each runs on
// the frame thread between two frames and does what the screen's own widgets would: an NGUI iButton's press reaches
// its owner's ButtonPressed, a touch on a shown object reaches it as NGUI, the engine's mouse messages, uGUI's event
// system and a FingerGestures tap deliver one, a uGUI prefab's button calls the screen's public On...Tapped method, a
// typed field sets the input's text, a key is held down for the next frame, and a console line is submitted as the
// in-game console submits it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

class Commands
{
	const string Help =
		"screens                          the open screens, top first, with the text of their labels and inputs\n" +
		"press [<screen>] <type> [<id>]   press the iButton of that _TYPE (and _ID) on the top NGUI screen (or the one named)\n" +
		"touch [<screen>] <object> [<n>]  touch a shown object of that name (the n-th, from 0), on the screen named or anywhere\n" +
		"tap <screen> <OnXTapped> [<arg>] call a uGUI screen's button method; a GameObject argument names a child object (or its sid)\n" +
		"type <screen> <input> <text>     type text into an input field, named or numbered as 'screens' shows, and submit it\n" +
		"key <KeyCode>                    hold a key down for one frame (Input.GetKeyDown), e.g. key F1\n" +
		"console <command line>           submit an in-game console command\n" +
		"wait <seconds> | wait <screen> [<seconds>]   hold the next commands back a while, or until the screen is open (at most 30 s)\n" +
		"quit                             Application.Quit";

	float waitUntil = -1f;
	string waitScreen;
	readonly List<KeyCode> keys = new List<KeyCode>();

	/// <summary>The keys typed since the last frame, to be held down for the next one; the list is emptied.</summary>
	public KeyCode[] TakeKeys()
	{
		KeyCode[] down = keys.ToArray();
		keys.Clear();
		return down;
	}

	static void Say(string text) { System.Console.Out.WriteLine(text); }

	/// <summary>False while a wait command holds the next commands back.</summary>
	public bool Ready
	{
		get
		{
			if (Time.realtimeSinceStartup < waitUntil && (waitScreen == null || Screen(waitScreen) == null)) return false;
			if (waitScreen != null) Say(Screen(waitScreen) != null ? waitScreen + " is open." : waitScreen + " did not open.");
			waitScreen = null;
			waitUntil = -1f;
			return true;
		}
	}

	/// <summary>Runs one typed line; true when it held a command.</summary>
	public bool Run(string line)
	{
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return false;
		try
		{
			switch (w[0].ToLowerInvariant())
			{
				case "screens": Screens(); break;
				case "press": Press(w); break;
				case "touch": Touch(w); break;
				case "key": Key(w); break;
				case "tap": Tap(w, Rest(line, w, 3)); break;
				case "type": TypeInto(w, Rest(line, w, 3)); break;
				case "console": Submit(Rest(line, w, 1)); break;
				case "wait": Wait(w); break;
				case "quit": Application.Quit(); break;
				default: Say(Help); break;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
		}
		return true;
	}

	/// <summary>The line after its first <paramref name="count"/> words, spaces kept; null when there is nothing more.</summary>
	static string Rest(string line, string[] words, int count)
	{
		if (words.Length <= count) return null;
		return line.Substring(Regex.Match(line, @"^\s*(\S+\s+){" + count + "}").Length);
	}

	#region Screens

	/// <summary>The open NGUI screens, top first: nearest the camera (most negative z), then newest.</summary>
	static List<iManager> NguiScreens()
	{
		return iManager.ActiveUIs.Values.Where(s => s != null).OrderBy(s => s.transform.localPosition.z).ThenByDescending(s => s._mID).ToList();
	}

	/// <summary>The open uGUI screens, top first (highest canvas sorting order).</summary>
	static List<UI_Menu> Menus()
	{
		return UnityEngine.Object.FindObjectsOfType<UI_Menu>().OrderByDescending(m => m.GetComponent<Canvas>() != null ? m.GetComponent<Canvas>().sortingOrder : 0).ToList();
	}

	static bool Named(Component screen, string name)
	{
		return string.Equals(screen.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(screen.GetType().Name, name, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>An open screen of that object or class name, NGUI first.</summary>
	static Component Screen(string name)
	{
		return (Component)NguiScreens().FirstOrDefault(s => Named(s, name)) ?? Menus().FirstOrDefault(m => Named(m, name));
	}

	/// <summary>The input fields of a screen, in the order 'screens' numbers them.</summary>
	static List<Component> Inputs(Component screen)
	{
		return screen.GetComponentsInChildren<UIInput>().Cast<Component>().Concat(screen.GetComponentsInChildren<InputField>()).ToList();
	}

	static void Screens()
	{
		var screens = NguiScreens().Select(s => ("NGUI #" + s._mID + " " + s.name, (Component)s))
			.Concat(Menus().Select(m => ("uGUI " + m.GetType().Name, (Component)m))).ToList();
		if (screens.Count == 0) Say("No screen is open.");
		foreach ((string title, Component screen) in screens)
		{
			Say(title);
			foreach (UILabel label in screen.GetComponentsInChildren<UILabel>())
				if (label.text.Length > 0) Say("  label " + label.name + ": \"" + label.text + "\"");
			foreach (Text text in screen.GetComponentsInChildren<Text>())
				if (text.text.Length > 0) Say("  text " + text.name + ": \"" + text.text + "\"");
			List<Component> inputs = Inputs(screen);
			for (int i = 0; i < inputs.Count; i++)
				Say("  input " + i + " " + inputs[i].name + ": \"" + (inputs[i] is UIInput u ? u.text : ((InputField)inputs[i]).text) + "\"");
		}
	}

	#endregion

	#region Input

	/// <summary>press [screen] type [id]: the owner's ButtonPressed, as iButton.OnPress calls it on a tap.</summary>
	static void Press(string[] w)
	{
		List<iManager> open = NguiScreens();
		iManager screen = w.Length > 2 ? open.FirstOrDefault(s => Named(s, w[1])) : null;
		int at = screen != null ? 2 : 1;
		screen = screen ?? open.FirstOrDefault();
		if (w.Length <= at) { Say(Help); return; }
		if (screen == null) { Say("No NGUI screen is open."); return; }
		string type = w[at];
		int parsed = 0;
		if (w.Length > at + 1 && !int.TryParse(w[at + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out parsed)) { Say(w[at + 1] + " is no button id" + (at == 1 ? "; no screen " + w[1] + " is open." : ".")); return; }
		int? id = w.Length > at + 1 ? parsed : (int?)null;

		iButton button = screen.GetComponentsInChildren<iButton>().FirstOrDefault(b => b._TYPE == type && (id == null || b._ID == id));
		if (button == null)
		{
			// The screen's prefab would hold this fixed button; a blank stand-in prefab does not, so a plain iButton is
			// placed on the screen, ready at once (its Start has set _CLASS). A row or node the screen builds is touched.
			var go = new GameObject(type);
			go.transform.SetParent(screen.transform, false);
			button = go.AddComponent<iButton>();
			button.OnStart();
			button._TYPE = type;
			button._ID = id ?? 0;
		}
		if (button.clicksDisabled || button._Owner == null) { Say(type + " cannot be pressed."); return; }
		Say(button._Owner.name + ": pressed " + type + (id != null ? " " + id : ""));
		button._Owner.ButtonPressed(button);
	}

	/// <summary>touch [screen] object [n]: a touch on a shown object (the n-th of that name), on the screen named or anywhere.</summary>
	static void Touch(string[] w)
	{
		Component screen = w.Length > 2 ? Screen(w[1]) : null;
		int at = screen != null ? 2 : 1, n = 0;
		if (w.Length <= at) { Say(Help); return; }
		if (w.Length > at + 1 && !int.TryParse(w[at + 1], NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) { Say(w[at + 1] + " is no number" + (at == 1 ? "; no screen " + w[1] + " is open." : ".")); return; }
		IEnumerable<Transform> shown = screen != null ? screen.GetComponentsInChildren<Transform>() : UnityEngine.Object.FindObjectsOfType<Transform>();
		List<GameObject> named = shown.Where(t => t.name == w[at]).Select(t => t.gameObject).ToList();
		if (named.Count <= n)
		{
			// What the screen shows that a touch reaches: objects whose scripts take a press, click, mouse, pointer or tap.
			string[] messages = { "OnPress", "OnClick", "OnMouseDown", "OnMouseUpAsButton", "OnTap", "OnPointerClick", "OnPointerDown" };
			IEnumerable<string> touchable = shown.Where(t => t.GetComponents<MonoBehaviour>().Any(mb => messages.Any(m => mb.GetType().GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)))
				.Select(t => t.name).Distinct();
			Say("No shown object " + w[at] + (n > 0 ? " #" + n : "") + (screen != null ? " on " + screen.name : "") + ". Touchable: " + string.Join(", ", touchable));
			return;
		}
		GameObject target = named[n];
		Say("touched " + w[at] + (named.Count > 1 ? " #" + n + " of " + named.Count : "") + (screen != null ? " on " + screen.name : ""));

		// The finger is where the main camera shows the object (the screen's middle when it shows it nowhere).
		Vector3 at3 = Camera.main != null ? Camera.main.WorldToScreenPoint(target.transform.position) : new Vector3(-1f, -1f, -1f);
		bool onScreen = at3.z > 0 && at3.x >= 0 && at3.x <= UnityEngine.Screen.width && at3.y >= 0 && at3.y <= UnityEngine.Screen.height;
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, tapCount = 1, position = onScreen ? new Vector2(at3.x, at3.y) : new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f) });
		// NGUI (UICamera): the touched object is pressed, released and clicked.
		target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		// The engine: the mouse messages of the touched collider's object.
		target.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
		target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		// uGUI (EventSystem): pointer down, up and click, each to the nearest object up the hierarchy that handles it.
		var pointer = new PointerEventData();
		ToHandlers<IPointerDownHandler>(target, h => h.OnPointerDown(pointer));
		ToHandlers<IPointerUpHandler>(target, h => h.OnPointerUp(pointer));
		ToHandlers<IPointerClickHandler>(target, h => h.OnPointerClick(pointer));
		// FingerGestures: a tap that selects the object, as a tap recognizer on it or on a parent reports it there.
		var tap = new TapGesture { Selection = target, State = GestureRecognitionState.Ended };
		for (Transform t = target.transform; t != null; t = t.parent)
			t.gameObject.SendMessage("OnTap", tap, SendMessageOptions.DontRequireReceiver);
		Input.SetTouches();
	}

	/// <summary>Calls the handlers of the nearest object from <paramref name="target"/> up that has any, as ExecuteEvents.ExecuteHierarchy does.</summary>
	static void ToHandlers<T>(GameObject target, Action<T> call)
	{
		for (Transform t = target.transform; t != null; t = t.parent)
		{
			T[] handlers = t.GetComponents<T>();
			if (handlers.Length == 0) continue;
			foreach (T h in handlers) call(h);
			return;
		}
	}

	/// <summary>key KeyCode: held down for the next frame, as Input.GetKeyDown reports a pressed key.</summary>
	void Key(string[] w)
	{
		if (w.Length < 2 || !Enum.TryParse(w[1], true, out KeyCode key) || !Enum.IsDefined(key)) { Say(Help + "\nKeys: " + string.Join(" ", Enum.GetNames<KeyCode>())); return; }
		keys.Add(key);
		Say("key " + key);
	}

	/// <summary>tap screen method [arg]: what the uGUI prefab's button does.</summary>
	static void Tap(string[] w, string arg)
	{
		if (w.Length < 3) { Say(Help); return; }
		UI_Menu menu = Menus().FirstOrDefault(m => Named(m, w[1]));
		if (menu == null) { Say("No uGUI screen " + w[1] + " is open."); return; }
		MethodInfo method = menu.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.FirstOrDefault(m => m.Name == w[2] && m.GetParameters().Length == (arg == null ? 0 : 1));
		if (method == null) { Say(menu.GetType().Name + " has no public " + w[2] + (arg == null ? "()" : "(argument)") + "."); return; }
		object[] args = null;
		if (arg != null)
		{
			Type pt = method.GetParameters()[0].ParameterType;
			if (pt == typeof(GameObject))
			{
				// A button the screen made is known to it by its sid (a context menu's entries by their title).
				Transform child = menu.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == arg)
					?? menu.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.GetComponents<ObjectProperties>().Any(p => p.Sid == arg));
				if (child == null) { Say(menu.GetType().Name + " has no child object " + arg + "."); return; }
				args = new object[] { child.gameObject };
			}
			else args = new[] { pt.IsEnum ? Enum.Parse(pt, arg, true) : Convert.ChangeType(arg, pt, CultureInfo.InvariantCulture) };
		}
		Say(menu.GetType().Name + ": " + w[2] + (arg != null ? "(" + arg + ")" : "()"));
		method.Invoke(menu, args);
	}

	/// <summary>type screen input text: the input field's text, as typing sets it; an NGUI input is then submitted, as the Return key does.</summary>
	static void TypeInto(string[] w, string text)
	{
		if (w.Length < 3) { Say(Help); return; }
		Component screen = Screen(w[1]);
		if (screen == null) { Say("No screen " + w[1] + " is open."); return; }
		List<Component> inputs = Inputs(screen);
		Component input = inputs.FirstOrDefault(c => string.Equals(c.name, w[2], StringComparison.OrdinalIgnoreCase))
			?? (int.TryParse(w[2], out int i) && i >= 0 && i < inputs.Count ? inputs[i] : null);
		if (input == null) { Say(screen.name + " has no input " + w[2] + "."); return; }
		if (input is UIInput u) { u.text = text ?? ""; u.Submit(); } else ((InputField)input).text = text ?? "";
		Say(screen.name + ": " + input.name + " = \"" + (text ?? "") + "\"");
	}

	/// <summary>console line: submitted as the in-game console submits a typed line.</summary>
	static void Submit(string line)
	{
		if (line == null) { Say(Help); return; }
		if (iConsole.ActiveInstance != null) iConsole.ActiveInstance.OnSubmit(line);
		else global::Console.SubmitCommand(line);
	}

	void Wait(string[] w)
	{
		if (w.Length < 2) { Say(Help); return; }
		if (float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
		{
			waitUntil = Time.realtimeSinceStartup + seconds;
			return;
		}
		waitScreen = w[1];
		waitUntil = Time.realtimeSinceStartup + (w.Length > 2 ? float.Parse(w[2], CultureInfo.InvariantCulture) : 30f);
	}

	#endregion
}
