/*
 * A modal that shows a shop bundle's name, description, gem cost and image, and runs a
 * caller-supplied handler when the player confirms. Show stores the bundle type and handler in
 * static fields, which Init reads once DisplayUI has created the instance. Presses count only on
 * the registered instance and only after the open sequence sets isReady. Both buttons start the
 * close sequence, which removes the UI.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Data = TorlaNex.MightAndMayhem.Client.Data;

public class PurchaseBundleConfirmation : iManager
{
    public GameObject Background;
    public GameObject Content;
    public UILabel Name;
    public UILabel Description;
    public UILabel Cost;
    public UITexture Image;

    bool isReady = false;

    static PurchaseBundleConfirmation ActiveInstance;
    static int cachedBundleType = 0;
    static System.Action CompletionHandler = null;
    public static void Show(int bundleType, System.Action completionHandler)
    {
        // Only one pop-up is allowed: while an instance is registered, Show does nothing and the
        // new bundle type and handler are dropped.
        if (ActiveInstance != null)
            return;

        cachedBundleType = bundleType;
        DisplayUI("PurchaseBundleConfirmation", -5.6f);

        // A null handler leaves whatever an earlier Show stored in place.
        if (completionHandler != null)
            CompletionHandler = completionHandler;
    }

    public static void Hide()
    {
        if (ActiveInstance != null)
            RemoveUI(ActiveInstance._mID);
    }

    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        var bundle = Data.ShopBundle.GetBundleInfo((Data.ShopBundleTypes)cachedBundleType);

        // On an unknown bundle the pop-up never animates in, but it is ready, so it can be
        // cancelled; its purchase sends nothing (RequestPurchaseShopBundle finds no bundle).
        if (bundle == null)
        {
            isReady = true;
            return;
        }

        Name.text = bundle.Name;
        Description.text = bundle.Description;
        // The gem symbol is placed directly before the number, with no space.
        Cost.text = string.Format("{0}{1}", Data.LogCharacters.Gem, bundle.Cost);
        // Resources.Load returns null for a missing asset, which leaves the texture empty.
        Image.mainTexture = Resources.Load(string.Format("UI/ShopBundles/{0}", bundle.Image)) as Texture2D;

        DisplayUtils.SetUIObjectOpacity(Background, 0);
        Content.transform.localPosition = Vector3.up * Screen.height * 2;

        StartCoroutine(OpenSequence());
    }

    IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.9f);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.zero;
        tpc.from = Vector3.up * Screen.height * 2;

        // isReady is set as the slide begins, so buttons respond during the 0.3 s slide-in.
        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        // Clearing the flag first blocks any press while the pop-up animates out.
        isReady = false;

        TweenPosition tpc = TweenPosition.Begin(Content, 0.3f, Vector3.zero);
        tpc.to = Vector3.up * Screen.height * -2;
        tpc.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);  

        RemoveUI(_mID);
    }

    public override void ButtonPressed(iButton button)
    {
        // Presses reaching an instance that is no longer the registered one are ignored.
        if (ActiveInstance != this)
            return;

        if (!isReady) return;
        // Button types other than these two fall through the switch and do nothing, leaving the
        // pop-up open and ready.
        switch (button._TYPE)
        {
            case "purchase":
                SoundManager.ExecuteSoundEvent("Submit");
                if (CompletionHandler != null)
                    CompletionHandler();
                
                StartCoroutine(CloseSequence());
                break;

            case "cancel":
                SoundManager.ExecuteSoundEvent("MenuClick");
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }
}
