using UnityEngine;

/// <summary>
/// Sits on a character model shown in a menu (not in battle) and plays its menu animations through
/// the model's Animator triggers "Victory" and "Evolution". A model without an Animator plays
/// nothing.
/// </summary>
public class DisplayCharacterController : MonoBehaviour
{
    #region Private Properties
    private Animator cachedAnimator;
    #endregion
    #region Public Methods

    public void PlayVictory()
    {
        Play("Victory");
    }

    public void PlayEvolution()
    {
        Play("Evolution");
    }

    #endregion
    #region Private Methods

    private void Play(string trigger)
    {
        if (cachedAnimator == null)
        {
            cachedAnimator = GetComponentInChildren<Animator>();
        }

        if (cachedAnimator != null)
        {
            cachedAnimator.SetTrigger(trigger);
        }
    }

    #endregion
}
