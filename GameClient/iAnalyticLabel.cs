using UnityEngine;

/// <summary>
/// Stat row whose background alternates between rows to stripe a list.
/// </summary>
public class iAnalyticLabel : MonoBehaviour {

	public UILabel Title;
	public UILabel Value;
	public UISprite Background;
	
	/// <summary>
	/// Static and shared by all instances, so striping follows the order of Set calls across every
	/// list and is never reset here.
	/// </summary>
	public static bool _bgTracker = false;
	
	/// <summary>
	/// Set the specified title, value and spriteTrue.
	/// </summary>
	/// <param name='title'> Title.  </param>
	/// <param name='value'> Value.  </param>
	public void Set(string title, string value) {
		Title.text = title;
		Value.text = value;
		Background.enabled = _bgTracker;
		_bgTracker = !_bgTracker;
	}
	
}
