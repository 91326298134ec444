/*
 * Radial countdown display whose fill sprite and two shadow sprites are found by name among its
 * children on first use. SetValue clamps its input to 0..1, draws the remaining part, 1 - val, and
 * hides the shadows at 1.
 */
using System;

using UnityEngine;

public class iRadialBar : iButton
{
	private UIFilledSprite _progress;
	[HideInInspector] public UIFilledSprite Progress {
		get {
			if (_progress == null) {
				foreach (UIFilledSprite label in gameObject.GetComponentsInChildren<UIFilledSprite>()) {
					if (label.name == "Progress") {
						_progress = label;
					}
				}
			}
			
			return _progress;
		}
	}

	private UISlicedSprite _shadow;
	[HideInInspector] public UISlicedSprite Shadow {
		get {
			if (_shadow == null) {
				foreach (UISlicedSprite label in gameObject.GetComponentsInChildren<UISlicedSprite>()) {
					if (label.name == "Shadow") {
						_shadow = label;
					}
				}
			}
			
			return _shadow;
		}
	}

	private UISlicedSprite _shadowBase;
	[HideInInspector] public UISlicedSprite ShadowBase {
		get {
			if (_shadowBase == null) {
				foreach (UISlicedSprite label in gameObject.GetComponentsInChildren<UISlicedSprite>()) {
					if (label.name == "ShadowBase") {
						_shadowBase = label;
					}
				}
			}
			
			return _shadowBase;
		}
	}
    
    private Transform _cachedShadowTransform;
	/// <summary>
	/// Cached only once Shadow has been found; stays null while it is missing.
	/// </summary>
	private Transform CachedShadowTransform
	{
		get
		{
			if (this.Shadow != null) {
				if (this._cachedShadowTransform == null)
				{
					this._cachedShadowTransform = this.Shadow.transform;
				}
			}

			return this._cachedShadowTransform;
		}
	}

	public void SetValue(float val)
	{
        // Values below 0 or above 1 are clamped to the nearest end.
        if (val < 0f) val = 0f;
        if (val > 1f) val = 1f;

        // At exactly 1 the fill is empty and both shadows are hidden.
        if (val == 1f) {
            if (Progress != null) {
                Progress.fillAmount = 0f;
            }

            if (Shadow != null) {
                Shadow.enabled = false;
            }

            if (ShadowBase != null) {
                ShadowBase.enabled = false;
            }
        }
        else {
            if (Progress != null) {
        	    Progress.fillAmount = 1f - val;
            }

            if (Shadow != null) {
                Shadow.enabled = true;
                
                // Rotates the shadow by the remaining fraction: val 0.25 leaves a fill of 0.75 and
                // turns the shadow to -270 degrees on z.
                CachedShadowTransform.eulerAngles = new Vector3(0f, 0f, -360f * (1f - val));
            }

            if (ShadowBase != null) {
                ShadowBase.enabled = true;
            }
        }
	}
}
