using UnityEngine;

/// <summary>
/// Shake the camera by given amount for given duration
/// </summary>
public class CA_CameraShake : CA_BaseAction
{

    public float Duration;  // Length of time to apply the shake
    public float Amount;    // Amount to shake

    /// <summary>
    /// Initialize the internal values
    /// </summary>
    public override void OnLoad()
    {
        base.OnLoad();
        ActionType = CineModAction.CameraShake;
    }

    /// <summary>
    /// Event activated to apply shake
    /// </summary>
    public override void OnActivate()
    {
        base.OnActivate();

        // The shake only runs for an action bound to a source character; otherwise activation does
        // nothing.
        if (Source == null)
            return;

        BattleCamera.ShakeCamera(Amount, Duration);
    }
}
