/*
 * Runs an animated admin modal that builds a treasure chest of currencies, crates, one optional
 * item and one optional battle boost, and sends it to a chosen account. Show stores the target
 * account in a static field and asks UI_Menu to display the modal, and Awake then reads that id,
 * hides the node templates and starts the slide-in. Every main-panel handler is ignored until
 * OpenSequence sets isReady. The two selector panels build their icon grids lazily from
 * GameMetadata and keep the tapped node. OnConfirmTapped validates all eight fields, assembles
 * AdminChestData from them and the selected nodes, hands it to GameOperations and starts the
 * slide-out.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalAdminChest : UI_Menu
{
    #region Attributes
    /// <summary>
    /// Faded in to 0.8 alpha on open and back to 0 on close.
    /// </summary>
    public GameObject Background;
    /// <summary>
    /// Main panel that slides in; it is also deactivated while a selector panel is shown.
    /// </summary>
    public GameObject Content;

    public GameObject SelectItemPanel;
    public GameObject SelectBattleBoostPanel;

    /// <summary>
    /// Hidden in Awake and cloned for each grid node; its parent counts as the grid, so the
    /// template itself is always one of that parent's children.
    /// </summary>
    public GameObject ItemTemplate;
    public GameObject BattleBoostTemplate;

    /// <summary>
    /// Each of these eight fields must hold a whole number of zero or more before ConfirmInputs
    /// lets a chest be sent.
    /// </summary>
    public InputField GemsInput;
    public InputField GoldInput;
    public InputField OrbsInput;
    public InputField TokensInput;
    public InputField StandardItemCrateInput;
    public InputField PremiumItemCrateInput;
    public InputField StandardCharacterCrateInput;
    public InputField PremiumCharacterCrateInput;

    public LocalizedText Info;

    /// <summary>
    /// Shows the icon of the confirmed item on the main panel; it is only set by
    /// OnConfirmItemTapped.
    /// </summary>
    public RawImage SelectedItemIcon;
    public RawImage SelectedBattleBoostIcon;

    /// <summary>
    /// Last tapped grid nodes; null means nothing is picked, which OnConfirmTapped sends as id 0.
    /// </summary>
    private GameObject targetBoostNode = null;
    private GameObject targetItemNode = null;

    /// <summary>
    /// Set in Awake; the handlers compare it with this to ignore taps on any other instance.
    /// </summary>
    private static ModalAdminChest ActiveInstance = null;

    /// <summary>
    /// False while a tween sequence is running, so taps arriving mid-animation are dropped.
    /// </summary>
    private bool isReady = false;
    /// <summary>
    /// Static because Show sets it before any instance exists; Awake and OnConfirmTapped read it
    /// later.
    /// </summary>
    private static int TargetAccountId;
    #endregion

    #region Show/Hide Functions
    public static void Show(int targetAccountId)
    {
        // Stored before the visibility check, so it is updated even when the call then returns
        // without displaying anything.
        TargetAccountId = targetAccountId;

        // Make sure we don't already have an instance visible
        if (ActiveInstance != null)
            return;

        // The new instance's Awake reads TargetAccountId for the info text, which is why the id is
        // stored first.
        UI_Menu.Display("ModalAdminChest");
    }

    public static void Hide()
    {
        // Make sure we have an instance visible
        if (ActiveInstance == null)
            return;

        // Close is immediate here, with no slide-out, unlike the Confirm and Cancel buttons.
        ActiveInstance.Close();
    }
    #endregion

    #region Initialization
    protected override void Awake()
    {
        // Perform initialization operations
        base.Awake();

        // Store singleton instance for external reference
        ActiveInstance = this;

        // Hide both node templates
        ItemTemplate.SetActive(false);
        // Templates are hidden so they never show as a selectable node; each clone is reactivated
        // in its Create method.
        BattleBoostTemplate.SetActive(false);

        // The account id fills the localized info string, so the header names the account
        // receiving the chest.
        Info.SetText(Localization.CommonStrings.Admin_Chest_Info, TargetAccountId);

        // Show the main panel
        ShowMain();

        // Hide the background and kick offscreen
        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        // Parks the content two screen heights above its rest position, e.g. y = 2160 on a
        // 1080-pixel-high screen, so OpenSequence can slide it down to zero.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);

        // Begin the opening sequence
        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Timeline: the background fade runs 0 to 0.25 s, the slide starts at 0.2 s and lasts 0.3 s,
    /// and input is enabled after about 0.5 s.
    /// </summary>
    private IEnumerator OpenSequence()
    {
        isReady = false;
        // Uses scaled time through WaitForSeconds, so a paused time scale would hold the modal
        // unready.
        LeanTween.alpha(Background.gameObject, 0.8f, 0.25f);
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f)
            .setEase(LeanTweenType.easeOutQuad);
        yield return new WaitForSeconds(0.3f);
        // From here on the input, confirm and cancel handlers respond.
        isReady = true;
    }
    /// <summary>
    /// Reverse of OpenSequence: slide down off screen, fade the background, then Close after about
    /// 0.5 s.
    /// </summary>
    private IEnumerator CloseSequence()
    {
        // Cleared first so a second Confirm or Cancel tap during the slide-out is ignored, which
        // prevents a duplicate send.
        isReady = false;
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f)
            .setEase(LeanTweenType.easeInQuad);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);
        yield return new WaitForSeconds(0.3f);
        Close();
    }
    #endregion

    #region Handling Functions
    /// <summary>
    /// Checks the fields in a fixed order (gems, gold, orbs, tokens, then the four crate counts)
    /// and stops at the first bad one with an alert, so only one error shows per attempt.
    /// </summary>
    private bool ConfirmInputs()
    {
        int value = 0;
        // value is reused for every field; only its sign is checked, and OnConfirmTapped parses
        // the text again when building the chest.
        bool valid = false;

        // Test Gems Input
        valid = int.TryParse(GemsInput.text, out value);
        if (!valid)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Enter_Number_For_Gems), string.Empty);
            // The bad field is reset to a single space, which also fails TryParse, so the user
            // must type a new number before the next attempt passes.
            GemsInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Select_Positive_Gems));
            GemsInput.text = " ";
            return false;
        }

        // Test Gold Input
        valid = int.TryParse(GoldInput.text, out value);
        if (!valid)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Enter_Number_For_Gold));
            GoldInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Select_Positive_Gold));
            GoldInput.text = " ";
            return false;
        }

        // Test Orbs Input
        valid = int.TryParse(OrbsInput.text, out value);
        if (!valid)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Enter_Number_For_Orbs));
            OrbsInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Select_Positive_Orbs));
            OrbsInput.text = " ";
            return false;
        }

        // Test Tokens Input
        valid = int.TryParse(TokensInput.text, out value);
        if (!valid)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Enter_Number_For_Tokens));
            TokensInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.You_Must_Select_Positive_Tokens));
            TokensInput.text = " ";
            return false;
        }

        // Test Standard Item Crate Input
        valid = int.TryParse(StandardItemCrateInput.text, out value);
        if (!valid)
        {
            // The four crate checks show fixed English text where the currency checks use
            // localized strings.
            ModalPushAlert.ShowAlert("You must enter a valid Standard Item Crate number.");
            StandardItemCrateInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert("You must select a Standard Item Crate value greater than or equal to 0.");
            StandardItemCrateInput.text = " ";
            return false;
        }

        // Test Premium Item Crate Input
        valid = int.TryParse(PremiumItemCrateInput.text, out value);
        if (!valid)
        {
            ModalPushAlert.ShowAlert("You must enter a valid Premium Item Crate number.");
            PremiumItemCrateInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert("You must select a Premium Item Crate value greater than or equal to 0.");
            PremiumItemCrateInput.text = " ";
            return false;
        }

        // Test Standard Character Crate Input
        valid = int.TryParse(StandardCharacterCrateInput.text, out value);
        if (!valid)
        {
            ModalPushAlert.ShowAlert("You must enter a valid Standard Character Crate number.");
            StandardCharacterCrateInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert("You must select a Standard Character Crate value greater than or equal to 0.");
            StandardCharacterCrateInput.text = " ";
            return false;
        }

        // Test Premium Character Crate Input
        valid = int.TryParse(PremiumCharacterCrateInput.text, out value);
        if (!valid)
        {
            ModalPushAlert.ShowAlert("You must enter a valid Premium Character Crate number.");
            PremiumCharacterCrateInput.text = " ";
            return false;
        }
        else if (value < 0)
        {
            ModalPushAlert.ShowAlert("You must select a Premium Character Crate value greater than or equal to 0.");
            PremiumCharacterCrateInput.text = " ";
            return false;
        }

        // Reached only when all eight fields parse to values of zero or more.
        return true;
    }
    #endregion

    #region Panel Functions
    /// <summary>
    /// Restores the main panel and hides both selectors; called from Awake and after a selection is
    /// confirmed.
    /// </summary>
    public void ShowMain()
    {
        // Toggle main panel
        Content.SetActive(true);

        // Toggle other panels
        SelectBattleBoostPanel.SetActive(false);
        SelectItemPanel.SetActive(false);
    }

    public void ShowBattleBoostSelector()
    {
        // Hide main panel
        Content.SetActive(false);

        // Toggle battle boost panel
        SelectBattleBoostPanel.SetActive(true);

        // Hide other panels
        SelectItemPanel.SetActive(false);

        // Reset current selected boost node
        targetBoostNode = null;

        // Load battle boosts if we haven't already
        if (BattleBoostTemplate.transform.parent.childCount <= 1)
        {
            // Node id 0 is added first; picking it yields the same BattleBoost value as picking
            // nothing.
            CreateBattleBoostNode(0);
            foreach (var boost in GameMetadata.BattleBoosts.Keys)
                CreateBattleBoostNode(boost);
        }
    }

    public void ShowItemSelector()
    {
        // Hide main panel
        Content.SetActive(false);

        // Hide other panels
        SelectBattleBoostPanel.SetActive(false);

        // Toggle item panel
        SelectItemPanel.SetActive(true);

        // Reset current selected item node
        targetItemNode = null;

        // Load items if we haven't already
        if (ItemTemplate.transform.parent.childCount <= 1)
        {
            CreateItemNode(0);
            var sorted = GameMetadata.Items.Values.ToList();
            // The comparison is reversed (y against x), so the highest quality comes first, e.g.
            // quality 3 before quality 1.
            sorted.Sort((x, y) =>
            {
                return y.Quality.CompareTo(x.Quality);
            });
            foreach (var item in sorted)
            {
                // Null entries get no node.
                if (item == null)
                    continue;
                CreateItemNode(item.ID);
            }
        }
    }
    #endregion

    #region Node Functions

    /// <summary>
    /// Clones the boost template, puts the clone under the same parent so it joins the grid, and
    /// tags it with the boost id that the tap and confirm handlers read back through GetId.
    /// </summary>
    private Transform CreateBattleBoostNode(int id)
    {
        // Use the template to create and store a new node
        var node = Instantiate(BattleBoostTemplate);
        // The clone inherits the template's inactive state, so it must be activated to be visible.
        node.SetActive(true);
        Transform trans = node.transform;
        Transform template = BattleBoostTemplate.transform;
        trans.SetParent(template.parent);
        // Copies the template's local position and scale, because reparenting alone does not match
        // them.
        trans.localPosition = template.localPosition;
        trans.localScale = template.localScale;
        node.SetId(id);
        // Set the node's image based on the boost's data
        DisplayUtils.SetBattleBoostIcon(id, trans.GetComponentInChildren<RawImage>(), false);

        return trans;
    }

    /// <summary>
    /// Same cloning steps as CreateBattleBoostNode, using the item template and item icon.
    /// </summary>
    private Transform CreateItemNode(int id)
    {
        // Use the template to create and store a new node
        var node = Instantiate(ItemTemplate);
        node.SetActive(true);
        Transform trans = node.transform;
        Transform template = ItemTemplate.transform;
        trans.transform.SetParent(template.parent);
        trans.transform.localPosition = template.localPosition;
        trans.transform.localScale = template.localScale;
        node.SetId(id);
        // Set the node's image based on the item's data
        DisplayUtils.SetItemIcon(id, trans.GetComponentInChildren<RawImage>(), false);

        return trans;
    }

    /// <summary>
    /// Marks selection by turning child Image components named "Border" on or off; a null object is
    /// ignored, so callers may pass an empty selection.
    /// </summary>
    private void SetButtonSelected(GameObject obj, bool isSelected)
    {
        // Validate our object
        if (obj == null)
            return;

        // Check ourselves
        foreach (var img in obj.GetComponentsInChildren<Image>())
            if (img.name == "Border")
            {
                img.enabled = isSelected;
            }
    }
    #endregion

    #region Input Button Functions

    /// <summary>
    /// Adds the button's amount to the number already in the field, e.g. "100" with value 50
    /// becomes "150"; int.Parse throws if the field does not hold a whole number.
    /// </summary>
    public void OnAddGemsTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        GemsInput.text = (int.Parse(GemsInput.text) + value).ToString();
    }

    public void OnAddGoldTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        GoldInput.text = (int.Parse(GoldInput.text) + value).ToString();
    }

    public void OnAddOrbsTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        OrbsInput.text = (int.Parse(OrbsInput.text) + value).ToString();
    }

    public void OnAddTokensTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        TokensInput.text = (int.Parse(TokensInput.text) + value).ToString();
    }

    public void OnAddStandardItemCrateTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        StandardItemCrateInput.text = (int.Parse(StandardItemCrateInput.text) + value).ToString();
    }

    public void OnAddPremiumItemCrateTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        PremiumItemCrateInput.text = (int.Parse(PremiumItemCrateInput.text) + value).ToString();
    }

    public void OnAddStandardCharacterCrateTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        StandardCharacterCrateInput.text = (int.Parse(StandardCharacterCrateInput.text) + value).ToString();
    }

    public void OnAddPremiumCharacterCrateTapped(int value)
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        PremiumCharacterCrateInput.text = (int.Parse(PremiumCharacterCrateInput.text) + value).ToString();
    }
    #endregion

    #region Button Functions
    /// <summary>
    /// Confirm path: gates, field validation, alert, chest assembly, server request, then
    /// slide-out.
    /// </summary>
    public void OnConfirmTapped()
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        // Make sure we have valid chest inputs
        if (!ConfirmInputs())
            return;

        // The alert names TargetAccountId and is raised before the request is sent.
        ModalPushAlert.ShowAlert(Localization.GetString(Localization.CommonStrings.On_The_Way_To_Player, TargetAccountId));

        // Assemble our admin chest model
        AdminChestData adminChest = new AdminChestData();
        adminChest.TargetAccountId = TargetAccountId;

        adminChest.ChestData = new TreasureChest();
        // These parses match what ConfirmInputs accepted, since nothing runs between the check and
        // the build.
        adminChest.ChestData.Gems = int.Parse(GemsInput.text);
        adminChest.ChestData.Gold = int.Parse(GoldInput.text);
        adminChest.ChestData.Orbs = int.Parse(OrbsInput.text);
        adminChest.ChestData.Tokens = int.Parse(TokensInput.text);
        adminChest.ChestData.ItemCrates = int.Parse(StandardItemCrateInput.text);
        adminChest.ChestData.PremiumItemCrates = int.Parse(PremiumItemCrateInput.text);
        adminChest.ChestData.CharacterCrates = int.Parse(StandardCharacterCrateInput.text);
        adminChest.ChestData.PremiumCharacterCrates = int.Parse(PremiumCharacterCrateInput.text);

        // Reads the node ids tagged at creation; with no pick, 0 is sent for the item or boost.
        adminChest.ChestData.Item = targetItemNode != null ? targetItemNode.GetId() : 0;
        adminChest.ChestData.BattleBoost = targetBoostNode != null ? targetBoostNode.GetId() : 0;

        // Send our request to the server
        GameOperations.RequestSendAdminChest(adminChest);

        // Close our modal
        StartCoroutine(CloseSequence());
    }

    public void OnCancelTapped()
    {
        // Make sure the ActiveInstance is us
        if (ActiveInstance != this)
            return;

        // Make sure we tweened in
        if (!isReady)
            return;

        // Close our modal
        StartCoroutine(CloseSequence());
    }

    /// <summary>
    /// A second tap on the selected node opens its tooltip; a tap on another node moves the border
    /// there. This handler has no ActiveInstance or isReady gate.
    /// </summary>
    public void OnBattleBoostNodeTapped(GameObject source)
    {
        if (targetBoostNode != null)
        {
            if (targetBoostNode == source)
                Tooltip.ShowBattleBoostTooltip(source.GetId(), source.transform.position);
            else
                SetButtonSelected(targetBoostNode, false);
        }

        // Reassigned even when source is already selected, so the border stays on after a tooltip
        // tap.
        targetBoostNode = source;
        SetButtonSelected(targetBoostNode, true);
    }

    public void OnItemNodeTapped(GameObject source)
    {
        if (targetItemNode != null)
        {
            if (targetItemNode == source)
                Tooltip.ShowItemTooltip(source.GetId(), source.transform.position);
            else
                SetButtonSelected(targetItemNode, false);
        }

        targetItemNode = source;
        SetButtonSelected(targetItemNode, true);
    }

    /// <summary>
    /// Clears the border before returning to the main panel but keeps targetBoostNode, which
    /// OnConfirmTapped later reads for the chest; the icon is looked up from that node's id.
    /// </summary>
    public void OnConfirmBattleBoostTapped()
    {
        SetButtonSelected(targetBoostNode, false);
        DisplayUtils.SetBattleBoostIcon(targetBoostNode.GetId(), SelectedBattleBoostIcon, false);
        ShowMain();
    }

    /// <summary>
    /// Mirror of OnConfirmBattleBoostTapped for the item selection and the main-panel item icon.
    /// </summary>
    public void OnConfirmItemTapped()
    {
        SetButtonSelected(targetItemNode, false);
        DisplayUtils.SetItemIcon(targetItemNode.GetId(), SelectedItemIcon, false);
        ShowMain();
    }
    #endregion
}
