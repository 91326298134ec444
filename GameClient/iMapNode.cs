using System.Collections;
using UnityEngine;

/// <summary>
/// A campaign map marker that opens a menu of its own (world event, elite tournament). The first
/// press selects it like a mission node; a press on the selected node opens its menu.
/// </summary>
public abstract class iMapNode : iButton
{
    public UISprite Node;
    public GameObject Attack;

    private static iMapNode ActiveNode;

    private bool sAnim;
    private bool dAnim;

    public virtual void Start()
    {
        Attack.SetActive(false);
    }

    /// <summary>
    /// Opens the menu this marker stands for.
    /// </summary>
    protected abstract void Open();

    public void Deselect(bool animate)
    {
        if (animate)
        {
            if (!dAnim)
                StartCoroutine(SetDeselected_Sequence());
        }
        else
        {
            DisplayUtils.SetUIObjectOpacity(Attack, 0f);
            Attack.SetActive(false);
        }

        ActiveNode = null;
    }

    public void SetSelected()
    {
        if (ActiveNode != this)
        {
            iMissionNode.DeselectAll();
            if (!sAnim)
                StartCoroutine(SetSelected_Sequence());
        }
        else
        {
            SoundManager.ExecuteSoundEvent("MenuClick");
            Open();
        }
    }

    private IEnumerator SetSelected_Sequence()
    {
        sAnim = true;
        ActiveNode = this;
        Attack.SetActive(true);
        iTween.PunchScale(Node.gameObject, Vector3.one * 10f, 1f);
        DisplayUtils.FadeUIObjectOpacity(Attack, 0f, 1f, 0.15f);
        yield return new WaitForSeconds(0.15f);
        sAnim = false;
    }

    private IEnumerator SetDeselected_Sequence()
    {
        dAnim = true;
        DisplayUtils.FadeUIObjectOpacity(Attack, 1f, 0f, 0.15f);
        yield return new WaitForSeconds(0.15f);
        Attack.SetActive(false);
        dAnim = false;
    }

    public override void OnPress(bool isPressed)
    {
        // Only the press-down acts; the release is ignored.
        if (!isPressed) return;

        SetSelected();
    }
}
