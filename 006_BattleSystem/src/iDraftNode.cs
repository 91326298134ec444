using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The elite tournament marker on the campaign map. The first press selects it like a mission
/// node; a press on the selected node opens the tournament.
/// </summary>
public class iDraftNode : iButton
{
    public UISprite Node;
    public GameObject Attack;

    /// <summary>
    /// Every started node adds itself in Start and removes itself in OnDestroy.
    /// </summary>
    public static List<iDraftNode> ActiveDraftNodes = new List<iDraftNode>();
    private static iDraftNode ActiveNode;

    private bool sAnim;
    private bool dAnim;

    public void Start()
    {
        ActiveDraftNodes.Add(this);
        Attack.SetActive(false);
    }

    public void OnDestroy()
    {
        if (ActiveDraftNodes.Contains(this)) ActiveDraftNodes.Remove(this);
    }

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
            DraftBattleMenu.Show();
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
