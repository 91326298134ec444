using UnityEngine;

/// <summary>
/// Stat row showing "current / max" with a bar clamped to the range 0 to 1.
/// </summary>
public class iAnalyticBar : MonoBehaviour {
	
	public UILabel Title;
	public UILabel Value;
	public UISlider ProgressBar;
	
	/// <summary>
	/// Set the specified title, current and max.
	/// </summary>
	/// <param name='title'> Title.  </param>
	/// <param name='current'> Current.  </param>
	/// <param name='max'> Max.  </param>
	public void Set(string title, float current, float max) {
		Title.text = title;
		Value.text = current.ToString() + " / " + max.ToString();
		// Clamped, e.g. 150 of 100 fills the bar, and a negative value shows empty.
		ProgressBar.sliderValue = Mathf.Max(0f, Mathf.Min(1f, current / max));
	}

	/// <summary>
	/// Set the specified title, current and max.
	/// </summary>
	/// <param name='title'> Title.  </param>
	/// <param name='current'> Current.  </param>
	/// <param name='max'> Max.  </param>
	public void Set(string title, int current, int max) {
		Title.text = title;
		Value.text = current.ToString() + " / " + max.ToString();
		// The casts avoid integer division, where 3/4 would give 0 instead of 0.75.
		ProgressBar.sliderValue = Mathf.Max(0f, Mathf.Min(1f, (float)current / (float)max));
	}
}
