/*
 * Shows a labelled stat as "current / max" text and a slider whose fill is clamped to 0..1.
 */
using UnityEngine;

public class ModalCastleInfo_AnalyticBar : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Title;
	public LocalizedText Value;
	public UnityEngine.UI.Slider ProgressBar;
	#endregion

	public void Set(string title, float current, float max)
	{
		Title.SetText(title);
		Value.SetText(current + " / " + max);
		// Out-of-range ratios are clamped: 150 of 100 fills 1, and a negative value fills 0.
		ProgressBar.value = Mathf.Max(0, Mathf.Min(1, current / max));
	}

	public void Set(string title, int current, int max)
	{
		Title.SetText(title);
		Value.SetText(current + " / " + max);
		// The casts avoid integer division: 3 of 4 gives 0.75, not 0.
		ProgressBar.value = Mathf.Max(0, Mathf.Min(1, (float)current / (float)max));
	}
}
