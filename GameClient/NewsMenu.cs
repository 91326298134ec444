/*
 * Shows a news panel with the current system announcement, a list of system mailbox messages and
 * buttons that open web pages. Init subscribes to the account's mailbox and announcement events,
 * fills the list and labels, moves the panel off-screen and starts OpenSequence. Button presses
 * are ignored until OpenSequence sets isReady. Closing runs CloseSequence, which animates the
 * panel out and removes the UI. OnClose then drops the subscriptions, saves the highest message ID
 * seen under the "lNewsId" profile item and calls the main menu's OnSystemMailboxUpdated.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.AppUtilities;
using TorlaNex.Social.Models;

//===========================================================================
//===========================================================================
public class NewsMenu : iManager
{
    /// <summary>
    /// Fades to 0.75 opacity on open and back to 0 on close.
    /// </summary>
    public GameObject Background = null;

    public GameObject Content1 = null;
    public GameObject Content2 = null;

    public UILabel SystemAnnouncementTitle = null;
    public UILabel SystemAnnouncementBody = null;

    /// <summary>
    /// Hidden template that is cloned once per message; each clone copies its parent, local
    /// position and scale.
    /// </summary>
    public GameObject messageItemTemplate = null;
    public nui_AutoSizedGridOrdered MailboxGrid = null;

    //-----------------------------------------------------------------------
    // Static
    //-----------------------------------------------------------------------
    public static NewsMenu ActiveInstance = null;

    const string levelName = "NewsMenu";

    /// <summary>
    /// Opens the menu only while no instance is registered; Init fills ActiveInstance.
    /// </summary>
    public static void Show()
    {
        if (ActiveInstance == null)
        {
            iManager.DisplayUI(levelName, -3.4f);
        }
    }

    //-----------------------------------------------------------------------
    // Init
    //-----------------------------------------------------------------------
    public override void Init()
    {
        base.Init();
        ActiveInstance = this;

        Vector3 currentPosition = this.gameObject.transform.position;
        // Keeps x and y and forces the menu's world z to -0.8.
        this.gameObject.transform.position = new Vector3(currentPosition.x, currentPosition.y, -0.8f);

        messageItemTemplate.SetActive(false);
        // The account events hold a reference to this menu until OnClose removes these handlers.
        Account.SystemMailboxUpdated += this.SystemMailboxUpdated;
        Account.SystemAnnouncementUpdated += this.SystemAnnouncementUpdated;

        RebuildMailbox();

        // Called directly so the labels are filled before any announcement event arrives.
        SystemAnnouncementUpdated();

        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        // Both panels start 2 × Screen.height above their rest position, e.g. 1440 on a
        // 720-pixel-high screen, which is where OpenSequence slides them from.
        Content1.transform.localPosition = Vector3.up * Screen.height * 2;
        Content2.transform.localPosition = Vector3.up * Screen.height * 2;

        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Set when OpenSequence starts the slide tweens, not when they finish; cleared at the start of
    /// CloseSequence.
    /// </summary>
    bool isReady = false;
    IEnumerator OpenSequence()
    {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);

        // The background fade starts first; the panels begin sliding 0.2 s later and take 0.3 s.
        yield return new WaitForSeconds(0.2f);

        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        tpc1.to = Vector3.zero;
        tpc1.from = Vector3.up * Screen.height * 2;

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = Vector3.up * Screen.height * 2;

        isReady = true;
    }

    IEnumerator CloseSequence()
    {
        // Clearing this first makes ButtonPressed ignore further presses, so a second close press
        // cannot start another CloseSequence.
        isReady = false;

        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        TweenPosition tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
        // The panels leave downward, opposite to the direction they came in from.
        tpc1.to = Vector3.up * Screen.height * -2;
        tpc1.from = Vector3.zero;

        TweenPosition tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
        tpc2.to = Vector3.up * Screen.height * -2;
        tpc2.from = Vector3.zero;

        yield return new WaitForSeconds(0.2f);

        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);

        yield return new WaitForSeconds(0.3f);

        // By now about 0.5 s have passed, long enough for the 0.25 s background fade to finish
        // before the UI is removed.
        RemoveUI(_mID);
    }

    //-----------------------------------------------------------------------
    // Methods
    //-----------------------------------------------------------------------
    public override void OnClose()
    {
        base.OnClose();

        Account.SystemMailboxUpdated -= this.SystemMailboxUpdated;
        Account.SystemAnnouncementUpdated -= this.SystemAnnouncementUpdated;

        // Starts from the stored value, or 0 if none is stored. Example: stored 12 and message IDs
        // 9 and 15 give 15; IDs 4 and 7 leave 12.
        var maxId = 0;

        if (Account.HasProfileItem("lNewsId"))
        {
            maxId = Convert.ToInt32(Account.GetProfileItem("lNewsId"));
        }

        foreach (GameMessage item in Account.SystemMailbox.Values)
        {
            var currentId = Convert.ToInt32(item.MessageId);

            if (currentId > maxId)
            {
                maxId = currentId;
            }
        }

        Account.AddOrUpdateProfileItem("lNewsId", maxId.ToString());

        // The main menu is told only if it is currently open.
        if (MainMenu.ActiveInstance != null)
        {
            MainMenu.ActiveInstance.OnSystemMailboxUpdated();
        }
    }

    private void RebuildMailbox()
    {
        // The grid lists only earlier clones, never the template, so the template survives this
        // cleanup.
        foreach (var item in MailboxGrid.objects)
        {
            Destroy(item.gameObject);
        }

        List<Transform> itemList = new List<Transform>();

        var sortedMessages = from i in Account.SystemMailbox.Values orderby i.Timestamp select i;

        foreach (GameMessage item in sortedMessages)
        {
            GameObject itemObj = Instantiate(messageItemTemplate) as GameObject;

            itemObj.SetActive(true);
            Transform itemTransform = itemObj.transform;

            itemTransform.parent = messageItemTemplate.transform.parent;
            itemTransform.localPosition = messageItemTemplate.transform.localPosition;
            itemTransform.localScale = messageItemTemplate.transform.localScale;

            itemList.Add(itemTransform);

            iSystemMessage itemLogic = itemObj.GetComponent<iSystemMessage>();

            // A clone without an iSystemMessage component still goes into the grid, just with no
            // content set.
            if (itemLogic != null)
            {
                itemLogic.Set(item);
            }
        }

        itemList.Reverse();   // so the newest messages display at top
        MailboxGrid.objects = itemList.ToArray();
        // The old array is replaced outright and the grid is asked to lay out again.
        MailboxGrid.repositionNow = true;
    }

    private void SystemMailboxUpdated()
    {
        // Hands the rebuild to RegisterEventPump as a callback instead of rebuilding here.
        RegisterEventPump(this.RebuildMailbox);
    }

    private void SystemAnnouncementUpdated()
    {
        if (Account.CurrentSystemAnnouncement != null)
        {
            SystemAnnouncementTitle.text = Account.CurrentSystemAnnouncement.Title;
            SystemAnnouncementBody.text = Account.CurrentSystemAnnouncement.Body;
        }
        else
        {
            // Fallback text used whenever the account has no current announcement.
            SystemAnnouncementTitle.text = "Check out gamesite.example!";
            SystemAnnouncementBody.text = "Your source for all things Muck!";
        }
    }

    public override void ButtonPressed(iButton button)
    {
        if (!isReady)
        {
            return;
        }

        switch (button._TYPE)
        {
            case "systemAnnouncement":
                // Uses the same null check as the labels, so the link always matches the text
                // shown.
                if (Account.CurrentSystemAnnouncement != null)
                {
                    Application.OpenURL(Account.CurrentSystemAnnouncement.Link);
                }
                else
                {
                    Application.OpenURL("http://www.studio.example/mightandmayhem/");
                }
                break;

            case "facebook":
                Application.OpenURL("http://www.studio.example/mightandmayhem/redirect/facebook.php");
                break;

            case "forums":
                Application.OpenURL("http://www.studio.example/mightandmayhem/redirect/forum.php");
                break;

            case "closeButton":
                StartCoroutine(CloseSequence());
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        // A context press behaves exactly like a normal press.
        this.ButtonPressed(button);
    }
}
