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
		public bool raycastTarget = true;

		public RectTransform rectTransform
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				return rt != null ? rt : gameObject.AddComponent<RectTransform>();
			}
		}

		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

		/// <summary>The tint the canvas renderer applies on top of <see cref="color"/> (cross-fades change it).</summary>
		public Color crossFadeColor
		{
			get
			{
				float now = m_fadeUnscaled ? Time.unscaledTime : Time.time;
				float t = m_fadeDuration <= 0f ? 1f : (now - m_fadeStart) / m_fadeDuration;
				return Color.Lerp(m_fadeFrom, m_fadeTo, t);
			}
		}

		public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			Color from = crossFadeColor;
			Color to = new Color(targetColor.r, targetColor.g, targetColor.b, useAlpha ? targetColor.a : from.a);
			StartFade(from, to, duration, ignoreTimeScale);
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
			m_fadeStart = unscaled ? Time.unscaledTime : Time.time;
		}

		/// <summary>Sizes the rectangle to the graphic's own content.</summary>
		public virtual void SetNativeSize() { }

		public virtual void SetAllDirty() { }
		public virtual void SetVerticesDirty() { }
		public virtual void SetLayoutDirty() { }
	}

	public class MaskableGraphic : Graphic
	{
		public bool maskable = true;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }
		public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

		public Sprite sprite;
		public Sprite overrideSprite;
		public Type type = Type.Simple;
		public FillMethod fillMethod = FillMethod.Radial360;
		public int fillOrigin;
		public bool fillClockwise = true;
		public bool preserveAspect;

		float m_fillAmount = 1f;
		public float fillAmount { get { return m_fillAmount; } set { m_fillAmount = Mathf.Clamp01(value); } }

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

	public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
	public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

	public class Text : MaskableGraphic
	{
		public string text = "";
		public Font font;
		public int fontSize = 14;
		public TextAnchor alignment = TextAnchor.UpperLeft;
		public float lineSpacing = 1f;
		public bool supportRichText = true;
		public bool resizeTextForBestFit;
		public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
		public VerticalWrapMode verticalOverflow = VerticalWrapMode.Truncate;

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
		public virtual void Select() { }
	}

	public class Button : Selectable
	{
	}

	public class Slider : Selectable
	{
		float m_value;

		public float minValue;
		public float maxValue = 1f;
		public bool wholeNumbers;
		public RectTransform fillRect;
		public RectTransform handleRect;

		public float value
		{
			get { return wholeNumbers ? Mathf.Round(m_value) : m_value; }
			set
			{
				float v = Mathf.Clamp(value, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
				m_value = wholeNumbers ? Mathf.Round(v) : v;
			}
		}

		public float normalizedValue
		{
			get { return Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value); }
			set { this.value = Mathf.Lerp(minValue, maxValue, value); }
		}
	}

	public class InputField : Selectable
	{
		string m_text = "";

		public Text textComponent;
		public Graphic placeholder;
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
		public void DeactivateInputField() { isFocused = false; }
		public override void Select() { ActivateInputField(); }
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true;
		public bool vertical = true;
		public Vector2 normalizedPosition;

		public float horizontalNormalizedPosition { get { return normalizedPosition.x; } set { normalizedPosition = new Vector2(value, normalizedPosition.y); } }
		public float verticalNormalizedPosition { get { return normalizedPosition.y; } set { normalizedPosition = new Vector2(normalizedPosition.x, value); } }

		public void StopMovement() { }
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding = new RectOffset();
		public TextAnchor childAlignment = TextAnchor.UpperLeft;
	}
}
