using UnityEngine;

/// <summary>
/// Turns a character's model toward a focus target at TurnSpeed degrees a second. When the focus
/// is cleared it turns back to the rotation it started with, and then leaves the model alone.
/// </summary>
public class CharacterFocusController : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// When set, ability actions turn the character themselves and leave this controller alone.
    /// </summary>
    public bool ignoreForAbilities;

    public float TurnSpeed = 360f;
    #endregion
    #region Private Properties
    private Transform cachedTransform;
    private Transform focusTarget;
    private Quaternion defaultRotation;
    private bool turning;
    #endregion
    #region MonoBehaviour

    private void Awake()
    {
        cachedTransform = this.transform;
        defaultRotation = cachedTransform.localRotation;
    }

    private void Update()
    {
        if (!turning)
        {
            return;
        }

        float step = TurnSpeed * Time.deltaTime;

        if (focusTarget == null)
        {
            cachedTransform.localRotation = Turn(cachedTransform.localRotation, defaultRotation, step);
            turning = Quaternion.Angle(cachedTransform.localRotation, defaultRotation) > 0.01f;
            return;
        }

        Vector3 direction = focusTarget.position - cachedTransform.position;
        if (direction.sqrMagnitude < 0.0001f)
        {
            return;
        }

        cachedTransform.rotation = Turn(cachedTransform.rotation, Quaternion.LookRotation(direction), step);
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Turns from toward to by at most step degrees.
    /// </summary>
    private static Quaternion Turn(Quaternion from, Quaternion to, float step)
    {
        float angle = Quaternion.Angle(from, to);
        if (angle <= step)
        {
            return to;
        }

        return Quaternion.Slerp(from, to, step / angle);
    }

    #endregion
    #region Public Methods

    /// <summary>
    /// Focuses on the character's model; a character with no model clears the focus.
    /// </summary>
    public void FocusOnCharacter(CharacterManager character)
    {
        GameObject worldObject = character == null ? null : character.GetWorldObject();
        SetFocusTarget(worldObject == null ? null : worldObject.transform);
    }

    /// <summary>
    /// Null clears the focus.
    /// </summary>
    public void SetFocusTarget(Transform target)
    {
        focusTarget = target;
        turning = true;
    }

    #endregion
}
