// Stand-in for the NGUI plug-in (2.x API): the widgets (UIWidget, UILabel, UISprite, UISlicedSprite, UIFilledSprite,
// UITexture). Each is a Component that keeps what its callers set (text, colour, alpha, sprite name, fill, texture,
// pivot) and draws nothing.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	Transform mTrans;
	Color mColor = Color.white;

	public Pivot pivot = Pivot.Center;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	/// <summary>The widget's size before its transform's scale: one unit square unless the widget says otherwise.</summary>
	public virtual Vector2 relativeSize { get { return Vector2.one; } }

	/// <summary>Snaps the widget to whole pixels (its local position is rounded).</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = cachedTransform.localPosition;
		cachedTransform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	string mText = "";

	public bool multiLine = true;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	/// <summary>In units of the font's line height: about half a line per character across, one per line down.</summary>
	public override Vector2 relativeSize
	{
		get
		{
			string[] lines = mText.Split('\n');
			int longest = 0;
			foreach (string line in lines) if (line.Length > longest) longest = line.Length;
			return new Vector2(Mathf.Max(1, longest) * 0.5f, lines.Length);
		}
	}
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UISlicedSprite : UISprite
{
}

public class UIFilledSprite : UISprite
{
	float mFill = 1f;

	public float fillAmount { get { return mFill; } set { mFill = Mathf.Clamp01(value); } }
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}
