/*
 * Runs the alliance selection screen, where a registered player either browses and searches
 * existing alliances or founds a new one with a name and a three-layer flag. Show opens the menu
 * through DisplayUI, and Init then subscribes to GameOperations server events and opens the join
 * view. That view fills from a cached alliance list, requesting one from the server when the cache
 * is empty. The create path has a fixed order: CreateAlliance builds NewAllianceData with a random
 * flag, the name prompt validates it, the design panels edit one flag layer at a time as chosen by
 * CurrentFlagSelectionType, and SubmitAllianceToServer sends the finished model. OnClose removes
 * every event subscription that Init added.
 */
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

/// <summary>
/// Button clicks arrive through ButtonPressed and are routed by each button's _TYPE string rather
/// than by object reference.
/// </summary>
public class AllianceSelectionMenu : iManager
{
    /* PUBLIC PROPERTIES */
    public GameObject Background = null;
    public GameObject Content1 = null;
    public GameObject Content2 = null;
    /// <summary>
    /// Create, Join and Design are the three top-level views, and ShowCreatePanel, ShowJoinPanel
    /// and ShowDesignPanel switch between them with SetActive.
    /// </summary>
    public GameObject Panel_Base_Create = null;
    public GameObject Panel_Base_Join = null;
    public GameObject Panel_Base_Join_Loading = null;
    /// <summary>
    /// The three Design sub-panels are mutually exclusive, and each ShowDesignPanel_* method
    /// activates one of them and hides the other two.
    /// </summary>
    public GameObject Panel_Base_Design = null;
    public GameObject Panel_Base_Design_DesignFlag = null;
    public GameObject Panel_Base_Design_EditFlagGraphic = null;
    public GameObject Panel_Base_Design_SelectFlagGraphic = null;
    public GameObject Panel_Overlay_Join = null;
    public GameObject Panel_Overlay_Design = null;
    public GameObject Panel_Overlay_Design_SelectFlagGraphic = null;
    public UILabel Label_Base_Design_AllianceName = null;
    public UILabel Label_Base_Design_EditFlagGraphic_Title = null;
    public UILabel Label_Base_Design_SelectFlagGraphic_Title = null;
    /// <summary>
    /// The plain sprites receive only each layer's icon id, while the Final sprites receive the
    /// whole flag data through SetAllianceFlag.
    /// </summary>
    public UISprite Sprite_Base_Design_DesignFlag_PrimaryGraphic = null;
    public UISprite Sprite_Base_Design_DesignFlag_SecondaryGraphic = null;
    public UISprite Sprite_Base_Design_DesignFlag_TertiaryGraphic = null;
    public UISprite Sprite_Base_Design_DesignFlag_PrimaryGraphicFinal = null;
    public UISprite Sprite_Base_Design_DesignFlag_SecondaryGraphicFinal = null;
    public UISprite Sprite_Base_Design_DesignFlag_TertiaryGraphicFinal = null;
    public UISprite Sprite_Base_Design_EditFlagGraphic_PrimaryGraphic = null;
    public UISprite Sprite_Base_Design_EditFlagGraphic_SecondaryGraphic = null;
    public UISprite Sprite_Base_Design_EditFlagGraphic_TertiaryGraphic = null;
    /// <summary>
    /// Slider order matches the tint array indices: red 0, green 1, blue 2, alpha 3, as used by the
    /// On*SliderChange handlers.
    /// </summary>
    public UISlider Slider_Base_Design_EditFlagGraphic_Red = null;
    public UISlider Slider_Base_Design_EditFlagGraphic_Green = null;
    public UISlider Slider_Base_Design_EditFlagGraphic_Blue = null;
    public UISlider Slider_Base_Design_EditFlagGraphic_Alpha = null;
    /// <summary>
    /// RebuildAllianceList sets this text, using one message when a request is pending and another
    /// when it is not.
    /// </summary>
    public UILabel Panel_Base_JoinInfo = null;
    public GameObject Panel_Base_NoRequestContainer = null;
    /// <summary>
    /// Each rebuild replaces the grid's objects array and sets repositionNow so the grid lays out
    /// the new nodes.
    /// </summary>
    public nui_AutoSizedGridOrdered FlagGraphicGrid = null;
    /// <summary>
    /// Templates are hidden in Init and cloned for every entry, so the originals never show up as
    /// list items.
    /// </summary>
    public GameObject FlagGraphicTemplate = null;
    public nui_AutoSizedGridOrdered AllianceGrid = null;
    public GameObject AllianceTemplate = null;
    /// <summary>
    /// The current filter text is sent with every alliance list request.
    /// </summary>
    public UIInput AllianceSearchFilter = null;

