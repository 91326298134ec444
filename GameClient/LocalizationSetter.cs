/*
 * Swaps a UI font for a per-language replacement listed in the inspector. The replacement is
 * loaded from Resources the first time it is asked for and then kept on its entry. Awake publishes
 * the component as a static instance, so lookups made before any LocalizationSetter has awakened
 * return the original font unchanged and log nothing.
 */
using System;
using UnityEngine;

public class LocalizationSetter : MonoBehaviour
{
	[Serializable]
	public class FontReplacement
	{
		public int language;

		public string header;

		public string copy;

		public string decal;

		[HideInInspector]
		public Font headerData;

		[HideInInspector]
		public Font copyData;

		[HideInInspector]
		public Font decalData;
	}

	private static LocalizationSetter instance;

	public FontReplacement[] fontReplacements;

	private void Awake()
	{
		instance = this;
	}

	public static Font GetReplacementFont(Font originalFont, int languageId, int loop = 0)
	{
		if (instance != null)
		{
			FontReplacement fontReplacement = null;
			foreach (FontReplacement candidate in instance.fontReplacements)
			{
				if (candidate.language != languageId)
				{
					continue;
				}
				// A font's role comes only from its name containing Header, Copy or Decal, checked
				// in that order. A name with none of them matches no entry and ends in the error
				// log.
				if (originalFont.name.Contains("Header"))
				{
					if (candidate.headerData != null)
					{
						return candidate.headerData;
					}
					fontReplacement = candidate;
					break;
				}
				if (originalFont.name.Contains("Copy"))
				{
					if (candidate.copyData != null)
					{
						return candidate.copyData;
					}
					fontReplacement = candidate;
					break;
				}
				if (originalFont.name.Contains("Decal"))
				{
					if (candidate.decalData != null)
					{
						return candidate.decalData;
					}
					fontReplacement = candidate;
					break;
				}
			}
			// A matching entry with no cached font is loaded and the lookup repeats. loop bounds
			// this: if the load yields null at loop 0 and again at loop 1, the call at loop 2 logs
			// the error and returns originalFont.
			if (fontReplacement != null && loop < 2)
			{
				if (originalFont.name.Contains("Header"))
				{
					if (fontReplacement.headerData == null)
					{
						fontReplacement.headerData = Resources.Load(string.Format("Fonts/{0}", fontReplacement.header), typeof(Font)) as Font;
					}
				}
				else if (originalFont.name.Contains("Copy"))
				{
					if (fontReplacement.copyData == null)
					{
						fontReplacement.copyData = Resources.Load(string.Format("Fonts/{0}", fontReplacement.copy), typeof(Font)) as Font;
					}
				}
				else if (originalFont.name.Contains("Decal") && fontReplacement.decalData == null)
				{
					fontReplacement.decalData = Resources.Load(string.Format("Fonts/{0}", fontReplacement.decal), typeof(Font)) as Font;
				}
				return GetReplacementFont(originalFont, languageId, loop + 1);
			}
			Debug.LogErrorFormat("GetReplacementFont failed for language [{0}]", languageId);
		}
		return originalFont;
	}
}
