using UnityEngine;

/// <summary>
/// Object version of a Cinematic Action
/// Used as base class for all object versions
/// </summary>
public class CA_BaseAction : CinematicModule
{
    public CineModAction ActionType; // Shouldn't change this value. Used for extra generic behaviors

    /// <summary>
    /// Get stored data as a string
    /// </summary>
    public override string GetString()
    {
        // Only the action kind is returned; per-action fields such as Duration are left out.
        return ActionType.ToString();
    }
    
}
