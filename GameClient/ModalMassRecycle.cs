/*
 * Lets the player pick several owned items and sell them at once for their combined sell value,
 * after a confirmation alert. Show stores a completion handler statically, then Awake builds one
 * node per owned item from a hidden template, sorted by quality, and starts the slide-in. Each
 * item tap toggles its guid in SelectedItems and refreshes the recycle button and total. The
 * recycle tap shows an alert whose confirm button runs MassRecycleConfirmed, which sells through
 * Account.MassSellItem and then either runs the handler and closes, or clears the selection and
 * rebuilds the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class ModalMassRecycle : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public GameObject Grid;
    public GameObject Template;
    public GameObject NoItemsOwned;
    public GameObject RecycleButton;
    public LocalizedText RecycleValue;

    static Action CompletionHandler;
    /// <summary>
    /// Guids of the items the player has toggled on; they drive the button visibility, the value
    /// total and the sale.
    /// </summary>
    List<Guid> SelectedItems = new List<Guid>();
    bool isReady = false;

    public static ModalMassRecycle ActiveInstance = null;

    public static void Show( Action completionHandler )
    {
        if ( null != ActiveInstance )
            return;

        CompletionHandler = completionHandler;
        Display("ModalMassRecycle");
    }

    public static void Hide()
    {
        if ( null == ActiveInstance )
            return;

        ActiveInstance.Close();
    }

    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        // A fresh list per instance, so no selection carries over from an earlier opening.
        SelectedItems = new List<Guid>();

        Template.SetActive(false);
        RebuildSelections();
        UpdateRecycleButton();

        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);
        StartCoroutine( OpenSequence() );
    }

    IEnumerator OpenSequence()
    {
        isReady = false;

        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.3f);
        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        isReady = false;

        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha( Background.gameObject, 0f, 0.25f );
        yield return new WaitForSeconds(0.3f);
        Close();
    }

    public void RebuildSelections()
    {
        DestroyImmediateChildren( Grid, false);

        bool somethingFound = false;
        // Items whose id has no metadata entry are dropped before sorting, because the sort
        // comparer indexes GameMetadata.Items by each item's id.
        var ownedItems = Account.account.ITems.Where(i => GameMetadata.Items.ContainsKey(i.ItemId)).ToList();
        // Ascending quality, so the lowest-quality items come first in the grid.
        ownedItems.Sort((x, y) => GameMetadata.Items[x.ItemId].Quality.CompareTo(GameMetadata.Items[y.ItemId].Quality));

        foreach (var item in ownedItems)
        {
            if (!GameMetadata.Items.ContainsKey(item.ItemId))
                continue;

            Item itemData = GameMetadata.Items[item.ItemId];
            if ( null == itemData ) continue;

            if ( !Account.HasItem(item.ItemId) )
                continue;

            somethingFound = true;
            GameObject newItem = CreateItemNode( item );
        }

        // The empty-state object is shown only when no node was created.
        NoItemsOwned.SetActive(!somethingFound);
    }

    GameObject CreateItemNode(ItemData itemData, bool equipped = false)
    {
        var newNode = Instantiate(Template);
        newNode.SetActive(true);

        Transform _tx = newNode.transform;
        Transform _template = Template.transform;

        _tx.SetParent(_template.parent);
        _tx.localPosition = _template.localPosition;
        _tx.localScale = _template.localScale;

        var itemNode = newNode.GetComponent<ModalMassRecycle_ItemNode>();
        itemNode.Set( itemData );

        // The item guid is kept on the node so ItemSelected can tell which item was tapped.
        newNode.SetGuid( itemData.ItemGuid );
        return newNode;
    }

    void ItemSelected(GameObject node)
    {
        Guid nodeId = node.GetGuid();
        // A tap on an item the account no longer has is ignored and leaves the selection
        // unchanged.
        if ( !Account.HasItem(nodeId) ) return;

        var itemNode = node.GetComponent<ModalMassRecycle_ItemNode>();
        if ( SelectedItems.Contains(nodeId) )
        {
            SelectedItems.Remove(nodeId);
            itemNode.SetSelected(false);
        }
        else
        {
            SelectedItems.Add(nodeId);
            itemNode.SetSelected(true);
        }

        UpdateRecycleButton();
    }

    /// <summary>
    /// The button appears only while something is selected; the total is the sum of GetSellValue at
    /// each item's level, e.g. two items selling for 40 and 65 show 105.
    /// </summary>
    void UpdateRecycleButton()
    {
        RecycleButton.SetActive( SelectedItems.Count > 0 );

        // compute recycle
        float computedValue = 0;
        foreach ( var guid in SelectedItems )
        {
            ItemData itemData = Account.GetItem(guid);
            Item baseData = GameMetadata.Items[itemData.ItemId];

            computedValue += baseData.GetSellValue( itemData.ItemLevel );
        }

        RecycleValue.SetText(computedValue.ToString());
    }

    void MassRecycleConfirmed()
    {
        if ( SelectedItems.Count <= 0 )
            return;

        // On success the handler runs before the close animation starts; on failure the selection
        // is cleared and the grid rebuilt from the account, so it shows what is still owned.
        if ( Account.MassSellItem(SelectedItems) )
        {
            if ( null != CompletionHandler )
                CompletionHandler.Invoke();

            StartCoroutine( CloseSequence() );
        }
        else
        {
            SelectedItems.Clear();
            RebuildSelections();
            UpdateRecycleButton();
        }
    }

    public void OnCloseTapped()
    {
        if ( !isReady )
            return;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        StartCoroutine(CloseSequence());
    }

    public void OnItemTapped( GameObject source )
    {
        if ( !isReady )
            return;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        ItemSelected(source);
    }

    public void OnRecycleSelectedTapped()
    {
        if ( !isReady )
            return;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        if (SelectedItems.Count <= 0)
            return;

        // compute gold value
        float computedValue = 0;
        // Same total as UpdateRecycleButton, recomputed here for the confirmation message together
        // with the item count.
        foreach ( var guid in SelectedItems )
        {
            ItemData itemData = Account.GetItem(guid);
            Item baseData = GameMetadata.Items[itemData.ItemId];

            computedValue += baseData.GetSellValue( itemData.ItemLevel );
        }

        // display recycle message
        Dictionary<string, Action> buttonActions = new Dictionary<string, Action>();
        buttonActions.Add(Localization.GetString(2763), MassRecycleConfirmed );
        // The cancel button has no action, so choosing it leaves the selection as it was.
        buttonActions.Add(Localization.GetString(Localization.CommonStrings.Cancel), null );
        ModalAlert.ShowAlert
            ( Localization.GetString(110)
            , Localization.GetString(5384, SelectedItems.Count, computedValue.ToString())
            , buttonActions );
    }
}
