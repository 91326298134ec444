/*
 * Displays a rewards modal built from three copies of a template row, and animates it in by fading
 * a dimming background and sliding the content down from off screen. Show destroys any existing
 * instance before displaying a new one, so only the most recent call survives. Taps on close are
 * ignored until the open animation has finished. After that, the content slides away and Close
 * runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ModalWorldEventRewards : UI_Menu
{
    public GameObject Background;
    public GameObject Content;
    public GameObject Grid;
    public GameObject Template;
    static ModalWorldEventRewards ActiveInstance;
    bool isReady;

    public static void Show()
    {
        if (ActiveInstance != null)
        {
            Destroy(ActiveInstance.gameObject);
        }

        Display("ModalWorldEventRewards", false);
    }

    public static void Hide()
    {
        if (ActiveInstance == null)
        {
            return;
        }

        ActiveInstance.Close();
    }
    
    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;
        Template.SetActive(false);

        // Creates pools with ids 1, 2 and 3, while the hidden template stays as the source for the
        // clones.
        for (int i = 1; i <= 3; ++i)
        {
            CreatePool(i);
        }

        DisplayUtils.SetUIObjectOpacity(Background, 0.0f);
        // Content starts two screen heights above the local origin so the slide begins fully off
        // screen, and OpenSequence moves it back to the origin.
        Content.transform.localPosition = Vector3.up * (Screen.height * 2);
        StartCoroutine(OpenSequence());
    }

    GameObject CreatePool(int id)
    {
        GameObject newPool = Instantiate(Template) as GameObject;
        newPool.SetActive(true);

        Transform newPoolT = newPool.transform;
        Transform templateT = Template.transform;
        // Copies the template's parent, position and scale so each clone starts with the
        // template's placement.
        newPoolT.SetParent(templateT.parent);
        newPoolT.localPosition = templateT.localPosition;
        newPoolT.localScale = templateT.localScale;

        ModalWorldEventRewards_Pool poolScript = newPool.GetComponent<ModalWorldEventRewards_Pool>();
        poolScript.Init(id);

        return newPool;
    }

    IEnumerator OpenSequence()
    {
        isReady = false;
        LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);
        // The slide begins 0.2 s into the 0.25 s fade, so the whole open takes about 0.5 s before
        // isReady becomes true.
        yield return new WaitForSeconds(0.2f);
        LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutBack);
        yield return new WaitForSeconds(0.3f);
        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInBack);
        yield return new WaitForSeconds(0.2f);
        LeanTween.alpha(Background.gameObject, 0.0f, 0.25f);
        yield return new WaitForSeconds(0.3f);
        Close();
    }

    public void OnCloseTapped()
    {
        if(isReady == false)
        {
            return;
        }

        StartCoroutine(CloseSequence());
    }
}
