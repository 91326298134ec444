using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world event marker on the campaign map. The first press selects it like a mission node; a
/// press on the selected node opens the world event.
/// </summary>
public class iEventNode : iButton
{
    public UISprite Node;
    public GameObject Attack;

    /// <summary>
    /// Every started node adds itself in Start and removes itself in OnDestroy.
    /// </summary>
    public static List<iEventNode> ActiveEventNodes = new List<iEventNode>();
    private static iEventNode ActiveNode;

    private bool sAnim;
    private bool dAnim;

    public void Start()
    {
        ActiveEventNodes.Add(this);
        Attack.SetActive(false);
    }

    public void OnDestroy()
    {
        if (ActiveEventNodes.Contains(this)) ActiveEventNodes.Remove(this);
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
            WorldEventMenu.Show();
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
