/*
 * A selector showing every skin package for one character. Show stores the character statically
 * and opens the UI only when no window is active. Init builds a grid button for each package and
 * highlights a default, then slides two content panels in. The first press on a package selects it
 * and shows preview, purchase or equip according to ownership. A second press on the same package
 * equips it if owned and closes. Purchase, preview and equip ask
 * BarracksCharacterPanel.ActiveInstance to reload the character. Preview hides the panels until a
 * "modal" press brings them back.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ModalSkinSelector : iManager
{
    public GameObject Background;
    public GameObject Content1;
    public GameObject Content2;

    public GameObject PreviewButton;
    public GameObject PurchaseButton;
    public GameObject EquipButton;
    public UILabel SelectedSkinPackageName;
    public UILabel SelectedSkinPackageDescription;
    public UILabel SelectedSkinPackageCost;

    public UILabel Header;
    public nui_AutoSizedGridOrdered Grid;
    public GameObject Template;
    public GameObject ShopButton;

    public GameObject TapToReturn;
    /// <summary>
    /// True only while the panels are hidden for a preview; ButtonPressed uses it to decide whether
    /// a "modal" press returns from the preview or closes.
    /// </summary>
    private bool previewingModel;
    /// <summary>
    /// The highlighted grid button; a further press on this same button equips its package.
    /// </summary>
    private iButton SelectedSkinPackage;

    public static ModalSkinSelector ActiveWindow = null;
    /// <summary>
    /// Show overwrites this even when a window is already open. The open window reads it on every
    /// selection, purchase and preview, so those then apply to the new character.
    /// </summary>
    private static CharacterData cachedCharacter;
    private bool isReady;

    public static void Show(CharacterData character)
    {
        cachedCharacter = character;
        if (ActiveWindow == null)
            iManager.DisplayUI("ModalSkinSelector", false);
    }


    // Use this for initialization
    public override void Init()
    {
        base.Init();
        ActiveWindow = this;
        this.Template.SetActive(false);
        this.TapToReturn.SetActive(false);

        if (cachedCharacter != null)
            this.Header.text = cachedCharacter.GetName() + "'s";
        // Starts with equip visible and purchase hidden; the default selection at the end of
        // RebuildSelections sets the real button states.
        this.PurchaseButton.SetActive(false);
        this.EquipButton.SetActive(true);

        this.RebuildSelections();

        // Fade in elements
        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content1.transform.localPosition = Vector3.up * Screen.height * 2;
        Content2.transform.localPosition = Vector3.up * Screen.height * 2;
        StartCoroutine(OpenSequence());
    }

    private IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * Screen.height * 2;
        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * Screen.height * 2;
        isReady = true;
    }

    private IEnumerator CloseSequence()
    {
        isReady = false;
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;
        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.up * Screen.height * -2;
        tpc2.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);
        iManager.RemoveUI(_mID);
    }

    public override void OnClose()
    {
        base.OnClose();
    }

    /// <summary>
    /// Destroys the objects the grid last held, then clones Template once for each entry in
    /// GameMetadata.SkinPackages under Template's parent. Each clone's button is tagged
    /// "SkinPackage" with the package id. The character's active package is drawn at scale 1.5 and
    /// full alpha, and the others at 1.25 and half alpha. ShopButton is appended last before the
    /// grid is told to reposition.
    /// </summary>
    public void RebuildSelections()
    {
        // Clear the Current Stuff...
        foreach (Transform t in Grid.objects)
        {
            if (t != null)
                Destroy(t.gameObject);
        }

        iButton defaultSelection = null;
        List<Transform> trans = new List<Transform>();
        foreach (SkinPackage package in GameMetadata.SkinPackages.Values)
        {
            GameObject s = Object.Instantiate(Template) as GameObject;
            s.SetActive(true);
            Transform t = s.transform;
            t.parent = this.Template.transform.parent;
            t.localPosition = Template.transform.localPosition;
            t.localScale = Template.transform.localScale;

            trans.Add(t);

            iButton b = s.GetComponent<iButton>();
            if (b != null)
            {
                b._Owner = this;
                b._ID = package.SkinPackageID;
                b._TYPE = "SkinPackage";

                if (cachedCharacter.ActiveSkinPackage == package.SkinPackageID)
                    b.CachedTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                else
                    b.CachedTransform.localScale = new Vector3(1.25f, 1.25f, 1.25f);

                // The first package with a button becomes the default, and the active package
                // replaces it when found. Example: for packages A, B and C with B active, A is
                // taken first, B then replaces it, and C does not replace B.
                if (cachedCharacter.ActiveSkinPackage == package.SkinPackageID || defaultSelection == null)
                    defaultSelection = b;
            }

            UISprite si = s.GetComponentInChildren<UISprite>();
            if (si != null)
            {
                DisplayUtils.SetSkinPackageIcon(package.SkinPackageID, si);

                if (cachedCharacter.ActiveSkinPackage == package.SkinPackageID)
                    si.alpha = 1f;
                else
                    si.alpha = 0.5f;
            }
        }

        if (ShopButton != null)
            trans.Add(ShopButton.transform);

        Grid.objects = trans.ToArray();
        Grid.repositionNow = true;

        // Initiate the first model!
        if (defaultSelection != null)
            SkinPackageSelected(defaultSelection);
    }

    private void SkinPackageSelected(iButton node)
    {
        // Looked up before the branch, so an id missing from GameMetadata.SkinPackages fails here
        // in either mode.
        SkinPackage package = GameMetadata.SkinPackages[node._ID];
        if (this.SelectedSkinPackage == node)
        {
            //do equip PACKAGE!
            if (!Account.HasSkinPackage(node._ID, cachedCharacter.CharacterID))
                return;

            SoundManager.ExecuteSoundEvent("EquipSkinPackage");
            if (cachedCharacter.ActiveSkinPackage != package.SkinPackageID)
            {
                BarracksCharacterPanel.ActiveInstance.ForceReloadModal = true;
                Account.SetActiveSkinPackage(node._ID, cachedCharacter.CharacterID);
            }
            StartCoroutine(CloseSequence());
        }
        else
        {
            SoundManager.ExecuteSoundEvent("ModalMenuClick");

            // Remove the selection from the current one...
            if (this.SelectedSkinPackage != null)
            {
                // Returns the previous selection to the unselected look used in RebuildSelections.
                this.SelectedSkinPackage.CachedTransform.localScale = new Vector3(1.25f, 1.25f, 1.25f);
                this.SelectedSkinPackage.gameObject.GetComponentInChildren<UISprite>().alpha = 0.5f;
            }


            // Configure if the Selected Skin is a from a pack you dn't own
            if (Account.HasSkinPackage(node._ID, cachedCharacter.CharacterID))
            {
                this.PreviewButton.SetActive(false);
                this.PurchaseButton.SetActive(false);
                this.EquipButton.SetActive(true);
            }
            else
            {
                this.PreviewButton.SetActive(true);
                this.PurchaseButton.SetActive(true);
                this.EquipButton.SetActive(false);
            }



            this.SelectedSkinPackage = node;
            this.SelectedSkinPackageName.text = package.Name + " Skin";
            this.SelectedSkinPackageDescription.text = package.Description;
            // Shows the premium currency icon followed by the cost, so 250 shows the icon and then
            // "250"; a cost of zero or less shows "Free".
            this.SelectedSkinPackageCost.text = package.PurchaseCost > 0 ? DisplayUtils.GetCurrencyIcon(CurrencyTypes.PremiumCurrency) + package.PurchaseCost : "Free";

            this.SelectedSkinPackage.CachedTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            this.SelectedSkinPackage.gameObject.GetComponentInChildren<UISprite>().alpha = 1f;

            // Punches the scale by 0.25 on x and y over one second, on top of the 1.5 scale just
            // set.
            iTween.PunchScale(this.SelectedSkinPackage.gameObject, new Vector3(1, 1, 0) * 0.25f, 1f);
        }
    }

    private void PurchaseSkinPackage(iButton node)
    {
        // The reload flag is set before the purchase is attempted. The window closes only when
        // Account.PurchaseSkinPackage returns true; otherwise it stays open.
        BarracksCharacterPanel.ActiveInstance.ForceReloadModal = true;
        if (Account.PurchaseSkinPackage(node._ID, cachedCharacter.CharacterID))
        {
            SoundManager.ExecuteSoundEvent("EquipSkinPackage");
            StartCoroutine(CloseSequence());
        }
    }

    private void PreviewSkinPackage(iButton node)
    {
        // Stores the previewed package id on the barracks panel and has it reload the character
        // before the panels are hidden.
        BarracksCharacterPanel.ActiveInstance.previewSkin = node._ID;
        BarracksCharacterPanel.ActiveInstance.ForceReloadModal = true;
        BarracksCharacterPanel.ActiveInstance.OnCharacterSkinModified(cachedCharacter.CharacterID);
        StartCoroutine(PreviewSkinPackage_Routine());
    }

    private IEnumerator PreviewSkinPackage_Routine()
    {
        // Slides both panels down off screen and fades the background out, then raises TapToReturn
        // from below. Input is accepted again after about 0.5s, now in preview mode.
        isReady = false;
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;
        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.up * Screen.height * -2;
        tpc2.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        this.TapToReturn.SetActive(true);
        TweenPosition tpc3 = TweenPosition.Begin(this.TapToReturn, 0.3f, Vector3.zero);
        tpc3.from = Vector3.up * Screen.height * -2;
        tpc3.to = Vector3.zero;
        yield return new WaitForSeconds(0.3f);
        isReady = true;
        this.previewingModel = true;
    }

    private IEnumerator PreviewSkinPackage_ReturnRoutine()
    {
        // Asks the barracks panel to reload the character again, fades the background back in,
        // then swaps TapToReturn out and the panels back in. TapToReturn is deactivated only once
        // the 0.5s sequence ends.
        isReady = false;
        BarracksCharacterPanel.ActiveInstance.ForceReloadModal = true;
        BarracksCharacterPanel.ActiveInstance.OnCharacterSkinModified(cachedCharacter.CharacterID);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
        TweenPosition tpc3 = TweenPosition.Begin(this.TapToReturn, 0.3f, Vector3.zero);
        tpc3.to = Vector3.up * Screen.height * -2;
        tpc3.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.from = Vector3.up * Screen.height * -2;
        tpc1.to = Vector3.zero;
        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.from = Vector3.up * Screen.height * -2;
        tpc2.to = Vector3.zero;
        yield return new WaitForSeconds(0.3f);
        TapToReturn.SetActive(false);
        isReady = true;
        this.previewingModel = false;
    }

    #region IPopUpInterface

    public override void ButtonPressed(iButton button)
    {
        // Unlike the other modals, the only guard is isReady; ActiveWindow is not checked.
        if (!isReady)
            return;

        switch (button._TYPE)
        {
            case "closeButton":
                SoundManager.ExecuteSoundEvent("ModalMenuClick");
                StartCoroutine(CloseSequence());
                break;

            case "SkinPackage":
                this.SkinPackageSelected(button);
                break;

            case "equip":
                // Pressing equip reuses the selection path on the already selected button, which
                // takes its equip branch.
                if (this.SelectedSkinPackage != null)
                    this.SkinPackageSelected(this.SelectedSkinPackage);
                break;

            case "purchase":
                if (this.SelectedSkinPackage != null)
                    this.PurchaseSkinPackage(this.SelectedSkinPackage);
                break;

            case "preview":
                if (this.SelectedSkinPackage != null)
                    this.PreviewSkinPackage(this.SelectedSkinPackage);
                break;

            case "modal":
                // A "modal" press during a preview brings the panels back; otherwise it closes the
                // window.
                if (this.previewingModel)
                    this.StartCoroutine(this.PreviewSkinPackage_ReturnRoutine());
                else
                    this.StartCoroutine(CloseSequence());
                break;

            case "gotoShop":
                // The shop button is accepted but triggers nothing here.
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }

    #endregion
}
