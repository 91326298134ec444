/*
 * Runs the workshop screen. It lists the items the account is crafting or owns, shows the selected
 * item's details and upgrade chain, loads its 3D model, and plays the crate, crafting, upgrade,
 * recycle and crate-opening animations. Init subscribes to Account events and OnClose removes
 * them; those handlers set static selection hints (DefaultSelection, AutoScrollToTarget) and route
 * through ItemsModified to RebuildWorkshop, which recreates the item nodes and calls
 * SetActiveItem. Node ids are signed: a negative id marks the crafting entry of an item and a
 * positive id an owned entry, and Math.Abs of either gives the metadata key. ReadyToLoad gates
 * both selection and button input while a model load or sequence is running.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Selection, model loading and animation state live in instance fields shared by the handlers and
/// coroutines below. The static fields let code outside an open menu queue a selection for the next
/// rebuild.
/// </summary>
public class WorkshopMenu : iManager
{
    /// <summary>
    /// Template object cloned once per list entry; Init deactivates it so only the clones show.
    /// </summary>
    public GameObject ItemTemplate;
    public nui_AutoSizedGridOrdered ItemsGrid;
    /// <summary>
    /// Template cloned once per step of the selected item's upgrade chain; Init deactivates it as
    /// well.
    /// </summary>
    public GameObject UpgradeTemplate;
    public nui_AutoSizedGridOrdered UpgradeGrid;

    public iSelectableButton StandardCrate;
    public iSelectableButton PremiumCrate;

    public GameObject StandardCrateObject;
    public GameObject StandardCrateObjectContainer;
    public GameObject PremiumCrateObject;
    public GameObject PremiumCrateObjectContainer;
    public UILabel CrateCost;
    public UILabel CrateTitle;
    public UILabel CrateDescription;
    public iButton CraftButton;

    public UISprite TypeIcon;
    public iLabel CraftingDust;
    public UILabel CraftingDustIcon;
    public UILabel Name;
    public UILabel Quality;
    public UILabel FlavorText;
    public UILabel Keyword;
    public UILabel Description;
    public UILabel BaseInfo_1;
    public UILabel BaseInfo_2;
    public UILabel CraftingProgressText;
    public UISlider CraftingProgressBar;
    public UILabel FinishNowCost;
    public UILabel SellValue;

    public UISprite PotentialItem1_Icon;
    public UISprite PotentialItem2_Icon;
    public UISprite PotentialItem3_Icon;
    public UISlicedSprite SellButtonBG;

    public GameObject FinishNowButton;
    public GameObject UpgradeButton;
    public GameObject SellButton;

    public GameObject RandomCratePanel;
    public GameObject RandomCratePanel_Overlay;

    /// <summary>
    /// Points at whichever crate object the last crate selection chose; the crate-opening sequence
    /// animates this object.
    /// </summary>
    [HideInInspector]
    public GameObject CrateObject;
    /// <summary>
    /// Container of the chosen crate; hidden again when the crate-opening sequence ends.
    /// </summary>
    [HideInInspector]
    public GameObject CrateObjectContainer;

    public GameObject SelectedItemObject;
    public GameObject SelectedItemContainer;
    public GameObject SelectedPanel;
    public GameObject OpenNowButton;

    public iSelectableButton PotentialItem1;
    public iSelectableButton PotentialItem2;
    public iSelectableButton PotentialItem3;
    public UILabel PotentialItemName;
    public UILabel PotentialItemDescription;

    public UICenterOnTarget AutoScroller;

    /// <summary>
    /// The item and crate panels under the names the help overlay uses.
    /// </summary>
    public GameObject SelectionPanel { get { return SelectedPanel; } }
    public GameObject CratePanel { get { return RandomCratePanel; } }
        
    /// <summary>
    /// Set in Init and cleared in OnClose. Show opens the UI only while it is null, and the static
    /// model-load callback reaches the live menu through it.
    /// </summary>
    public static WorkshopMenu ActiveInstance;
    /// <summary>
    /// Maps each signed node id to its list button. It is cleared and refilled on every rebuild.
    /// </summary>
    private Dictionary<int, iSelectableButton> CraftingNodes = new Dictionary<int, iSelectableButton>();
    private iSelectableButton selectedNode;
    private iSelectableButton selectedPotentialItem;
    /// <summary>
    /// Once SetActiveItem focuses the scroller on the selected node, it clears this flag, so each
    /// request scrolls once.
    /// </summary>
    public static bool AutoScrollToTarget;
    /// <summary>
    /// A nonzero value overrides the kept selection on the next rebuild and is then reset to 0. Its
    /// sign chooses the crafting node (negative) or the owned node (positive).
    /// </summary>
    public static int DefaultSelection;
    /// <summary>
    /// Set before Show to open with this crate selected (received item crates to open).
    /// </summary>
    public static ItemCrateTypes DefaultCrateSelection;
    /// <summary>
    /// Signed id of the model last requested. SetActiveItem compares it with the new id to decide
    /// whether a load is needed.
    /// </summary>
    private int activeItemModelId = -1;
    private Item activeItem;
    private GameObject activeItemModel;
    /// <summary>
    /// While false, SetActiveItem returns at once and ButtonPressed drops input. It is cleared when
    /// a model load starts or a crate purchase succeeds. The load callback, the sequences and
    /// RebuildWorkshop's selection set it back.
    /// </summary>
    private bool ReadyToLoad;
    private GameObject newItemModel;
    /// <summary>
    /// While set, SetActiveItem keeps the current model, the loaded model goes to
    /// PlayUpgradeStartSequence, and buttons are ignored.
    /// </summary>
    private bool isUpgrading;
    /// <summary>
    /// While set, SetActiveItem does not destroy the current model and buttons are ignored;
    /// PlayRecycleSequence clears it.
    /// </summary>
    private bool isRecycling;
    /// <summary>
    /// Makes SetActiveItem load a model even when the id matches the one already shown. Crate
    /// selection sets it because the crate replaces the model.
    /// </summary>
    private bool forceReloadModel;
    /// <summary>
    /// Makes the next loaded model appear without the intro tween; it is consumed on use.
    /// </summary>
    private bool disableIntro;
    /// <summary>
    /// Set by RemoteOpenCrate. The next loaded model then plays the crate-opening sequence instead
    /// of the intro, and selecting an item leaves the crate in place.
    /// </summary>
    public static bool ItemCrateOpened;
    private bool StandardCrateIsSelected;
    private bool PremiumCrateIsSelected;
    /// <summary>
    /// Set by a successful finish-now, so the next model swap destroys the old model at once
    /// instead of tweening it out.
    /// </summary>
    private bool itemFinishedCrafting;
    /// <summary>
    /// After the first node is auto-selected, a selection id of 0 no longer grabs the first node in
    /// later rebuilds.
    /// </summary>
    private bool initialSelection;
    /// <summary>
    /// Progress particle shown while a crafting entry is selected. Owned selections and crate
    /// selections destroy it.
    /// </summary>
    private Transform activeCraftingParticle;

    #region Init,Close

    public static string MenuToReturnTo = "MainMenu";

    /// <summary>
    /// Hides the base Show and does nothing while a workshop instance is already active.
    /// </summary>
    new public static void Show()
    {
        if (ActiveInstance == null)
        {
            DisplayUI("WorkshopMenu");
        }
    }

    /// <summary>
    /// Order matters here. ReadyToLoad is set before RebuildWorkshop so that its selection can load
    /// a model. The crate default is applied after the rebuild so it overrides the item selection.
    /// </summary>
    public override void Init()
    {
        base.Init();
        ReadyToLoad = true;
        ActiveInstance = this;

        PlayerPrefs.SetString("LastMenu", "Workshop");
        PlayerPrefs.SetInt("mm_lwm", 1);
        iQuickTab.Create("WorkshopMenu");

        // Each subscription here is removed in OnClose; all of them lead to a rebuild or a dust
        // animation.
        Account.ItemAdded += OnItemAdded;
        Account.ItemRemoved += OnItemRemoved;
        Account.OnItemCrafted += OnItemCrafted;
        Account.OnItemUpgraded += OnItemUpgraded;
        Account.DustModified += OnCraftingDustModified;
        
        PotentialItem1.SetSelected(false);
        PotentialItem2.SetSelected(false);
        PotentialItem3.SetSelected(false);

        StandardCrateObjectContainer.SetActive(false);
        PremiumCrateObjectContainer.SetActive(false);

        // Sets the dust counter directly; later changes animate through OnCraftingDustModified.
        CraftingDust.SetValue(Account.Dust);
               
        ItemTemplate.SetActive(false);
        UpgradeTemplate.SetActive(false);
        
        StandardCrate.SetSelected(false);
        PremiumCrate.SetSelected(false);

        RebuildWorkshop();
        if (DefaultCrateSelection == ItemCrateTypes.Premium)
            PremiumCrateSelected();
        else if (DefaultCrateSelection == ItemCrateTypes.Standard)
            StandardCrateSelected();
        DefaultCrateSelection = ItemCrateTypes.None;

        // Polls crafting progress for as long as this menu component runs.
        StartCoroutine(UpdateCraftingProgress_Routine());
        TutorialManager.Instance.EnterWorkshop();
    }

    /// <summary>
    /// Pending asset loads are cancelled, and the static load callback also ignores results once
    /// ActiveInstance is null.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        ActiveInstance = null;
        AssetManager.CancelAllAssetLoads();
        AssetManager.CancelAllBundleLoads();

        // Removes the same five handlers Init added, so Account events stop reaching this closed
        // menu.
        Account.ItemAdded -= OnItemAdded;
        Account.ItemRemoved -= OnItemRemoved;
        Account.OnItemCrafted -= OnItemCrafted;
        Account.OnItemUpgraded -= OnItemUpgraded;
        Account.DustModified -= OnCraftingDustModified;
        
    }
    
    #endregion

    #region Workshop
    
    /// <summary>
    /// Rebuilds the item list. Crafting entries come first, ordered by completion time, then owned
    /// items from highest to lowest quality. The method tries to keep the previous selection by
    /// signed id, then selects and focuses a node through ItemNodeSelected.
    /// </summary>
    public void RebuildWorkshop() 
    { 
        // Determine currently selected item id
        int selectedId = 0;
        // The old node is destroyed below, so its id is captured first.
        if (selectedNode != null)
            selectedId = selectedNode._ID;

        // Remove all current crafting items
        foreach (Transform t in ItemsGrid.objects)
        {
            // The node named RandomItemCrate is not destroyed here, although the grid's object
            // array is replaced with the new item nodes at the end.
            if (t != null && t.name != "RandomItemCrate")
            {
                Destroy(t.gameObject);
            }
        }
        CraftingNodes.Clear();

        // Check for selected item override
        if (DefaultSelection != 0) 
        {
            selectedId = DefaultSelection;
            DefaultSelection = 0;
        }
        iSelectableButton focusedNode = null;

        // Determine item ids currently being crafted
        List<Transform> MenuObjects = new List<Transform>();

        // An item that is both crafting and owned appears once in each part, so it gets two nodes.
        List<ItemData> items = Account.Items.Values
            .Where(o=>o.NumberCrafting > 0)
            .OrderBy(o=>o.CompletionTime)
            .ToList();

        // OrderBy on Quality and then Reverse puts the highest quality first.
        items.AddRange(Account.Items.Values
            .Where(o=>o.NumberOwned > 0)
            .OrderBy(o=>GameMetadata.Items[o.ID].Quality)
            .Reverse());



        // Matches by absolute id, so a selection survives an item moving between crafting and
        // owned. If nothing matches, the id resets to 0 and the scroller is asked to refocus.
        bool isSelectedValid = false;
        foreach (ItemData item in items)
        {
            if (item.ID == Math.Abs(selectedId))
            {
                isSelectedValid = true;
            }
        }
        if (!isSelectedValid)
        {
            AutoScrollToTarget = true;
            selectedId = 0;
        }

        // Create an item node for each owned item
        foreach (ItemData item in items)
        {
            // Null entries are skipped and get no node.
            if (item == null)
                continue;

            // Create Item Node
            GameObject newItemNode = Instantiate(ItemTemplate) as GameObject;
            
            newItemNode.SetActive(true);
            newItemNode.transform.parent = ItemTemplate.transform.parent;
            newItemNode.transform.localPosition = ItemTemplate.transform.localPosition;
            newItemNode.transform.localScale = ItemTemplate.transform.localScale;
            
            MenuObjects.Add(newItemNode.transform);
            iItem itemNode = newItemNode.GetComponent<iItem>();
            
            // If the item is being crafted and not already in the tree, use the items negative ID
            int id = item.NumberCrafting > 0 && 
                    !CraftingNodes.ContainsKey(-item.ID) ? 
                    -item.ID : item.ID;
            
            if (itemNode != null)
            {
                itemNode.Set(id);
                itemNode._Owner = this;
                itemNode._ID = id;
                itemNode._TYPE = "itemNode";
                itemNode.SetSelected(false);
            }

            iSelectableButton node = itemNode;
            if(node != null) 
            {
                CraftingNodes.Add(id, node);
                // With no selection and no earlier auto-pick, the first node built is chosen: the
                // soonest-finishing crafting item, or else the highest-quality owned item.
                if (selectedId == id || (selectedId == 0 && !initialSelection))
                {
                    initialSelection = true;
                    selectedId = id;
                    ReadyToLoad = true;
                    focusedNode = node;
                }
            }
        }

        // Preselect the Bottom-Most item if the selected id is not found
        if (selectedId == 0 && items.Count > 0)
        {
            ReadyToLoad = true;

            // Set the selectedId to the bottom-most item
            selectedId = items.LastOrDefault().ID;
            if (MenuObjects.Count > 0)
            {
                foreach (Transform t in MenuObjects)
                {
                    iSelectableButton btn = t.GetComponent<iSelectableButton>();
                    // Compares absolute ids and stops at the first match, so when an item appears
                    // twice its crafting node (built first) is focused.
                    if (btn != null && Mathf.Abs(btn._ID) == Mathf.Abs(selectedId))
                    {
                        focusedNode = btn;
                        break;
                    }
                }
            }
        }

        // Selection happens before the grid receives the new objects, so SetActiveItem's scroll
        // target refers to the freshly built nodes.
        if (focusedNode != null) {
            ItemNodeSelected(focusedNode);
        }

        // Add item crates
        ((iSelectableButton)StandardCrate).gameObject.SetActive(true);
        // With no crafting or owned items, the standard crate panel opens instead of an item.
        if (MenuObjects.Count == 0) {
            StandardCrateSelected();
        }

        // Setup scrolling tween
        ItemsGrid.objects = MenuObjects.ToArray();
        ItemsGrid.repositionNow = true;
    }

    #endregion

    #region ModelDisplay

    /// <summary>
    /// Animates the counter toward the new total and punches the icon scale.
    /// </summary>
    private void OnCraftingDustModified()
    {
        CraftingDust.AnimateValue(Account.Dust);
        iTween.PunchScale(CraftingDustIcon.gameObject, Vector3.one*10,0.65f);
    }

    /// <summary>
    /// Queues the added item as the selection and scroll target for the rebuild.
    /// </summary>
    private void OnItemAdded(int id) {
        AutoScrollToTarget = true;
        DefaultSelection = id;
        ItemsModified();
    }
    
    private void OnItemRemoved(int id) {
        
    }
    
    private void OnItemCrafted(int id) {
        ItemsModified();
    }
    
    /// <summary>
    /// The negative id makes the rebuild select the crafting entry for the reported id. isUpgrading
    /// makes the model load go to PlayUpgradeStartSequence.
    /// </summary>
    private void OnItemUpgraded(int id) {
        AutoScrollToTarget = true;
        isUpgrading = true;
        DefaultSelection = -id;

        ItemsModified();
    }

    /// <summary>
    /// All item changes from events and sequences rebuild through this method. It hands
    /// RebuildWorkshop to the base class's event pump instead of calling it directly.
    /// </summary>
    public void ItemsModified() 
    {
        RegisterEventPump(RebuildWorkshop);
    }

    /// <summary>
    /// Selection is driven by the node's signed id, so crafting and owned nodes of one item behave
    /// differently.
    /// </summary>
    public void ItemNodeSelected(iSelectableButton node)
    {
        SetActiveItem(node._ID);
    }

    /// <summary>
    /// Fills the detail panel for a signed id and rebuilds the upgrade chain. It shows crafting or
    /// owned controls depending on the sign, and starts an asynchronous model load when the shown
    /// model must change. It returns at once while ReadyToLoad is false.
    /// </summary>
    public void SetActiveItem(int id)
    {
        if(!ReadyToLoad)
            return;

        // Determine the real Item ID (Separate from crafting items)
        int itemId = Math.Abs(id);
        if(!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("WorkshopMenu.SetActiveItem : Invalid Item ID [" + itemId + "]");
            return;
        }

        // Show all information
        RandomCratePanel.SetActive(false);
        RandomCratePanel_Overlay.SetActive(false);
        SelectedPanel.SetActive(true);

        // When a crate has just been opened, the crate stays in place for
        // PlayCrateOpeningSequence. Otherwise a selected crate slides away.
        if(!ItemCrateOpened)
        {
            if(StandardCrateIsSelected) 
            {
                StartCoroutine(DismissStandardCrate());
            }
            if(PremiumCrateIsSelected) 
            {
                StartCoroutine(DismissPremiumCrate());
            }
        }

        SelectedItemContainer.SetActive(true);

        // Deselect the active node, select the new node
        if(selectedNode != null)
            selectedNode.SetSelected(false);

        // Ids without a node in the list, such as a queued id the rebuild did not create, leave
        // nothing highlighted.
        if(CraftingNodes.ContainsKey(id)) 
        {
            selectedNode = CraftingNodes[id];
            CraftingNodes[id].SetSelected(true);
            if(AutoScrollToTarget)
            {
                AutoScroller.FocusedTarget = CraftingNodes[id].CachedTransform;
                AutoScrollToTarget = false;
            }
        }
        else 
        {
            selectedNode = null;
        }

        // Load the item and set the information
        Item item = GameMetadata.Items[itemId];
        activeItem = item;
        Name.text = item.Name;
        Description.text = item.Description;
        FlavorText.text = item.Flavor;
        Keyword.text = item.Keyword;
        Quality.text = DisplayUtils.GetItemQuality(item.ID);
        DisplayUtils.SetItemQualityIcon(item.ID, TypeIcon);

        // Remove upgraded tree
        foreach (Transform t in UpgradeGrid.objects)
        {
            if (t != null)
            {
                Destroy(t.gameObject);
            }
        }

        // Determine the Tier 1 item from the tree
        int rootid = item.ID;
        for (int i2 = 0; GameMetadata.Items.ContainsKey(rootid) && i2 < 5; ++i2)
        {
            foreach (Item o in GameMetadata.Items.Values)
            {
                if (o.UpgradeItem == rootid)
                {
                    rootid = o.ID;
                    break;
                }
            }
        }

        // Build the upgrade tree
        List<int> itemIds = new List<int>();
        // Walks forward from the root, adding ids until an UpgradeItem is not in metadata or five
        // ids are collected. For the chain above this gives [10, 11, 12].
        for (int i2 = 0; GameMetadata.Items.ContainsKey(rootid) && i2 < 5; rootid = GameMetadata.Items[rootid].UpgradeItem, ++i2)
        {
            itemIds.Add(rootid);
        }

        // Create the node tree
        bool shouldHideLine = false;
        List<Transform> nodes = new List<Transform>();

        foreach (int upgradeItemId in itemIds)
        {
            // Create upgrade node
            GameObject newUpgradeButton = Instantiate(UpgradeTemplate) as GameObject;
            newUpgradeButton.SetActive(true);
            newUpgradeButton.transform.parent = UpgradeTemplate.transform.parent;
            newUpgradeButton.transform.localPosition = UpgradeTemplate.transform.localPosition;
            newUpgradeButton.transform.localScale = UpgradeTemplate.transform.localScale;
            nodes.Add(newUpgradeButton.transform);

            UISprite button = newUpgradeButton.GetComponentInChildren<UISprite>();
            if (button != null)
            {
                // Set Icon and visible state
                DisplayUtils.SetItemIcon(upgradeItemId, button);
                // The test is on the selected item's quality, not on the node's. For a quality 6
                // item, every node is centered and drawn at full size and opacity, and the grid
                // offset below becomes 0. Otherwise the selected step is drawn at 100 and full
                // opacity, and the other steps at 60 and half opacity.
                if (GameMetadata.Items[itemId].Quality == 6)
                {
                    button.cachedTransform.localScale = new Vector3(100, 100, 1);
                    button.cachedTransform.localPosition = new Vector3(0, 0, button.cachedTransform.localPosition.z);
                    button.pivot = UIWidget.Pivot.Center;
                    button.alpha = 1f;
                    shouldHideLine = true;
                }
                else if (upgradeItemId == itemId)
                {
                    button.cachedTransform.localScale = new Vector3(100, 100, 1);
                    button.alpha = 1f;
                }
                else
                {
                    button.cachedTransform.localScale = new Vector3(60, 60, 1);
                    button.alpha = .5f;
                }
            }
        }

        // Position item display
        UpgradeGrid.initialOffset = new Vector2(shouldHideLine == true ? 0 : -180, UpgradeGrid.initialOffset.y);


        // Setup scrolling tween
        UpgradeGrid.objects = nodes.ToArray();
        UpgradeGrid.repositionNow = true;


        // Set UI values
        if (id < 0)
        {
            SetItem_Crafting();
        }
        else
        {
            SetItem_Owned();
        }

        // Load the new model
        if (forceReloadModel || activeItemModelId != id)
        {
            forceReloadModel = false;
            // Destroy the active item
            if (
                !isUpgrading  && 
                !isRecycling &&
                activeItemModel != null)
            {
                // When a crate or a finished craft is involved, the old model is destroyed at once
                // instead of sliding out.
                if(ItemCrateOpened ||
                    StandardCrateIsSelected ||
                    PremiumCrateIsSelected ||
                    itemFinishedCrafting) 
                {
                    itemFinishedCrafting = false;
                    Destroy(activeItemModel);
                }
                else 
                {
                    StartCoroutine(DismissActiveItemModel());
                }
            }
            activeItemModelId = id;

            // Load the new item
            ReadyToLoad = false;
            // Asset names are "Item_" plus the absolute id, with "d" added for crafting entries:
            // id -12 loads "Item_12d" and id 12 loads "Item_12".
            string itemSuffix = "Item_" + itemId;
            if (id < 0)
            {
                itemSuffix += "d";
            }

            AssetManager.LoadAsset(itemSuffix, activeItem.AssetBundleId, OnItemModelLoaded);
        }
    }

    /// <summary>
    /// The asset loader calls this static entry point. If the menu has closed, the loaded object is
    /// not handled here.
    /// </summary>
    private static void OnItemModelLoaded(GameObject obj)
    {
        if (ActiveInstance != null)
            ActiveInstance.OnItemModelLoaded_local(obj);
    }

    /// <summary>
    /// Parents the loaded model under the display object, moves it to the UI layer, and decides
    /// which animation reveals it.
    /// </summary>
    private void OnItemModelLoaded_local(GameObject obj)
    {
        // A failed load re-enables input so another item can be chosen. The stored model id
        // already names the failed item.
        if (obj == null)
        {
            DisplayUtils.LogError("WorkshopMenu.OnItemModelLoaded : Failed to load Item Id [" + Math.Abs(activeItemModelId) + "] from Asset Bundle ID [" + activeItem.AssetBundleId + "]");
            ReadyToLoad = true;
            return;
        }

        Transform modelTransform = obj.transform;
        modelTransform.parent = SelectedItemObject.transform;

        // The raycaster is pointed at the root display camera so the model can receive screen
        // input.
        ScreenRaycaster raycast = SelectedItemObject.gameObject.GetComponent<ScreenRaycaster>();
        if (raycast != null)
        {
            raycast.Cameras = new Camera[] { iDisplayManager.rootCamera.GetComponent<Camera>() };
        }

        modelTransform.localEulerAngles = Vector3.zero;
        modelTransform.localPosition = Vector3.zero;
        modelTransform.localScale = Vector3.one;
        obj.layer = LayerMask.NameToLayer("UI");
        obj.name = "Item_" + activeItemModelId;
        DisplayUtils.SetLayerRecursively(modelTransform, "UI");

        // In the upgrade branch, activeItemModel is replaced only at the end of the upgrade
        // sequence. In the other branches it is replaced here, and each branch ends with
        // ReadyToLoad set to true.
        if (isUpgrading)
        {
            StartCoroutine(PlayUpgradeStartSequence(obj));
        }
        else
        {
            activeItemModel = obj;
            if(ItemCrateOpened) 
            {
                StartCoroutine(PlayCrateOpeningSequence());
            }
            else if(disableIntro)
            {
                disableIntro = false;
                ReadyToLoad = true;
            }
            else {
                StartCoroutine(IntroActiveItemModel());
            }
        }
    }

    #endregion
    
    /// <summary>
    /// Shows the upgrade and recycle controls for an owned entry and the dust gained by recycling
    /// it.
    /// </summary>
    private void SetItem_Owned()
    {
        Item item = activeItem;

        CraftingProgressBar.gameObject.SetActive(false);


        FinishNowButton.SetActive(false);
        if (activeCraftingParticle != null)
        {
            Destroy(activeCraftingParticle.gameObject);
        }

        // When an upgrade target exists, the sell button shifts right to x 90 with a 170-wide
        // background beside the upgrade button. Otherwise it is centered at x 0 with a 220-wide
        // background.
        if (GameMetadata.Items.ContainsKey(item.UpgradeItem))
        {
            UpgradeButton.SetActive(true);
            Transform trans = SellButton.transform;
            trans.localPosition = new Vector3(90, trans.localPosition.y, trans.localPosition.z);
            trans = SellButtonBG.transform;
            trans.localScale = new Vector3(170, trans.localScale.y, trans.localScale.z);
            BaseInfo_1.text = "upgrade for max effect!";
        }
        else
        {
            UpgradeButton.SetActive(false);
            Transform trans = SellButton.transform;
            trans.localPosition = new Vector3(0, trans.localPosition.y, trans.localPosition.z);
            trans = SellButtonBG.transform;
            trans.localScale = new Vector3(220, trans.localScale.y, trans.localScale.z);
            BaseInfo_1.text = "maximum upgrade reached!";
        }

        SellButton.gameObject.SetActive(true);
        BaseInfo_2.text = "don't need it? recycle it!";
        SellValue.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.UP) + "+" + item.DustValue;
    }

    /// <summary>
    /// Switches the panel to crafting mode, adds the progress particle if none is present, and
    /// fills the bar immediately instead of waiting for the next poll.
    /// </summary>
    private void SetItem_Crafting()
    {
        FinishNowButton.SetActive(true);
        UpgradeButton.SetActive(false);
        SellButton.SetActive(false);
        if (activeCraftingParticle == null)
        {
            activeCraftingParticle = DisplayUtils.LoadUIParticle("Workshop_UpgradeProgress", SelectedItemContainer.transform.parent, new Vector3(-134.582f, 0, 600));
        }

        BaseInfo_1.text = "creating items takes time..";
        BaseInfo_2.text = "don't want to wait?";
        CraftingProgressText.enabled = true;
        CraftingProgressBar.gameObject.SetActive(true);

        UpdateCraftingProgress();
    }

    /// <summary>
    /// Only opens the upgrade dialog. The result comes back through Account.OnItemUpgraded.
    /// </summary>
    public void UpgradeButtonPressed(int id)
    {
        int itemId = Math.Abs(id);
        if(!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("WorkshopMenu.UpgradeButtonPressed : Invalid Item ID [" + itemId + "]");
            return;
        }

        ModalUpgradeItem.Show(GameMetadata.Items[itemId]);

    }

    /// <summary>
    /// The dialog calls OnItemRecycled when it finishes, which starts the recycle animation.
    /// </summary>
    public void SellButtonPressed(int id)
    {
        int itemId = Math.Abs(id);
        if(!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("WorkshopMenu.SellButtonPressed : Invalid Item ID [" + itemId + "]");
            return;
        }

        ModalRecycleItem.Show(GameMetadata.Items[itemId], OnItemRecycled);

    }
    
    private void OnItemRecycled()
    {
        // Play Sell Sequence
        StartCoroutine(PlayRecycleSequence());
    }

    /// <summary>
    /// Only when the account accepts the finish does the item get queued as the positive (owned)
    /// selection, marked for immediate model replacement, and given the finish animation.
    /// </summary>
    public void FinishNowButtonPressed(int id)
    {
        int itemId = Math.Abs(id);
        if(!GameMetadata.Items.ContainsKey(itemId))
        {
            DisplayUtils.LogError("WorkshopMenu.FinishNowButtonPressed : Invalid Item ID [" + itemId + "]");
            return;
        }

        if (Account.FinishCraftingItem(itemId))
        {
            AutoScrollToTarget = true;
            DefaultSelection = itemId;
            itemFinishedCrafting = true;
            StartCoroutine(PlayUpgradeFinishSequence());
        }
    }
    
    #region Crates

    /// <summary>
    /// Switches the detail area to the standard crate. It fills the cost and title, points
    /// CrateObject and the craft button at the standard purchase, slides any shown model away, and
    /// fills up to three preview slots from items of quality 3 to 4.
    /// </summary>
    public void StandardCrateSelected()
    {
        // Reselecting the crate that is already selected does nothing.
        if(StandardCrateIsSelected)
        {
            return;
        }
        if(PremiumCrateIsSelected) 
        {
            StartCoroutine(DismissPremiumCrate());
        }
        
        if(activeCraftingParticle != null)
        {
            Destroy(activeCraftingParticle.gameObject);
        }
        
        CrateCost.text = String.Format("{0}25",DisplayUtils.GetCurrencyIcon(CurrencyTypes.SP));
        CrateTitle.text = "[dddddd]Standard";
        CrateDescription.text = "³⁴⁵⁶";
        CraftButton._TYPE = "purchaseStandardCrate";
        CrateObject = StandardCrateObject;
        CrateObjectContainer = StandardCrateObjectContainer;
        // The crate replaces the model, so the next item selection must load a model even when its
        // id is unchanged.
        forceReloadModel = true;
        StandardCrateIsSelected = true;
        PremiumCrateIsSelected = false;
        RandomCratePanel.SetActive(true);
        RandomCratePanel_Overlay.SetActive(true);
        SelectedPanel.SetActive(false);
        CraftingProgressBar.gameObject.SetActive(false);

        CrateObjectContainer.SetActive(true);
        StartCoroutine(DismissActiveItemModel());
        if(selectedNode != null)
            selectedNode.SetSelected(false);
        selectedNode = StandardCrate;
        StandardCrate.SetSelected(true);

        // Select 1, 2, or 3 loot items
        List<Item> validLootItems = new List<Item>();
        foreach(Item o in GameMetadata.Items.Values) 
        {
            if(o.Quality >= 3 && o.Quality <= 4) 
            {
                validLootItems.Add(o);
            }
        }

        List<Item> selectedItems = new List<Item>();
        while(validLootItems.Count > 0) {
            int index = MathUtils.GetRandomInt(0, validLootItems.Count);
            selectedItems.Add(validLootItems[index]);
            validLootItems.RemoveAt(index);
        }
        // Empty slots have their icons hidden. The first slot is selected so the name and
        // description are filled in.
        if(selectedItems.Count > 0) 
        {
            PotentialItem1_Icon.enabled=true;
            DisplayUtils.SetItemIcon(selectedItems[0].ID, PotentialItem1_Icon);
            PotentialItem1._ID = selectedItems[0].ID;
            PotentialItemNodeSelected(PotentialItem1);
        }
        else {
            PotentialItem1_Icon.enabled=false;
        }
        if(selectedItems.Count > 1) 
        {
            PotentialItem2_Icon.enabled=true;
            DisplayUtils.SetItemIcon(selectedItems[1].ID, PotentialItem2_Icon);
            PotentialItem2._ID = selectedItems[1].ID;
        }
        else {
            PotentialItem2_Icon.enabled = false;
        }
        if(selectedItems.Count > 2) 
        {
            PotentialItem3_Icon.enabled=true;
            DisplayUtils.SetItemIcon(selectedItems[2].ID, PotentialItem3_Icon);
            PotentialItem3._ID = selectedItems[2].ID;
        }
        else {
            PotentialItem3_Icon.enabled = false;
        }

        // Animate crate in
        TweenPosition tp = TweenPosition.Begin(CrateObject, 0.25f, Vector3.zero);
        tp.to = Vector3.zero;
        tp.from = Vector3.up * 1000f;
        tp.method = UITweener.Method.EaseOut;
    }

    /// <summary>
    /// Same steps as the standard crate, with the premium cost and title and a candidate pool of
    /// quality 5 to 6.
    /// </summary>
    public void PremiumCrateSelected()
    {
        if(PremiumCrateIsSelected)
            return;
        if(StandardCrateIsSelected) {
            StartCoroutine(DismissStandardCrate());
        }
        if(activeCraftingParticle != null)
        {
            Destroy(activeCraftingParticle.gameObject);
        }
        CrateCost.text = String.Format("{0}200",DisplayUtils.GetCurrencyIcon(CurrencyTypes.SP));
        CrateTitle.text = "[aaffaa]Premium";
        CrateDescription.text = "⁵⁶⁷⁸";
        CraftButton._TYPE = "purchasePremiumCrate";
        CrateObject = PremiumCrateObject;
        CrateObjectContainer = PremiumCrateObjectContainer;
        forceReloadModel = true;
        StandardCrateIsSelected = false;
        PremiumCrateIsSelected = true;
        RandomCratePanel.SetActive(true);
        RandomCratePanel_Overlay.SetActive(true);
        SelectedPanel.SetActive(false);
        CraftingProgressBar.gameObject.SetActive(false);
        
        CrateObjectContainer.SetActive(true);
        StartCoroutine(DismissActiveItemModel());
        if(selectedNode != null)
            selectedNode.SetSelected(false);
        selectedNode = PremiumCrate;
        selectedNode.SetSelected(true);
        

        // Select 1, 2, or 3 loot items
        List<Item> validLootItems = new List<Item>();
        foreach(Item o in GameMetadata.Items.Values) 
        {
            if(o.Quality >= 5 && o.Quality <= 6) 
            {
                validLootItems.Add(o);
            }
        }

        List<Item> selectedItems = new List<Item>();
        while(validLootItems.Count > 0) {
            int index = MathUtils.GetRandomInt(0, validLootItems.Count);
            selectedItems.Add(validLootItems[index]);
            validLootItems.RemoveAt(index);
        }
        if(selectedItems.Count > 0) 
        {
            PotentialItem1_Icon.enabled=true;
            DisplayUtils.SetItemIcon(selectedItems[0].ID, PotentialItem1_Icon);
            PotentialItem1._ID = selectedItems[0].ID;
            PotentialItemNodeSelected(PotentialItem1);
        }
        else {
            PotentialItem1_Icon.enabled=false;
        }
        if(selectedItems.Count > 1) 
        {
            PotentialItem2_Icon.enabled=true;
            DisplayUtils.SetItemIcon(selectedItems[1].ID, PotentialItem2_Icon);
            PotentialItem2._ID = selectedItems[1].ID;
        }
        else {
            PotentialItem2_Icon.enabled = false;
        }
        if(selectedItems.Count > 2) 
        {
            PotentialItem3_Icon.enabled=true;
            DisplayUtils.SetItemIcon(selectedItems[2].ID, PotentialItem3_Icon);
            PotentialItem3._ID = selectedItems[2].ID;
        }
        else {
            PotentialItem3_Icon.enabled = false;
        }

        
        // Animate crate in
        TweenPosition tp = TweenPosition.Begin(CrateObject, 0.25f, Vector3.zero);
        tp.to = Vector3.zero;
        tp.from = Vector3.up * 1000f;
        tp.method = UITweener.Method.EaseOut;
    }

    #endregion

    #region Coroutines

    /// <summary>
    /// Reads the live crafting record for the selected item and updates the remaining time, the bar
    /// and the finish-now cost. It is called from SetItem_Crafting and from the polling routine.
    /// </summary>
    private void UpdateCraftingProgress()
    {
        ItemData item = Account.Items[activeItem.ID];
        CraftingProgressText.text = DisplayUtils.ConvertSecondsToTimeString(item.CraftingTimeRemaining);

        // Fraction of crafting time still left. With 30 of 120 seconds remaining, percent is 0.25
        // and the bar shows 0.75. A zero CraftingTimeCost gives a non-finite result.
        float percent = (float)item.CraftingTimeRemaining / (float)activeItem.CraftingTimeCost;
        // A value of zero or less means the crafting time has run out, and this branch runs the
        // finish sequence instead of updating the bar.
        if (percent <= 0)
        {
            StartCoroutine(PlayUpgradeFinishSequence());
        }
        else
        {
            CraftingProgressBar.sliderValue = 1 - percent;
            // The cost number comes before the currency icon here, while the crate costs put the
            // icon first.
            FinishNowCost.text = item.FinishCraftingCost + DisplayUtils.GetCurrencyIcon(CurrencyTypes.SP);
        }
    }

    /// <summary>
    /// The model is captured locally so a later reassignment of activeItemModel does not redirect
    /// this routine. Input is re-enabled when the 0.25-second drop-in ends.
    /// </summary>
    private IEnumerator IntroActiveItemModel()
    {
        GameObject item = activeItemModel; // Ensure reference is copied to routine

        // Animate item in
        TweenPosition tp = TweenPosition.Begin(item, 0.25f, Vector3.zero);
        tp.to = Vector3.zero;
        tp.from = Vector3.up * 1000f;
        tp.method = UITweener.Method.EaseOut;
        yield return new WaitForSeconds(.25f);

        ReadyToLoad = true;
    }

    /// <summary>
    /// Slides the captured model 1000 units down and destroys it after the tween. When Begin
    /// returns null, the object is destroyed after one frame.
    /// </summary>
    private IEnumerator DismissActiveItemModel()
    {
        GameObject item = activeItemModel; // Ensure reference is copied to routine

        // Animate item out
        TweenPosition tp = TweenPosition.Begin(item, 0.25f, Vector3.zero);
        if(tp != null) {
            tp.from = Vector3.zero;
            tp.to = Vector3.up * -1000f;
            tp.method = UITweener.Method.EaseIn;
            yield return new WaitForSeconds(.25f);
        }
        yield return null;
        Destroy(item);
    }
    
    /// <summary>
    /// Runs until the component stops, updating the bar every 0.3 seconds only while the selected
    /// item is crafting.
    /// </summary>
    private IEnumerator UpdateCraftingProgress_Routine()
    {
        while (true)
        {
            if (activeItem != null && Account.IsCraftingItem(activeItem.ID))
            {
                UpdateCraftingProgress();
            }

            yield return new WaitForSeconds(.3f);
        }
    }

    /// <summary>
    /// Crossfades from the old model to the newly loaded one. It fades through SetOpacity, moves
    /// the new model from 10000 units off to the left into place, plays start and progress
    /// particles, and pops the progress bar and finish button in from scale 0.01. At the end the
    /// old model is destroyed and the new one becomes activeItemModel.
    /// </summary>
    private IEnumerator PlayUpgradeStartSequence(GameObject newModel)
    {
        ReadyToLoad = false;
        newItemModel = newModel;

        BaseInfo_1.gameObject.SetActive(false);
        BaseInfo_2.gameObject.SetActive(false);
        FinishNowButton.SetActive(false);
        CraftingProgressBar.gameObject.SetActive(false);

        SetOpacity(activeItemModel, 1f);
        // SetOpacity writes 1 minus the value, so -1 gives a Fresnel intensity of 2 and 1 gives 0.
        SetOpacity(newItemModel, -1f);

        Transform newItemTransform = newItemModel.transform;
        Transform activeItemTransform = activeItemModel.transform;

        float offset = 10000;
        newItemTransform.localPosition = new Vector3(-offset, -.5f, 0);

        yield return new WaitForSeconds(.1f);
        DisplayUtils.LoadUIParticle("Workshop_UpgradeStart", activeItemTransform.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));
        if (activeCraftingParticle == null)
        {
            activeCraftingParticle = DisplayUtils.LoadUIParticle("Workshop_UpgradeProgress", newItemTransform.parent.parent.parent, new Vector3(-134.582f, 0, 600));
        }
        yield return new WaitForSeconds(.25f);

        SetOpacity(activeItemModel, -1);
        SetOpacity(newItemModel, 1);

        newItemTransform.localPosition = new Vector3(0, -.5f, 0);
        activeItemTransform.localPosition = new Vector3(-offset, -.5f, 0);
        BaseInfo_1.gameObject.SetActive(true);
        BaseInfo_2.gameObject.SetActive(true);
        FinishNowButton.SetActive(true);
        CraftingProgressBar.gameObject.SetActive(true);
        FinishNowButton.transform.localScale = new Vector3(.01f, .01f, 1);
        CraftingProgressBar.transform.localScale = new Vector3(.01f, .01f, 1);
        iTween.ScaleTo(CraftingProgressBar.gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutQuad, "time", .2f));
        yield return new WaitForSeconds(.1f);
        iTween.ScaleTo(FinishNowButton, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeOutQuad, "time", .2f));
        yield return new WaitForSeconds(.2f);


        Destroy(activeItemModel);
        activeItemModel = newItemModel;

        ReadyToLoad = true;
        isUpgrading = false;
    }

    /// <summary>
    /// Plays the completion sound and particle and destroys the current model after 0.1 seconds. It
    /// then forces a reload without the intro and rebuilds the list.
    /// </summary>
    private IEnumerator PlayUpgradeFinishSequence()
    {
        ReadyToLoad = false;

        SoundManager.ExecuteSoundEvent("ItemFinishedCrafting");
        SellButton.SetActive(false);
        UpgradeButton.SetActive(false);
        FinishNowButton.SetActive(false);

        Transform container = SelectedItemContainer.transform;
        container.localEulerAngles = Vector3.zero;
        DisplayUtils.LoadUIParticle("Workshop_UpgradeComplete", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));

        yield return new WaitForSeconds(.1f);
        Destroy(activeItemModel);
        yield return new WaitForSeconds(.3f);

        ReadyToLoad = true;
        SellButton.SetActive(true);
        UpgradeButton.SetActive(true);
        FinishNowButton.SetActive(true);
        // These two flags make the rebuild's selection load the new model even if its id is
        // unchanged, and show it without the drop-in tween.
        forceReloadModel = true;
        disableIntro = true;
        ItemsModified();

    }
    
    /// <summary>
    /// Plays the recycle sound and particle and destroys the model. It then restores the controls
    /// for the stored entry type and rebuilds the list. isRecycling blocks input and model
    /// destruction in SetActiveItem until the sequence ends.
    /// </summary>
    private IEnumerator PlayRecycleSequence()
    {
        isRecycling = true;

        SoundManager.ExecuteSoundEvent("ItemRecycled");
        SellButton.SetActive(false);
        UpgradeButton.SetActive(false);
        FinishNowButton.SetActive(false);

        Transform container = SelectedItemContainer.transform;
        container.localEulerAngles = Vector3.zero;
        DisplayUtils.LoadUIParticle("Workshop_RecycleDust", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));

        yield return new WaitForSeconds(.1f);
        Destroy(activeItemModel);
        yield return new WaitForSeconds(.3f);

        ReadyToLoad = true;
        isRecycling = false;
        if(activeItemModelId > 0){
            SetItem_Owned();
        }
        else 
        {
            SetItem_Crafting();
        }
        activeItemModelId = -1;

        ItemsModified();
    }

    /// <summary>
    /// Hides the newly loaded model while the crate plays an opening animation, particle and sound
    /// chosen by item quality. It then reveals the model, resets the crate to its idle pose, hides
    /// the crate and clears the crate flags.
    /// </summary>
    private IEnumerator PlayCrateOpeningSequence()
    {
        activeItemModel.SetActive(false);
        SellButton.SetActive(false);
        UpgradeButton.SetActive(false);
        FinishNowButton.SetActive(false);

        // Items above quality 3 also shake the whole menu for 1.3 seconds.
        if(activeItem.Quality > 3)
        {
            iTween.ShakePosition(this.gameObject, new Vector3(0.05f, 0.05f, 0), 1.3f);
        }

        Transform container = SelectedItemContainer.transform;
        container.localEulerAngles = Vector3.zero;
        switch(activeItem.Quality) 
        {
            case 2:
                CrateObject.animation.Play("open_01");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));
                SoundManager.ExecuteSoundEvent("CrateOpened_1");
                yield return new WaitForSeconds(.3f);
                break;
            case 3:
                CrateObject.animation.Play("open_02");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl2", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));
                SoundManager.ExecuteSoundEvent("CrateOpened_2");
                yield return new WaitForSeconds(.5f);
                break;
            case 4:
                CrateObject.animation.Play("open_03");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl3", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));
                SoundManager.ExecuteSoundEvent("CrateOpened_3");
                yield return new WaitForSeconds(1.0f);
                break;
            case 5:
                CrateObject.animation.Play("open_04");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl4", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));
                SoundManager.ExecuteSoundEvent("CrateOpened_4");
                yield return new WaitForSeconds(1.0f);
                break;
            // Quality 6 reuses the quality 5 animation but has its own particle and sound.
            // Qualities outside 2 to 6 fall back to the quality 2 effects.
            case 6:
                CrateObject.animation.Play("open_04");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl5", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));
                SoundManager.ExecuteSoundEvent("CrateOpened_5");
                yield return new WaitForSeconds(1.0f);
                break;
            default:
                CrateObject.animation.Play("open_01");
                DisplayUtils.LoadUIParticle("Workshop_BoxOpen_Lvl1", container.parent.parent.parent, new Vector3(-134.582f, 0, 309.5f));
                SoundManager.ExecuteSoundEvent("CrateOpened_1");
                yield return new WaitForSeconds(.3f);
                break;
        }
        yield return new WaitForSeconds(.1f);
        
        activeItemModel.SetActive(true);

        yield return new WaitForSeconds(.3f);
        // Sample applies the idle pose at once, so the crate is reset before its container is
        // hidden.
        CrateObject.animation.Play("idle_01");
        CrateObject.animation.Sample();
        CrateObjectContainer.SetActive(false);
        
        // Reset the crate flags
        ItemCrateOpened = false;
        StandardCrateIsSelected = false;
        PremiumCrateIsSelected = false;
        
        ReadyToLoad = true;
                
        // A positive stored id restores the owned controls, and any other value restores the
        // crafting controls.
        if(activeItemModelId > 0){
            SetItem_Owned();
        }
        else 
        {
            SetItem_Crafting();
        }
    }

    /// <summary>
    /// Slides the standard crate 1000 units down over 0.25 seconds. Its selected flag stays true
    /// until the tween ends and the container hides.
    /// </summary>
    private IEnumerator DismissStandardCrate()
    {
        TweenPosition tp = TweenPosition.Begin(StandardCrateObject, 0.25f, Vector3.zero);
        tp.from = Vector3.zero;
        tp.to = Vector3.up * -1000f;
        tp.method = UITweener.Method.EaseIn;
        yield return new WaitForSeconds(.25f);

        StandardCrateIsSelected = false;
        StandardCrateObjectContainer.SetActive(false);
    }
    /// <summary>
    /// Premium counterpart of the standard crate dismissal, with the same timing and flag handling.
    /// </summary>
    private IEnumerator DismissPremiumCrate()
    {
        TweenPosition tp = TweenPosition.Begin(PremiumCrateObject, 0.25f, Vector3.zero);
        tp.from = Vector3.zero;
        tp.to = Vector3.up * -1000f;
        tp.method = UITweener.Method.EaseIn;
        yield return new WaitForSeconds(.25f);
        
        PremiumCrateIsSelected = false;
        PremiumCrateObjectContainer.SetActive(false);
    }

    #endregion

    /// <summary>
    /// For each skinned mesh with the shader property, writes 1 minus value: value 1 gives 0 and
    /// value -1 gives 2. A null object is ignored.
    /// </summary>
    private void SetOpacity(GameObject obj, float value)
    {
        if (obj == null)
            return;
        
        SkinnedMeshRenderer[] objs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer o in objs)
        {
            if (o.material.HasProperty("_Fresnel_Trans_Intensity"))
            {
                o.material.SetFloat("_Fresnel_Trans_Intensity", 1-value);
            }
        }
    }

    /// <summary>
    /// Enables or disables every skinned mesh renderer under the object; a null object is ignored.
    /// </summary>
    private void SetVisiblity(GameObject obj, bool isVisible)
    {
        if (obj == null)
            return;

        SkinnedMeshRenderer[] objs = obj.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer o in objs)
        {
            o.enabled = isVisible;
        }
    }

    #region PotentialItems

    /// <summary>
    /// The highlight moves to the node before its id is checked, so an invalid id still shows as
    /// selected but the text stays unchanged.
    /// </summary>
    public void PotentialItemNodeSelected(iSelectableButton node)
    {
        if(selectedPotentialItem != null)
            selectedPotentialItem.SetSelected(false);

        selectedPotentialItem = node;
        selectedPotentialItem.SetSelected(true);

        if(!GameMetadata.Items.ContainsKey(node._ID))
        {
            DisplayUtils.LogError("WorkshopMenu.PotentialItemNodeSelected: Invalid Item Id[" + node._ID + "]");
            return;
        }
        Item item = GameMetadata.Items[node._ID];
        PotentialItemName.text = item.Name;
        PotentialItemDescription.text = item.Description;
    }
    #endregion
        
    /// <summary>
    /// On success input is blocked. RebuildWorkshop sets ReadyToLoad back to true when it picks a
    /// node, so the resulting selection can still load.
    /// </summary>
    private void PurchaseStandardItemCrate()
    {
        if (Account.PurchaseWorkshopStandardCrate())
        {
            ReadyToLoad = false;
        }
    }

    /// <summary>
    /// Premium purchase, with the same input blocking as the standard crate.
    /// </summary>
    private void PurchasePremiumItemCrate()
    {
        if (Account.PurchaseWorkshopPremiumCrate())
        {
            ReadyToLoad = false;
        }
    }

    /// <summary>
    /// Only queues state for an open menu. The next rebuild selects the crate's item and scrolls to
    /// it, and its model load then plays the crate-opening sequence instead of the intro.
    /// </summary>
    public static void RemoteOpenCrate(TreasureChest crate)
    {
        // Do nothing if the Menu is not active
        if(ActiveInstance == null)
            return;

        if(!GameMetadata.Items.ContainsKey(crate.Item))
        {
            DisplayUtils.LogError("WorkshopMenu.OpenMysteryCrate: Invalid Item ID["+crate.Item+"]");
            return;
        }
        
        ItemCrateOpened = true;
        AutoScrollToTarget = true;
        DefaultSelection = crate.Item;
    }


    #region Button Events
    
    /// <summary>
    /// Routes presses by the button's type string. The crate craft button's type is switched by the
    /// crate selection methods. Unknown types still play the click sound.
    /// </summary>
    public override void ButtonPressed(iButton button)
    {
        if(!ReadyToLoad)
        {
            // this prevents plays from spamming different buttons while another button 
            // is in progress which triggers a large number of issues
            return;
        }
        if(isUpgrading)
        {
            // ignore input while an upgrade is in progress
            return;
        }
        if(isRecycling)
        {
            // ignore input while recycling is in progress
            return;
        }

        // Play any click sound if one has been set
        SoundManager.ExecuteSoundEvent("MenuClick");

        switch(button._TYPE)
        {
            case "itemNode":
                ItemNodeSelected((iSelectableButton)button);
                break;
            
            case "potentialItem":
                PotentialItemNodeSelected((iSelectableButton)button);
                break;
            
            case "sell":
                // These three actions act on the currently shown item; the handlers strip any sign
                // from the id.
                SellButtonPressed(activeItem.ID);
                break;

            case "upgrade":
                UpgradeButtonPressed(activeItem.ID);
                break;

            case "finishNow":
                FinishNowButtonPressed(activeItem.ID);
                break;

            case "standardCrate":
                StandardCrateSelected();
                break;

            case "premiumCrate":
                PremiumCrateSelected();
                break;

            case "purchaseStandardCrate":
                PurchaseStandardItemCrate();
                break;

            case "purchasePremiumCrate":
                PurchasePremiumItemCrate();
                break;

            case "barracks":
                BarracksMenu.Show();
                break;

            case "backButton":
                MainMenu.Show();
                break;
        }
    }

    /// <summary>
    /// A context press behaves exactly like a normal press.
    /// </summary>
    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }

    #endregion
}
