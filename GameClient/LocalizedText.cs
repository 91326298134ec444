/*
 * Two components that keep a Text in step with the current language. LocalizedFont only swaps the
 * font and size, and reruns on each Localization.OnLanguageChanged. LocalizedText also fills the
 * text from a localization key or a given string, applies casing, turns literal \n sequences into
 * newlines and colors known symbol characters. Both remember the Text's font and size on the first
 * access of their text property. They always ask LocalizationSetter for a replacement of that
 * original, so repeated language changes never chain replacements.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedFont : MonoBehaviour
{
	public LocalizedText.FontSizeOverride[] sizeOverrrides;

	private Text _cachedTextRef;

	private Font originalFont;

	private int originalSize;

	private Text text
	{
		get
		{
			if (_cachedTextRef == null)
			{
				_cachedTextRef = GetComponent<Text>();
				if (_cachedTextRef != null)
				{
					originalFont = _cachedTextRef.font;
					originalSize = _cachedTextRef.fontSize;
				}
			}
			return _cachedTextRef;
		}
	}

	private void Awake()
	{
		// OnEnable doubles as the language-change handler. OnDestroy removes it so the event keeps
		// no reference to a destroyed component.
		Localization.OnLanguageChanged += OnEnable;
	}

	private void OnDestroy()
	{
		Localization.OnLanguageChanged -= OnEnable;
	}

	private void OnEnable()
	{
		if (text == null)
		{
			return;
		}
		text.font = LocalizationSetter.GetReplacementFont(originalFont, Localization.CurrentLanguage);
		// The first override for the current language wins. With none, the size captured from the
		// Text is restored, undoing an earlier override.
		foreach (LocalizedText.FontSizeOverride sizeOverride in sizeOverrrides)
		{
			if (sizeOverride.language == Localization.CurrentLanguage)
			{
				text.fontSize = sizeOverride.size;
				return;
			}
		}
		text.fontSize = originalSize;
	}
}
[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
	[Serializable]
	public struct FontSizeOverride
	{
		public int language;

		public int size;
	}

	public enum TextOperation
	{
		None,
		ToUpper,
		ToLower
	}

	/// <summary>
	/// Each pair is a symbol string and the color applied to every occurrence of that symbol in the
	/// displayed text.
	/// </summary>
	private static readonly string[][] symbolColors = new string[][]
	{
		new string[] { LogCharacters.Gem, "#00ff33ff" },
		new string[] { LogCharacters.Gold, "#ffcc00ff" },
		new string[] { LogCharacters.Orb, "#66ffffff" },
		new string[] { LogCharacters.Dust, "#ffffffff" },
		new string[] { LogCharacters.Token, "#0099ccff" },
		new string[] { LogCharacters.Credit, "#ff3333ff" },
		new string[] { LogCharacters.AllianceGold, "#ffcc00ff" },
		new string[] { LogCharacters.AllianceGem, "#00ff33ff" },
		new string[] { LogCharacters.Health, "#ff0000ff" },
		new string[] { LogCharacters.Attack, "#ffffccff" },
		new string[] { LogCharacters.Quality1, "#999999ff" },
		new string[] { LogCharacters.Quality2, "#00cc33ff" },
		new string[] { LogCharacters.Quality3, "#0099ccff" },
		new string[] { LogCharacters.Quality4, "#9900ffff" },
		new string[] { LogCharacters.Quality5, "#ff9900ff" },
		new string[] { LogCharacters.Quality6, "#ff0000ff" },
		new string[] { LogCharacters.Role_Fighter, "#ffffffff" },
		new string[] { LogCharacters.Role_Tank, "#ffffffff" },
		new string[] { LogCharacters.Role_Healer, "#ffffffff" },
		new string[] { LogCharacters.NormalCrate, "#996633ff" },
		new string[] { LogCharacters.PremiumCrate, "#ffcc00ff" },
		new string[] { LogCharacters.Chest, "#cc9933ff" },
		new string[] { LogCharacters.StarFilled, "#99ffffff" },
		new string[] { LogCharacters.StarEmpty, "#bbbbbbff" },
		new string[] { LogCharacters.Context, "#ccccccff" },
		new string[] { LogCharacters.Trophy, "#ffcc33ff" },
		new string[] { LogCharacters.Race_Human, "#a36f43ff" },
		new string[] { LogCharacters.Race_Robot, "#d1e0ffff" },
		new string[] { LogCharacters.Race_Beast, "#7f5537ff" },
		new string[] { LogCharacters.Race_Orc, "#98a22cff" },
		new string[] { LogCharacters.Race_Dragon, "#a62a16ff" },
		new string[] { LogCharacters.Race_Magical, "#420b33ff" }
	};

	public int localizationKey;

	public TextOperation textOperation;

	public FontSizeOverride[] sizeOverrrides;

	public bool activateOnLoad = true;

	private Transform _cachedTransform;

	private Text _cachedTextRef;

	private Font originalFont;

	private int originalSize;

	private CanvasGroup _alphaGroup;

	public Transform cachedTransform
	{
		get
		{
			if (_cachedTransform == null)
			{
				_cachedTransform = base.transform;
			}
			return _cachedTransform;
		}
	}

	public Text text
	{
		get
		{
			// Unity's implicit bool check stops a destroyed component from calling GetComponent.
			if (_cachedTextRef == null && this)
			{
				_cachedTextRef = GetComponent<Text>();
				if (_cachedTextRef != null)
				{
					originalFont = _cachedTextRef.font;
					originalSize = _cachedTextRef.fontSize;
				}
			}
			return _cachedTextRef;
		}
	}

	public Color color
	{
		get
		{
			return text.color;
		}
		set
		{
			text.color = value;
		}
	}

	public float alpha
	{
		get
		{
			return alphaGroup.alpha;
		}
		set
		{
			alphaGroup.alpha = value;
		}
	}

	private CanvasGroup alphaGroup
	{
		get
		{
			if (_alphaGroup == null)
			{
				// The CanvasGroup is added only on first use of alpha and starts fully opaque at
				// 1.
				_alphaGroup = base.gameObject.AddComponent<CanvasGroup>();
				_alphaGroup.alpha = 1f;
			}
			return _alphaGroup;
		}
	}

	public void MakePixelPerfect()
	{
		text.SetNativeSize();
	}

	private void OnEnable()
	{
		// With activateOnLoad off, enabling leaves the text as it is until SetText is called.
		if (activateOnLoad)
		{
			SetText(localizationKey);
		}
	}

	public void SetText(int key, int languageOverride = 0, params object[] args)
	{
		DoSetText(string.Empty, key, languageOverride, args);
	}

	public void SetText(string val, int languageOverride = 0, params object[] args)
	{
		DoSetText(val, 0, languageOverride, args);
	}

	private void DoSetText(string val, int key, int languageOverride = 0, params object[] args)
	{
		// The work is built as a closure and given to Localization.SetAction with this component
		// rather than run here. val is captured, so the steps inside rewrite it.
		Action applyText = () =>
		{
			if (text == null)
			{
				return;
			}
			// A positive key replaces val with the localized string. The string overload passes
			// key 0 so its text is kept as given.
			if (key > 0)
			{
				val = Localization.GetString(key);
			}
			if (args != null && args.Length > 0)
			{
				val = string.Format(val, args);
			}
			// An empty result leaves the previous text, font and size untouched.
			if (string.IsNullOrEmpty(val))
			{
				return;
			}
			if (textOperation == TextOperation.ToLower)
			{
				val = val.ToLower();
			}
			else if (textOperation == TextOperation.ToUpper)
			{
				val = val.ToUpper();
			}
			// Turns the two-character backslash-n sequence into a real newline.
			val = val.Replace("\\n", Environment.NewLine);
			// Coloring runs after casing, so the added tags are not re-cased.
			foreach (string[] symbolColor in symbolColors)
			{
				val = val.Replace(symbolColor[0], "<color=" + symbolColor[1] + ">" + symbolColor[0] + "</color>");
			}
			text.text = val;
			// A languageOverride of 0 means the current language. The size loop below always uses
			// the current language.
			text.font = LocalizationSetter.GetReplacementFont(originalFont, (languageOverride == 0) ? Localization.CurrentLanguage : languageOverride);
			foreach (FontSizeOverride sizeOverride in sizeOverrrides)
			{
				if (sizeOverride.language == Localization.CurrentLanguage)
				{
					text.fontSize = sizeOverride.size;
					return;
				}
			}
			text.fontSize = originalSize;
		};
		Localization.SetAction(applyText, this, true);
	}
}
