// Stand-in for the Unity engine: the uGUI widgets of namespace UnityEngine.UI. They keep what callers set and read it
// back; nothing is drawn and no input reaches them.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : UIBehaviour
	{
		// Cross-fades run on the frame clock: from the value at the start to the target over the duration.
		[NonSerialized] Color m_fadeFrom = Color.white, m_fadeTo = Color.white;
		[NonSerialized] float m_fadeStart, m_fadeDuration;
		[NonSerialized] bool m_fadeUnscaled;

		public Color color = Color.white;
		public Material material;

		public RectTransform rectTransform
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				return rt != null ? rt : gameObject.AddComponent<RectTransform>();
			}
		}

		/// <summary>The tint the canvas renderer applies on top of <see cref="color"/> (cross-fades change it).</summary>
		internal Color crossFadeColor
		{
			get
			{
				float now = m_fadeUnscaled ? Time.realtimeSinceStartup : Time.time;
				float t = m_fadeDuration <= 0f ? 1f : (now - m_fadeStart) / m_fadeDuration;
				return Color.Lerp(m_fadeFrom, m_fadeTo, t);
			}
		}

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			Color from = crossFadeColor;
			StartFade(from, new Color(from.r, from.g, from.b, alpha), duration, ignoreTimeScale);
		}

		void StartFade(Color from, Color to, float duration, bool unscaled)
		{
			m_fadeFrom = from;
			m_fadeTo = to;
			m_fadeDuration = duration;
			m_fadeUnscaled = unscaled;
			m_fadeStart = unscaled ? Time.realtimeSinceStartup : Time.time;
		}

		/// <summary>Sizes the rectangle to the graphic's own content.</summary>
		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		public Sprite overrideSprite;

		public override void SetNativeSize()
		{
			Sprite s = overrideSprite != null ? overrideSprite : sprite;
			if (s != null) rectTransform.sizeDelta = new Vector2(s.rect.width, s.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0f, 0f, 1f, 1f);

		public override void SetNativeSize()
		{
			if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public float lineSpacing = 1f;

		// No font is loaded, so text is measured with a fixed advance of half the font size per character.
		const float AdvancePerEm = 0.5f;

		string[] Lines { get { return (text ?? "").Replace("\r\n", "\n").Split('\n'); } }

		/// <summary>The width the text needs on one line per line break.</summary>
		public float preferredWidth
		{
			get
			{
				int longest = 0;
				foreach (string line in Lines) longest = Math.Max(longest, line.Length);
				return longest * fontSize * AdvancePerEm;
			}
		}

		/// <summary>The height of its lines.</summary>
		public float preferredHeight { get { return string.IsNullOrEmpty(text) ? 0f : Lines.Length * fontSize * lineSpacing; } }
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;

		public bool IsInteractable() { return interactable && isActiveAndEnabled; }
	}

	public class Slider : Selectable
	{
		float m_value;

		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;

		public float value
		{
			get { return wholeNumbers ? Mathf.Round(m_value) : m_value; }
			set
			{
				float v = Mathf.Clamp(value, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
				m_value = wholeNumbers ? Mathf.Round(v) : v;
			}
		}
	}

	public class InputField : Selectable
	{
		string m_text = "";

		public Text textComponent;
		public int characterLimit;

		/// <summary>The text; a character limit above zero cuts it.</summary>
		public string text
		{
			get { return m_text; }
			set
			{
				string v = value ?? "";
				if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
				m_text = v;
				if (textComponent != null) textComponent.text = v;
			}
		}

		/// <summary>Focus for typing; it keeps the focus until deactivated.</summary>
		public bool isFocused { get; private set; }

		public void ActivateInputField() { if (IsInteractable()) isFocused = true; }
	}

	public class ScrollRect : UIBehaviour
	{
		public Vector2 normalizedPosition;

		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition = new Vector2(normalizedPosition.x, value); } }
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
	}
}
