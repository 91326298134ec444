using UnityEngine;

/// <summary>
/// Add this script to a unit to attach a HUD object to the UI at the specified position of the screen.
/// </summary>

[AddComponentMenu("NGUI/Examples/Add Unit HUD")]
public class AddUnitHUD : MonoBehaviour
{
	/// <summary>
	/// Attach the child at half scale in the center of the screen.
	/// </summary>

	public void Init (GameObject child)
	{
		// Default attachment: half scale on x and y, scale 1 on z, at the anchor's origin.
		Init(child, new Vector3(0.5f, 0.5f, 1f), Vector3.zero);
	}

	/// <summary>
	/// Attach the child to the UI and position it on the screen.
	/// </summary>

	public void Init (GameObject child, Vector3 scale, Vector3 position)
	{
		// A null child is ignored without a warning.
		if (child != null)
		{
			// Find the camera watching this object
			UICamera cam = UICamera.FindCameraForLayer(child.layer);

			if (cam != null)
			{
				// Reparent the label so that it's under the camera's control
				GameObject go = cam.gameObject;
				
				// Try to find the gui root
				UIAnchor gui = null; 
				
				// Check for our anchor first
				foreach (UIAnchor script in go.GetComponentsInChildren<UIAnchor>()) 
				{
					// An anchor named "Anchor_Center" under the camera is preferred; otherwise the
					// child goes directly under the camera object.
					if (script.transform.name == "Anchor_Center") 
					{
						gui = script; 
						break;
					}
				}

				// Attach ourself to the gui
				if (gui != null) go = gui.gameObject;

				Transform t = child.transform;
				
				// Local position, rotation and scale are set after reparenting so they are
				// measured in the new parent's space.
				t.parent = go.transform;
				t.localPosition = position;
				t.localRotation = Quaternion.identity;
				t.localScale = scale;

				UnitHUD hud = child.GetComponent<UnitHUD>() as UnitHUD;
				if(hud != null)
				{
					// A UnitHUD on the child follows this unit's transform.
					hud.target = transform;
				}
			}
			else
			{
				Debug.LogWarning("No camera found for layer " + LayerMask.LayerToName(child.layer), gameObject);
			}
		}
	}
}