    /* PRIVATE PROPERTIES */
    private bool isReady = false;
    /// <summary>
    /// Null until CreateAlliance runs, and every design, tint and submit method dereferences it, so
    /// those methods must only run after creation has started.
    /// </summary>
    private NewAllianceModel NewAllianceData = null;
    /// <summary>
    /// An empty cache makes ShowJoinPanel request a fresh list, and only a non-empty server reply
    /// replaces the cache.
    /// </summary>
    private List<AllianceListData> cachedAlliances = new List<AllianceListData>();
    /// <summary>
    /// Selects which flag layer the tint and id helpers read and write, and is set by the editflag*
    /// buttons before any edit panel opens.
    /// </summary>
    private AllianceFlagIconTypes CurrentFlagSelectionType;
    /// <summary>
    /// Holds the highlighted icon in the picker; it is set during RebuildFlagOptionsList and on
    /// "flagicon" clicks, and read when "selectflaggraphic" commits the choice.
    /// </summary>
    private iSelectableButton cachedSelectedFlagIconButton = null;

    /* PUBLIC ACCESSORS */
    public static AllianceSelectionMenu ActiveInstance;
    
    /* PUBLIC FUNCTIONS */
    public static void Show()
    {
        // Unregistered players get an alert instead of the menu; the "Maybe Later." entry has a
        // null action, so it only closes the alert.
        if (!AuthManager.IsRegistered)
        {
            iAlert.ShowAlert("Register Account!", "Alliances require account registration. By registering you will gain access to friends, alliances, and many other features!", new Dictionary<string, System.Action>()
            {
                { "Register Now!", OnRegisterNowPressed },
                { "Maybe Later.", null }
            });
            return;
        }

        // Prevents a second instance while one is already displayed.
        if (ActiveInstance == null)
        {
            DisplayUI("AllianceSelectionMenu");
        }
    }

    /// <summary>
    /// Passes Show to the registration modal as its first callback, so the modal can call back into
    /// this menu's entry point.
    /// </summary>
    private static void OnRegisterNowPressed()
    {
        ModalRegisterAccount.Show(Show, null);
    }

    public static void Hide()
    {
        if (ActiveInstance != null)
        {
            // The instance is removed by its UI id, which takes it through the manager's normal
            // close path.
            RemoveUI(ActiveInstance._mID);
        }
    }
    
    /* PRIVATE FUNCTIONS */
    public override void Init()
    {
        base.Init();

        // Set before anything else so that Show and Hide can see this instance.
        ActiveInstance = this;

        FlagGraphicTemplate.SetActive(false);
        AllianceTemplate.SetActive(false);
        
        // Each subscription here must be matched by a removal in OnClose; otherwise server events
        // keep calling handlers on a closed menu.
        GameOperations.OnAllianceListReceived += OnAllianceListReceived;
        GameOperations.OnAllianceCreated += OnAllianceCreated;
        GameOperations.OnAllianceMembershipRequestAccepted += OnAllianceMembershipRequestAccepted;
        GameOperations.OnAllianceMembershipRequestRejected += OnAllianceMembershipRequestRejected;
        GameOperations.OnAllianceMembershipRequestSent += OnAllianceMembershipRequestSent;
        GameOperations.OnAllianceMembershipRequestCanceled += OnAllianceMembershipRequestCanceled;

        // The join view is the default view whenever the menu opens.
        ShowJoinPanel();

        // Set last, so that clicks arriving during setup are dropped.
        isReady = true;
    }

