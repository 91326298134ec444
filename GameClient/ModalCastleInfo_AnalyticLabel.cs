/*
 * Shows a title and value pair, turning the background on or off for successive rows through a
 * static flag.
 */
using UnityEngine;

public class ModalCastleInfo_AnalyticLabel : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Title;
	public LocalizedText Value;
	public UnityEngine.UI.Image Background;
	#endregion

	/// <summary>
	/// The flag is static and shared by all instances, so stripes alternate in call order across
	/// every label.
	/// </summary>
	public static bool _bgTracker = false;

	public void Set(string title, string value)
	{
		Title.SetText(title);
		Value.SetText(value);
        Background.enabled = _bgTracker;

        _bgTracker = !_bgTracker;
	}
}
