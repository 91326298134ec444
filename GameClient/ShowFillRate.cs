/*
 * Writes the graphics device's reported pixel fill rate into the attached label once, at start.
 */
using UnityEngine;

public class ShowFillRate : MonoBehaviour
{
	private UILabel _infoLabel;
	public UILabel InfoLabel
	{
		get
		{
			if( _infoLabel == null)
			{
				_infoLabel = GetComponent<UILabel>();
			}
			
			return _infoLabel;
		}
	}
	
	void Start()
	{		
		if( InfoLabel != null)
		{
			InfoLabel.text = "Fill Rate: " + SystemInfo.graphicsPixelFillrate;
		}
	}
}
