/*
 * Previews the item that an existing item upgrades into, showing its name, flavour text, summary,
 * quality icon and 3D model. It also shows either upgrade controls, enabled only when dust covers
 * the cost, or a castle-rank requirement message. Show stores the source item in the static
 * CurrentItem before the UI exists, and Init and OnItemModelLoaded read it later. Init starts an
 * asynchronous model load and the slide-in. ReadyToLoad turns true only when the load callback
 * runs, on success or failure, and it gates ButtonPressed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class ModalUpgradeItem : iManager
{
    public GameObject Background;
    public GameObject Content;

    public UILabel Name;
    public UILabel Cost;
    public UILabel CostDisabled;
    public UILabel Flavor;
    public UILabel EffectDescription;
    public UILabel UpgradeTime;
    public UILabel UpgradeCastleReq;
    public UISprite QualityIcon;

    public GameObject UpgradeButton;
    public GameObject UpgradeButtonDisabled;

    public GameObject ItemContainer;
    public GameObject UpgradeNow;
    public GameObject UpgradeLocked;

    /// <summary>
    /// Static so Show can set it before the modal instance is created; it keeps its value between
    /// openings.
    /// </summary>
    private static Item CurrentItem;
    private GameObject activeItemModel;
    private int activeItemModelId = -1;
    private bool ReadyToLoad = false;

    public static void Show(Item item)
    {
        CurrentItem = item;
        DisplayUI("ModalUpgradeItem", -1.6f, false);
    }

    public override void Init()
    {
        base.Init();
        if (CurrentItem == null) DisplayUtils.LogError("ModalUpgradeItem.Init: Item is null.");
        if (!GameMetadata.Items.ContainsKey(CurrentItem.ID)) DisplayUtils.LogError("ModalUpgradeItem.Init: Invalid Upgrade Item");
        // Everything displayed describes the upgrade result, looked up by CurrentItem.UpgradeItem,
        // not CurrentItem itself.
        Item newItem = GameMetadata.Items[CurrentItem.UpgradeItem];

        Name.text = newItem.Name + "!";
        Flavor.text = newItem.Flavor;
        EffectDescription.text = newItem.Summary;
        DisplayUtils.SetItemQualityIcon(newItem.ID, this.QualityIcon);

        DisplayUtils.SetUIObjectOpacity(Background, 0);
        Content.transform.localPosition = Vector3.up * Screen.height * 2;

        // Eligibility is checked on the source item against the current castle level, and the
        // required rank shown below also comes from the source item.
        if (CurrentItem.IsUpgradeable(Account.CastleLevel))
        {
            //show the upgrade controls
            this.UpgradeNow.SetActive(true);
            this.UpgradeLocked.SetActive(false);

            //if we can't afford it, disable
            if (Account.Dust < newItem.UpgradeCost)
            {
                // Dust below the cost shows the disabled button with the cost and a recycle hint
                // in place of the upgrade time; dust equal to the cost counts as affordable.
                UpgradeButton.SetActive(false);
                UpgradeButtonDisabled.SetActive(true);
                CostDisabled.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Dust) + newItem.UpgradeCost;
                UpgradeTime.text = "Recycle items to earn more " + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Dust) + "!";
            }
            else
            {
                UpgradeButton.SetActive(true);
                UpgradeButtonDisabled.SetActive(false);
                Cost.text = DisplayUtils.GetCurrencyIcon(CurrencyTypes.Dust) + newItem.UpgradeCost;
                UpgradeTime.text = "Upgrade Time: " + DisplayUtils.ConvertSecondsToTimeString(newItem.CraftingTimeCost);
            }
        }
        else
        {
            //show the prevent upgrade messaging
            this.UpgradeNow.SetActive(false);
            this.UpgradeLocked.SetActive(true);
            this.UpgradeCastleReq.text = string.Format("Upgrading this item requires Castle Rank {0}.", CurrentItem.UpgradeCastleLevelRequirement);
        }

        //load the item model
        ReadyToLoad = false;
        // Input stays blocked from here until OnItemModelLoaded runs.
        var itobId = "Item_" + newItem.ID;
        // OnItemModelLoaded is called with the loaded object, or with null when loading fails.
        AssetManager.LoadAsset(itobId, newItem.AssetBundleId, OnItemModelLoaded);

        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        // Background
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);

        // Content
        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * Screen.height * 2;
    }

    private IEnumerator CloseSequence()
    {
        // Clearing the flag blocks further buttons while the modal closes.
        ReadyToLoad = false;

        // Content
        TweenPosition tpc1 = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;

        // Background
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);

        yield return new WaitForSeconds(0.3f);
        RemoveUI(this._mID);
    }

    private void OnItemModelLoaded(GameObject obj)
    {
        var itemData = GameMetadata.Items[CurrentItem.UpgradeItem];
        // A failed load still sets ReadyToLoad so the modal can be closed, just without a model.
        if (obj == null)
        {
            DisplayUtils.LogError("WorkshopMenu.OnItemModelLoaded : Failed to load Item Id [" + itemData.ID + "] from Asset Bundle ID [" + itemData.AssetBundleId + "]");
            ReadyToLoad = true;
            return;
        }
        Transform t = obj.transform;
        // The model is placed at the container's local origin at 0.7 scale and moved to the UI
        // layer recursively so the UI camera renders it; any raycaster on the container is pointed
        // at the root camera.
        t.parent = this.ItemContainer.transform;
        ScreenRaycaster raycaster = this.ItemContainer.gameObject.GetComponent<ScreenRaycaster>();
        if (raycaster != null) raycaster.Cameras = new Camera[] { iDisplayManager.rootCamera.GetComponent<Camera>() };
        t.localEulerAngles = Vector3.zero;
        t.localPosition = Vector3.zero;
        t.localScale = Vector3.one * 0.7f;
        obj.layer = LayerMask.NameToLayer("UI");
        obj.name = "Item_" + itemData.ID;
        DisplayUtils.SetLayerRecursively(t, "UI");

        ReadyToLoad = true;
    }

    public override void ButtonPressed(iButton button)
    {
        if (!ReadyToLoad) return;

        switch (button._TYPE)
        {
            case "upgrade":
                if (CurrentItem != null)
                {
                    // The modal closes only when Account.UpgradeItem returns true.
                    if (Account.UpgradeItem(CurrentItem.ID))
                    {
                        SoundManager.ExecuteSoundEvent("OnPurchase");
                        StartCoroutine(CloseSequence());
                    }
                }
                break;
            default:
                // Every button type other than "upgrade" closes the modal.
                SoundManager.ExecuteSoundEvent("ModalMenuClick");
                StartCoroutine(CloseSequence());
                break;
        }
    }
    public override void ButtonContextPressed(iButton button) { ButtonPressed(button); }
}
