using System;
using UnityEngine;

/// <summary>
/// Frames the home scene when it has loaded: the orbit camera takes the preset for the account's
/// castle level (the last preset for higher levels). A caller that frames the scene itself sets
/// IgnorePresets before the scene loads; the camera that starts next skips its presets, and the flag
/// clears so later loads use them again.
/// </summary>
public class HomeSceneCamera : MonoBehaviour
{
    [Serializable]
    public class Preset
    {
        public float Distance;
        public float Yaw;
        public float Pitch;
    }

    #region Properties
    public Preset[] Presets;
    #endregion
    #region Private Properties
    private bool ignorePresets;
    #endregion
    #region Static Properties

    public static bool IgnorePresets = false;

    #endregion
    #region MonoBehaviour

    private void Start()
    {
        ignorePresets = IgnorePresets;
        IgnorePresets = false;

        HomeSceneManager.OnSceneLoaded += OnSceneLoaded;
    }

    private void OnDestroy()
    {
        HomeSceneManager.OnSceneLoaded -= OnSceneLoaded;
    }

    #endregion
    #region Private Methods

    private void OnSceneLoaded()
    {
        if (ignorePresets || Presets == null || Presets.Length == 0)
        {
            return;
        }

        HomeSceneCamera_Orbit orbit = GetComponent<HomeSceneCamera_Orbit>();
        if (orbit == null)
        {
            return;
        }

        Preset preset = Presets[Mathf.Clamp(Account.CastleLevel, 0, Presets.Length - 1)];
        orbit.Distance = preset.Distance;
        orbit.Yaw = preset.Yaw;
        orbit.Pitch = preset.Pitch;
    }

    #endregion
}