    /// <summary>
    /// Unsubscribes the same six handlers that Init subscribed, in the same order.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();

        GameOperations.OnAllianceListReceived -= OnAllianceListReceived;
        GameOperations.OnAllianceCreated -= OnAllianceCreated;
        GameOperations.OnAllianceMembershipRequestAccepted -= OnAllianceMembershipRequestAccepted;
        GameOperations.OnAllianceMembershipRequestRejected -= OnAllianceMembershipRequestRejected;
        GameOperations.OnAllianceMembershipRequestSent -= OnAllianceMembershipRequestSent;
        GameOperations.OnAllianceMembershipRequestCanceled -= OnAllianceMembershipRequestCanceled;
    }

    private void ShowCreatePanel()
    {
        Panel_Base_Create.SetActive(true);
        Panel_Base_Join.SetActive(false);
        Panel_Overlay_Join.SetActive(false);
        Panel_Base_Design.SetActive(false);
        Panel_Overlay_Design.SetActive(false);
    }

    private void ShowJoinPanel()
    {
        Panel_Base_Create.SetActive(false);
        Panel_Base_Join.SetActive(true);
        Panel_Base_Design.SetActive(false);
        Panel_Overlay_Join.SetActive(true);
        Panel_Overlay_Design.SetActive(false);
        // A PendingAllianceId of zero or less means no join request is outstanding.
        Panel_Base_NoRequestContainer.SetActive(Account.account.PendingAllianceId <= 0);

        // The server is contacted only when nothing is cached; OnAllianceListReceived later hides
        // the loading indicator. Because an empty reply does not fill the cache, the next visit
        // requests again.
        if (cachedAlliances.Count == 0)
        {
            GameOperations.RequestAllianceList(AllianceSearchFilter.text);
            Panel_Base_Join_Loading.SetActive(true);
        }
        else
        {
            RebuildAllianceList();
            Panel_Base_Join_Loading.SetActive(false);
        }
    }

    private void ShowDesignPanel()
    {
        Panel_Base_Create.SetActive(false);
        Panel_Base_Join.SetActive(false);
        Panel_Overlay_Join.SetActive(false);
        Panel_Base_Design.SetActive(true);
        Panel_Overlay_Design.SetActive(true);
    }

    private void ShowDesignPanel_DesignFlag()
    {
        ShowDesignPanel();

        Panel_Base_Design_DesignFlag.SetActive(true);
        Panel_Base_Design_EditFlagGraphic.SetActive(false);
        Panel_Base_Design_SelectFlagGraphic.SetActive(false);
        Panel_Overlay_Design_SelectFlagGraphic.SetActive(false);
        
        // Requires NewAllianceData with both Name and Flag set, which is true after a valid name
        // has been submitted.
        Label_Base_Design_AllianceName.text = NewAllianceData.Name;
        DisplayUtils.SetAllianceFlagIcon(NewAllianceData.Flag.PrimaryId, Sprite_Base_Design_DesignFlag_PrimaryGraphic);
        DisplayUtils.SetAllianceFlagIcon(NewAllianceData.Flag.SecondaryId, Sprite_Base_Design_DesignFlag_SecondaryGraphic);
        DisplayUtils.SetAllianceFlagIcon(NewAllianceData.Flag.TertiaryId, Sprite_Base_Design_DesignFlag_TertiaryGraphic);
        DisplayUtils.SetAllianceFlag(NewAllianceData.Flag, Sprite_Base_Design_DesignFlag_PrimaryGraphicFinal, Sprite_Base_Design_DesignFlag_SecondaryGraphicFinal, Sprite_Base_Design_DesignFlag_TertiaryGraphicFinal);
    }

    private void ShowDesignPanel_EditFlagGraphic()
    {
        ShowDesignPanel();

        Panel_Base_Design_DesignFlag.SetActive(false);
        Panel_Base_Design_EditFlagGraphic.SetActive(true);
        Panel_Base_Design_SelectFlagGraphic.SetActive(false);
        Panel_Overlay_Design_SelectFlagGraphic.SetActive(false);

        // Returns the flag's own tint array for the current layer, so the sliders start at that
        // layer's stored values.
        float[] tintRef = GetSelectedFlagGraphicTintReference();
        Slider_Base_Design_EditFlagGraphic_Red.sliderValue = tintRef[0];
        Slider_Base_Design_EditFlagGraphic_Green.sliderValue = tintRef[1];
        Slider_Base_Design_EditFlagGraphic_Blue.sliderValue = tintRef[2];
        Slider_Base_Design_EditFlagGraphic_Alpha.sliderValue = tintRef[3];

        UpdateFlagForGraphicEditor();
    }

    private void ShowDesignPanel_SelectFlagGraphic()
    {
        ShowDesignPanel();

        Panel_Base_Design_DesignFlag.SetActive(false);
        Panel_Base_Design_EditFlagGraphic.SetActive(false);
        Panel_Base_Design_SelectFlagGraphic.SetActive(true);
        Panel_Overlay_Design_SelectFlagGraphic.SetActive(true);

        // Only the title text depends on the layer; the icon filtering is done by
        // RebuildFlagOptionsList.
        switch (CurrentFlagSelectionType)
        {
            case AllianceFlagIconTypes.Primary:
                Label_Base_Design_SelectFlagGraphic_Title.text = "Select Flag Base";
                break;
            case AllianceFlagIconTypes.Secondary:
                Label_Base_Design_SelectFlagGraphic_Title.text = "Select Flag Design";
                break;
            case AllianceFlagIconTypes.Tertiary:
                Label_Base_Design_SelectFlagGraphic_Title.text = "Select Flag Icon";
                break;
        }

        RebuildFlagOptionsList(CurrentFlagSelectionType);
    }

    /// <summary>
    /// Destroys the current nodes and rebuilds them from cachedAlliances. With a pending request,
    /// only that alliance's node is shown; if it is not in the cache, the grid stays empty and the
    /// info text keeps its previous value.
    /// </summary>
    public void RebuildAllianceList()
    {
        foreach (Transform trans in AllianceGrid.objects)
        {
            Destroy(trans.gameObject);
        }

        List<Transform> newObjects = new List<Transform>();
        
        if (Account.account.PendingAllianceId > 0)
        {
            Panel_Base_NoRequestContainer.SetActive(false);
            
            // Locate pending request
            foreach (AllianceListData data in cachedAlliances.OrderBy(o => o.MemberCount))
            {
                if (data == null)
                    continue;

                if (data.AllianceId != Account.account.PendingAllianceId)
                    continue;

                newObjects.Add(CreateAllianceListNode(data));
                Panel_Base_JoinInfo.text = string.Format("You have requested to join \"{0}\". You will need to wait for a ranking member of the alliance to accept or reject your request before you can request to join another alliance.", data.Name);
                break;
            }
        }
        else
        {
            Panel_Base_NoRequestContainer.SetActive(true);
            Panel_Base_JoinInfo.text = "Search for an existing alliance or start a new one!";

            // Sorts ascending by member count and is reversed below, so the largest alliances come
            // first. For example, counts 5, 12 and 3 are ordered 3, 5, 12 and then shown as 12, 5,
            // 3.
            foreach (AllianceListData data in cachedAlliances.OrderBy(o => o.MemberCount))
            {
                if (data == null)
                    continue;

                newObjects.Add(CreateAllianceListNode(data));
            }

            newObjects.Reverse();
        }

        // Assigning the array and setting repositionNow makes the grid lay out the new nodes.
        AllianceGrid.objects = newObjects.ToArray();
        AllianceGrid.repositionNow = true;
    }

    private Transform CreateAllianceListNode(AllianceListData alliance)
    {
        // Setting Transform.parent keeps the world transform, so the local position and scale are
        // copied from the template afterwards to match its layout.
        GameObject node = Instantiate(AllianceTemplate) as GameObject;
        node.SetActive(true);
        Transform nodeTransform = node.transform;
        nodeTransform.parent = AllianceTemplate.transform.parent;
        nodeTransform.localPosition = AllianceTemplate.transform.localPosition;
        nodeTransform.localScale = AllianceTemplate.transform.localScale;

        // If the list item component is missing, the node is still returned and shown, just
        // without data.
        iAllianceListItem control = nodeTransform.GetComponent<iAllianceListItem>();

        if (control != null)
        {
            control.Set(alliance);
            control._Owner = this;
            // The alliance id is stored on the item so that a press can identify which alliance it
            // refers to.
            control._ID = alliance.AllianceId;
            control._TYPE = "alliancelistitem";
        }

        return nodeTransform;
    }

    /// <summary>
    /// Rebuilds the icon picker with only the icons of the given layer type, and pre-selects and
    /// caches the icon whose id matches the layer's current id.
    /// </summary>
    private void RebuildFlagOptionsList(AllianceFlagIconTypes type)
    {
        foreach (Transform trans in FlagGraphicGrid.objects)
        {
            Destroy(trans.gameObject);
        }

        List<Transform> newObjects = new List<Transform>();

        foreach (AllianceFlagIcon icon in GameMetadata.AllianceFlagIcons.Values)
        {
            if (icon == null)
                continue;

            if (icon.Type != type)
                continue;

            GameObject node = Instantiate(FlagGraphicTemplate) as GameObject;
            node.SetActive(true);
            Transform nodeTransform = node.transform;
            nodeTransform.parent = FlagGraphicTemplate.transform.parent;
            nodeTransform.localPosition = FlagGraphicTemplate.transform.localPosition;
            nodeTransform.localScale = FlagGraphicTemplate.transform.localScale;
            newObjects.Add(nodeTransform);

            iSelectableButton control = nodeTransform.GetComponent<iSelectableButton>();

            if (control != null)
            {
                control._Owner = this;
                control._ID = icon.Id;
                control._TYPE = "flagicon";

                // Compares each icon with the id stored on the current layer, so the picker opens
                // with the existing choice highlighted.
                if (control._ID == GetSelectedFlagGraphicId())
                {
                    cachedSelectedFlagIconButton = control;
                    control.SetSelected(true);
                }
                else
                {
                    control.SetSelected(false);
                }
            }

            foreach (UISprite sprite in nodeTransform.GetComponentsInChildren<UISprite>())
            {
                // Only the first child sprite named "Background" receives the icon image.
                if (sprite.name == "Background")
                {
                    DisplayUtils.SetAllianceFlagIcon(icon.Id, sprite);
                    break;
                }
            }
        }
        
        // The grid shows the icons in reverse order of the metadata enumeration.
        newObjects.Reverse();

        FlagGraphicGrid.objects = newObjects.ToArray();
        FlagGraphicGrid.repositionNow = true;
    }

    private void UpdateFlagForGraphicEditor()
    {
        // Redraws the edit preview from the live flag data, so tint changes show up immediately.
        DisplayUtils.SetAllianceFlag(NewAllianceData.Flag, Sprite_Base_Design_EditFlagGraphic_PrimaryGraphic, Sprite_Base_Design_EditFlagGraphic_SecondaryGraphic, Sprite_Base_Design_EditFlagGraphic_TertiaryGraphic);
    }

    private float[] GetSelectedFlagGraphicTintReference()
    {
        // This opaque white default is returned only if the selection type is none of the three
        // layers; otherwise the flag's own array is returned by reference.
        float[] refValue = new float[]{ 1f, 1f, 1f, 1f };

        switch (CurrentFlagSelectionType)
        {
            case AllianceFlagIconTypes.Primary:
                refValue = NewAllianceData.Flag.PrimaryTint;
                break;
            case AllianceFlagIconTypes.Secondary:
                refValue = NewAllianceData.Flag.SecondaryTint;
                break;
            case AllianceFlagIconTypes.Tertiary:
                refValue = NewAllianceData.Flag.TertiaryTint;
                break;
        }

        return refValue;
    }

    private int GetSelectedFlagGraphicId()
    {
        // Returns 0 when the selection type matches no layer.
        int refId = 0;

        switch (CurrentFlagSelectionType)
        {
            case AllianceFlagIconTypes.Primary:
                refId = NewAllianceData.Flag.PrimaryId;
                break;
            case AllianceFlagIconTypes.Secondary:
                refId = NewAllianceData.Flag.SecondaryId;
                break;
            case AllianceFlagIconTypes.Tertiary:
                refId = NewAllianceData.Flag.TertiaryId;
                break;
        }

        return refId;
    }

    /// <summary>
    /// Writes straight into the current layer's tint array; position 0 to 3 stands for red, green,
    /// blue and alpha, matching the arrays of length four that RandomizeFlagData creates.
    /// </summary>
    private void SetSelectedFlagGraphicTintValue(int position, float value)
    {
        switch (CurrentFlagSelectionType)
        {
            case AllianceFlagIconTypes.Primary:
                NewAllianceData.Flag.PrimaryTint[position] = value;
                break;
            case AllianceFlagIconTypes.Secondary:
                NewAllianceData.Flag.SecondaryTint[position] = value;
                break;
            case AllianceFlagIconTypes.Tertiary:
                NewAllianceData.Flag.TertiaryTint[position] = value;
                break;
        }
    }

    /// <summary>
    /// Checks gems before anything is built, so a player who cannot pay is sent to the gem purchase
    /// modal and NewAllianceData stays unchanged.
    /// </summary>
    private void CreateAlliance()
    {
        if (Account.account.Gems < AllianceData.CreationCost)
        {
            PurchaseGemsModal.Show(AllianceData.CreationCost);
            return;
        }

        NewAllianceData = new NewAllianceModel();
        NewAllianceData.Flag = new AllianceFlagData();
        RandomizeFlagData();

        ReadyToNameAlliance();
    }

    /// <summary>
    /// Accepts names from 3 to 14 characters inclusive: "Ab" (2) is rejected, while 14 characters
    /// pass. Each rejection's alert reopens the name prompt through ReadyToNameAlliance.
    /// </summary>
    private void AllianceNameSubmitted(string name)
    {
        if (name.Length < 3)
        {
            iAlert.ShowAlert("Invalid Name", "Alliance names must contain at least 3 characters.", "Okay", ReadyToNameAlliance);
            return;
        }

        if (name.Length > 14)
        {
            iAlert.ShowAlert("Invalid Name", "Alliance names may not contain over 14 characters.", "Okay", ReadyToNameAlliance);
            return;
        }

        // Any change made by the censor counts as a rejection, so the name must come back
        // unchanged.
        string censor = DisplayUtils.CensorDisplayName(name);

        if (censor != name)
        {
            iAlert.ShowAlert("Invalid Name", "That name does not meet the Might & Mayhem naming guidelines. Please try another name.", "Okay", ReadyToNameAlliance);
            return;
        }

        NewAllianceData.Name = name;
        ShowDesignPanel_DesignFlag();
    }

    private void ReadyToNameAlliance()
    {
        // "Cancel" has a null action, so cancelling leaves the menu on the create view with
        // NewAllianceData already built.
        iTextInputDialogue.ShowTextInputDialogue("Name the Alliance!", new Dictionary<string, System.Action<string>>()
        {
            { "Submit", AllianceNameSubmitted },
            { "Cancel", null }
        });
    }

    private void RandomizeFlagData()
    {
        // Collects the ids of each layer type; every type needs at least one icon in the metadata,
        // because these lists are indexed directly below.
        List<int> primeFlags = GameMetadata.AllianceFlagIcons.Values.Cast<AllianceFlagIcon>().Where(i => i.Type == AllianceFlagIconTypes.Primary).Select(i => i.Id).ToList();
        List<int> secondFlags = GameMetadata.AllianceFlagIcons.Values.Cast<AllianceFlagIcon>().Where(i => i.Type == AllianceFlagIconTypes.Secondary).Select(i => i.Id).ToList();
        List<int> terFlags = GameMetadata.AllianceFlagIcons.Values.Cast<AllianceFlagIcon>().Where(i => i.Type == AllianceFlagIconTypes.Tertiary).Select(i => i.Id).ToList();

        NewAllianceData.Flag.PrimaryId = primeFlags[MathUtils.GetRandomInt(0, primeFlags.Count)];
        NewAllianceData.Flag.SecondaryId = secondFlags[MathUtils.GetRandomInt(0, secondFlags.Count)];
        NewAllianceData.Flag.TertiaryId = terFlags[MathUtils.GetRandomInt(0, terFlags.Count)];

        // Red, green and blue are random for all three layers; the primary and tertiary layers
        // stay fully opaque, while the secondary layer also gets a random alpha.
        NewAllianceData.Flag.PrimaryTint = new float[] { MathUtils.GetRandomFloat(0f, 1f), MathUtils.GetRandomFloat(0f, 1f), MathUtils.GetRandomFloat(0f, 1f), 1f };
        NewAllianceData.Flag.SecondaryTint = new float[] { MathUtils.GetRandomFloat(0f, 1f), MathUtils.GetRandomFloat(0f, 1f), MathUtils.GetRandomFloat(0f, 1f), MathUtils.GetRandomFloat(0f, 1f) };
        NewAllianceData.Flag.TertiaryTint = new float[] { MathUtils.GetRandomFloat(0f, 1f), MathUtils.GetRandomFloat(0f, 1f), MathUtils.GetRandomFloat(0f, 1f), 1f };
    }

    private void SubmitAllianceToServer()
    {
        // Checks gems again because time has passed since CreateAlliance. The cost is deducted on
        // the client before the request is sent, and the wait overlay stays up until
        // OnAllianceCreated hides it.
        if (Account.account.Gems < AllianceData.CreationCost)
        {
            PurchaseGemsModal.Show(AllianceData.CreationCost);
            return;
        }

        iWait.Show("Registering Alliance...");
        Account.account.Gems -= AllianceData.CreationCost;
        GameOperations.RequestCreateAlliance(NewAllianceData);
    }

    private void ReadyToEnterAlliance()
    {
        AllianceMenu.Show();
    }
    
    /* EVENTS */
    private void OnAllianceListReceived(List<AllianceListData> alliances)
    {
        // The loading indicator is hidden even when the reply is empty; in that case the cache and
        // grid are left as they were.
        Panel_Base_Join_Loading.SetActive(false);

        if (alliances.Count == 0)
        {
            iAlert.ShowAlert("Uh-Oh!", "No alliances exist with the specified filter setting.", "Okay");
            return;
        }

        cachedAlliances = alliances;
        RebuildAllianceList();
    }

    private void OnAllianceCreated()
    {
        iWait.Hide();
        // Reads the new alliance's name from Account.Alliance, which must be set by the time this
        // event is raised.
        iAlert.ShowAlert("Congratulations!", string.Format("You are the founding member of {0}! Get your friends to send invites so that they can join too!", Account.Alliance.Name), "Alright!", ReadyToEnterAlliance);
    }
    
    private void OnAllianceMembershipRequestAccepted(AllianceMembershipAcceptanceModel model)
    {
        // Membership events can concern other accounts, so only the current player's acceptance
        // opens the alliance menu.
        if (model.AccountId == Account.AccountID)
        {
            AllianceMenu.Show();
        }
    }

    private void OnAllianceMembershipRequestRejected(int accountId)
    {
        if (accountId == Account.AccountID)
        {
            // After a rejection the pending id no longer points at an alliance, so the rebuild
            // shows the full list again.
            RebuildAllianceList();
        }
    }

    private void OnAllianceMembershipRequestSent()
    {
        RebuildAllianceList();
    }

    private void OnAllianceMembershipRequestCanceled()
    {
        RebuildAllianceList();
    }

    private void OnRedSliderChange(float value)
    {
        // Each slider handler writes one tint channel of the current layer and then redraws the
        // preview.
        SetSelectedFlagGraphicTintValue(0, value);
        UpdateFlagForGraphicEditor();
    }
    private void OnGreenSliderChange(float value)
    {
        SetSelectedFlagGraphicTintValue(1, value);
        UpdateFlagForGraphicEditor();
    }
    private void OnBlueSliderChange(float value)
    {
        SetSelectedFlagGraphicTintValue(2, value);
        UpdateFlagForGraphicEditor();
    }
    private void OnAlphaSliderChange(float value)
    {
        SetSelectedFlagGraphicTintValue(3, value);
        UpdateFlagForGraphicEditor();
    }
    
    /* INPUTS */
    public override void ButtonPressed(iButton button)
    {
        if (!isReady)
            return;

        // The click sound plays for every press once the menu is ready, including _TYPE values the
        // switch does not handle.
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
        
        switch (button._TYPE)
        {
            case "closeButton":
                // Opens the main menu rather than calling Hide directly.
                MainMenu.Show();
                break;
            case "showcreate":
                ShowCreatePanel();
                break;
            case "showjoin":
                ShowJoinPanel();
                break;
            case "submitfilter":
                // Unlike ShowJoinPanel, this always asks the server, even when alliances are
                // cached.
                Panel_Base_Join_Loading.SetActive(true);
                GameOperations.RequestAllianceList(AllianceSearchFilter.text);
                break;
            case "createalliance":
                CreateAlliance();
                break;
            case "submitalliance":
                SubmitAllianceToServer();
                break;
            case "randomizeflag":
                // Picks new icons and tints for all three layers and then redraws the overview.
                RandomizeFlagData();
                ShowDesignPanel_DesignFlag();
                break;
            case "editflagprimary":
                // The layer type must be set before the edit panel opens, because that panel reads
                // the tints of the current layer.
                CurrentFlagSelectionType = AllianceFlagIconTypes.Primary;
                ShowDesignPanel_EditFlagGraphic();
                break;
            case "editflagsecondary":
                CurrentFlagSelectionType = AllianceFlagIconTypes.Secondary;
                ShowDesignPanel_EditFlagGraphic();
                break;
            case "editflagtertiary":
                CurrentFlagSelectionType = AllianceFlagIconTypes.Tertiary;
                ShowDesignPanel_EditFlagGraphic();
                break;
            // Slider changes have already been written into the flag data, so saving only returns
            // to the overview.
            case "saveflagedit":
                ShowDesignPanel_DesignFlag();
                break;
            case "chooseflaggraphic":
                ShowDesignPanel_SelectFlagGraphic();
                break;
            case "selectflaggraphic":
                // Copies the highlighted icon's id onto the current layer; this relies on the
                // picker having set cachedSelectedFlagIconButton.
                switch (CurrentFlagSelectionType)
                {
                    case AllianceFlagIconTypes.Primary:
                        NewAllianceData.Flag.PrimaryId = cachedSelectedFlagIconButton._ID;
                        break;
                    case AllianceFlagIconTypes.Secondary:
                        NewAllianceData.Flag.SecondaryId = cachedSelectedFlagIconButton._ID;
                        break;
                    case AllianceFlagIconTypes.Tertiary:
                        NewAllianceData.Flag.TertiaryId = cachedSelectedFlagIconButton._ID;
                        break;
                }
                ShowDesignPanel_EditFlagGraphic();
                break;
            case "cancelselectflaggraphic":
                // Leaves the layer's icon id unchanged and returns to tint editing.
                ShowDesignPanel_EditFlagGraphic();
                break;
            case "flagicon":
                // Only one icon stays highlighted, so the previous one is cleared before the
                // pressed one is selected and cached.
                if (cachedSelectedFlagIconButton != null)
                    cachedSelectedFlagIconButton.SetSelected(false);

                // Picker buttons are the only ones given the "flagicon" type, which is why the
                // pressed button is cast to iSelectableButton.
                iSelectableButton selectButton = (iSelectableButton)button;
                selectButton.SetSelected(true);
                cachedSelectedFlagIconButton = selectButton;
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        // A context press behaves the same as a normal press.
        ButtonPressed(button);
    }
}
