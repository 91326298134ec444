/*
 * Represents one zone on the battle map as a pressable node. SetInfo binds the zone and its menu,
 * picks the locked or unlocked sprite, and selects the node if it is the account's current zone. A
 * static list tracks the live nodes, and a static ActiveNode marks the selected one. Pressing an
 * unselected node makes it current and fades in its Explore object; pressing the selected node
 * again reports the zone ID to the battle map. SetUnlocked plays the unlock effect and marks the
 * zone unlocked in Account.ZoneStates.
 */
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class iZoneNode : iButton
{
    public UISprite _Node;
    public UISprite _StarBurst;
    public GameObject _Explore;

    /// <summary>
    /// Filled in Start and emptied in OnDestroy, so it holds only nodes that have started and have
    /// not yet been destroyed.
    /// </summary>
    public static List<iZoneNode> ActiveZoneNodes = new List<iZoneNode>();
    private static iZoneNode ActiveNode;

    private Zone zone;

    private BattleMapMenu battleMap;

    private Vector3 cachedStarburstScale;

    /// <summary>
    /// Set while the select or deselect coroutine runs, so repeated calls during the 0.2 s fade do
    /// not start a second copy.
    /// </summary>
    private bool sAnim;
    private bool dAnim;

    public void Deselect(bool animate)
    {
        if(animate)
        {
            if(!dAnim)
                StartCoroutine(SetDeselected_Sequence());
        }
        else
        {
            DisplayUtils.SetUIObjectOpacity(_Explore, 0f);
            _Explore.SetActive(false);
        }
        // Clears the shared selection whichever node was active, even when no animation starts.
        ActiveNode = null;
    }

    public void Select()
    {
        if(!sAnim)
            StartCoroutine(SetSelected_Sequence());
    }

    public void Start()
    {
        ActiveZoneNodes.Add(this);
    }

    public void OnDestroy()
    {
        if (ActiveZoneNodes.Contains(this))
            ActiveZoneNodes.Remove(this);
    }
    
    public void SetInfo(Zone z, BattleMapMenu bm, bool forceLock)
    {
        battleMap = bm;
        zone = z;

        // Saves the starburst's authored scale before shrinking it to one and hiding it, so the
        // unlock sequence can grow it back to that size.
        cachedStarburstScale = new Vector3(_StarBurst.cachedTransform.localScale.x, _StarBurst.cachedTransform.localScale.y, _StarBurst.cachedTransform.localScale.z);
        _StarBurst.cachedTransform.localScale = Vector3.one;
        _StarBurst.alpha = 0f;
        _Explore.SetActive(false);

        if (zone.IsUnlocked())
        {
            _Node.enabled = true;
            _Node.spriteName = "worldmapnode";
            _Node.MakePixelPerfect();
            if (zone.ID == Account.CurrentZone)
            {
                SetSelected();
            }
        }
        else
        {
            _Node.enabled = true;
            _Node.spriteName = "worldmapnode_locked";
            _Node.MakePixelPerfect();
            BoxCollider bc = gameObject.GetComponent<BoxCollider>();
            if(bc != null)
            {
                // Removing the collider stops locked nodes from receiving presses.
                Destroy(bc);
            }
        }
    }

    public void SetSelected()
    {
        if(zone == null)
        {
            return;
        }
        if (!zone.IsUnlocked())
        {
            return;
        }
        if (ActiveNode != this)
        {
            iMissionNode.DeselectAll();
            Select();
        }
        else
        {
            battleMap.ZoneNodePressed(zone.ID);
        }
    }

    private IEnumerator SetSelected_Sequence()
    {
        sAnim = true;
        // Selecting saves this zone as the account's current zone and recenters the owning map on
        // this node.
        Account.CurrentZone = zone.ID;
        ActiveNode = this;
        var m = (BattleMapMenu)_Owner;
        m.Centerer.FocusedTarget = this.transform;
        _Explore.SetActive(true);
        iTween.PunchScale(_Node.gameObject, Vector3.one * 10f, 1f);
        DisplayUtils.FadeUIObjectOpacity(_Explore.gameObject, 0f, 1f, .2f);
        yield return new WaitForSeconds(.2f);
        sAnim = false;
    }

    private IEnumerator SetDeselected_Sequence()
    {
        dAnim = true;
        DisplayUtils.FadeUIObjectOpacity(_Explore.gameObject, 1f, 0f, .2f);
        yield return new WaitForSeconds(.2f);
        _Explore.SetActive(false);
        dAnim = false;
    }

    public void SetUnlocked()
    {
        StartCoroutine(SetUnlocked_Sequence());
    }

    private IEnumerator SetUnlocked_Sequence()
    {
        iTween.PunchScale(_Node.gameObject, Vector3.one * 10f, 2f);
        TweenAlpha.Begin(_StarBurst.gameObject, .25f, 1f);
        iTween.ScaleTo(_StarBurst.gameObject, cachedStarburstScale, .7f);
        yield return new WaitForSeconds(.25f);
        _Node.spriteName = "worldmapnode";
        _Node.MakePixelPerfect();
        TweenAlpha.Begin(_StarBurst.gameObject, .45f, 0f);
        yield return new WaitForSeconds(.25f);
        // Only zones that already have a key in ZoneStates are marked unlocked; other IDs are left
        // unchanged.
        if(Account.ZoneStates.ContainsKey(zone.ID))
        {
            Account.ZoneStates[zone.ID] = true;
        }
    }

	public override void OnPress (bool isPressed)
	{
        if (!isPressed)
            return;

        SetSelected();
	}
}
