using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.Social.Models;
using TorlaNex.Authentication.Client.Models;
using TorlaNex.AppUtilities;

public class iChatTab : iManager
{
    public static iManager ins;

    private Vector3 panelDefaultPosition = Vector3.zero;

    private bool showing;
    private bool animating;

    //UI
    public GameObject container;
    public UISprite NotificationIcon;
    public UILabel NotificationLabel;
    public UIDragPanelContents Dragger;

    public GameObject ChatPanel;
    public GameObject MessagePanel;
    public Transform DragPanel;
    public nui_AutoSizedGridOrdered Grid;
    public UIInput ChatInput;
    public GameObject chatMessageTemplate;
    public GameObject privateMessageTemplate;
    public GameObject replyMessageTemplate;
    public GameObject giftChestTemplate;

    private List<GameMessage> cachedPrivateMessages;
    private List<ChatMessage> cachedChatLog;
    private List<DailyGiftItem> cachedGiftChests;

    private bool rebuildingInbox;
    private bool rebuildingLog;

    public static iChatTab ActiveInstance;
    private bool isReady;
    private string lastActiveTab = "c";

    public static void Create()
    {
        if (ActiveInstance != null) { return; }

        if (AuthManager.IsRegistered)
        {
            DisplayUI("iChatTab", -0.5f, false);
        }
    }

    public static bool Remove()
    {
        if (ActiveInstance == null) { return false; }
        RemoveUI(ActiveInstance._mID);
        return true;
    }

    public void Toggle()
    {
        if (!showing)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    public void Show()
    {
        if (animating) { return; }
        if (showing) { return; }

        iContextMenu.Clear();

        showing = true;

        if (container != null)
        {
            TweenPosition tween = TweenPosition.Begin(container, 0.2f, new Vector3(410, 0, 0));
            tween.method = UITweener.Method.EaseOut;
            tween.from = container.transform.localPosition;
            tween.eventReceiver = gameObject;
            tween.callWhenFinished = "OnTweenCompleted";
            animating = true;
        }
    }

    public void Hide()
    {
        if (animating) { return; }
        if (!showing) { return; }

        iContextMenu.Clear();

        showing = false;

        UpdateNotifications();

        if (container != null)
        {
            TweenPosition tween = TweenPosition.Begin(container, 0.2f, Vector3.zero);
            tween.method = UITweener.Method.EaseIn;
            tween.from = container.transform.localPosition;
            tween.eventReceiver = gameObject;
            tween.callWhenFinished = "OnTweenCompleted";
            animating = true;
        }
    }

    public override void Init()
    {
        base.Init();

        panelDefaultPosition = new Vector3(-215, 73, 0);

        ActiveInstance = this;
        ins = this;

        chatMessageTemplate.SetActive(false);
        privateMessageTemplate.SetActive(false);
        replyMessageTemplate.SetActive(false);
        giftChestTemplate.SetActive(false);

        cachedGiftChests = new List<DailyGiftItem>();
        cachedPrivateMessages = new List<GameMessage>();
        cachedChatLog = new List<ChatMessage>();

        Account.ChatInboxReceived += ChatInboxReceived;
        Account.ChatLogReceived += ChatLogReceived;
        Account.ChatMessageReceived += ChatMessageReceived;
        Account.PrivateMessageReceived += PrivateMessageReceived;
        Account.FriendsListModified += FriendsListModified;
        Account.PendingGiftChestsReceived += PendingGiftChestsReceived;
        Account.PendingGiftChestReceived += PendingGiftChestReceived;

        if (!Account.HasReceivedChatLog)
        {
            GameOperations.RequestChatLog();
        }

        if (!Account.HasReceivedChatInbox)
        {
            GameOperations.RequestChatInbox();
        }

        if (!Account.HasReceivedGiftChests)
        {
            GameOperations.RequestPendingGiftChests();
        }

        if (!PlayerPrefs.HasKey("lcto"))
        {
            PlayerPrefs.SetString("lcto", "c");
        }

        if (PlayerPrefs.GetString("lcto") == "c")
        {
            ShowChatTab();
        }
        else
        {
            ShowMessageTab();
        }

        UpdateNotifications();
        Hide();
    }

    public override void OnClose()
    {
        base.OnClose();

        PlayerPrefs.SetString("lcto", lastActiveTab);

        Account.ChatInboxReceived -= ChatInboxReceived;
        Account.ChatLogReceived -= ChatLogReceived;
        Account.ChatMessageReceived -= ChatMessageReceived;
        Account.PrivateMessageReceived -= PrivateMessageReceived;
        Account.FriendsListModified -= FriendsListModified;
        Account.PendingGiftChestsReceived -= PendingGiftChestsReceived;
        Account.PendingGiftChestReceived -= PendingGiftChestReceived;
    }

    private void UpdateNotifications()
    {
        DateTime lastProcessed = DateTime.MinValue;
        if (Account.HasProfileItem("lPmId"))
        {
            lastProcessed = DateTime.ParseExact(Account.GetProfileItem("lPmId"), "O", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        int unviewed = 0;
        foreach (GameMessage message in Account.ChatInbox.Values)
        {
            if (message.SourceId == Account.AccountID || message.Timestamp <= lastProcessed) { continue; }
            unviewed++;
        }

        if (unviewed == 0)
        {
            NotificationIcon.enabled = false;
            NotificationLabel.enabled = false;
        }
        else
        {
            NotificationIcon.enabled = true;
            NotificationLabel.enabled = true;
            NotificationLabel.text = unviewed.ToString();
        }
    }

    private void ShowChatTab()
    {
        ChatPanel.SetActive(true);
        MessagePanel.SetActive(false);
        RebuildChatLog();
    }

    private void ShowMessageTab()
    {
        ChatPanel.SetActive(false);
        MessagePanel.SetActive(true);
        RebuildChatInbox();
    }

    private void RebuildChatLog()
    {
        lastActiveTab = "c";
        
        cachedPrivateMessages.Clear();
        cachedGiftChests.Clear();

        UpdateNotifications();

        if (rebuildingLog) { return; }

        List<ChatMessage> _ChatLog = new List<ChatMessage>();
        if (Account.ChatLog != null && Account.ChatLog.Count >= 0)
        {
            _ChatLog = Account.ChatLog.Values.OrderBy(o => o.Timestamp).Where(m => !Account.FriendList.ContainsKey(m.SourceId) || Account.FriendList[m.SourceId].FriendshipType != FriendshipTypes.Ignored).ToList();
            _ChatLog.Reverse();
        }

        if (_ChatLog.Count == 0 || cachedChatLog.Count != _ChatLog.Count)
        {
            ClearPanel();
        }

        if (cachedChatLog.Count == _ChatLog.Count)
        {
            Debug.Log("No chat log changes. Skipping Rebuild operation.");
            return;
        }

        cachedChatLog = _ChatLog;
        Debug.Log("Chat log changed. Rebuilding.");
        StartCoroutine(RebuildChatLog_Sequence());
    }

    IEnumerator RebuildChatLog_Sequence()
    {
        rebuildingLog = true;

        yield return null;
        yield return null;

        List<Transform> _Nodes = new List<Transform>();

        foreach (ChatMessage message in cachedChatLog)
        {
            if (Account.FriendList.ContainsKey(message.SourceId) && Account.FriendList[message.SourceId].FriendshipType == FriendshipTypes.Ignored) { continue; }
            GameObject go = Instantiate(chatMessageTemplate) as GameObject;
            go.SetActive(true);

            Transform cell = go.transform;

            cell.transform.parent = chatMessageTemplate.transform.parent;
            cell.transform.localPosition = chatMessageTemplate.transform.localPosition;
            cell.transform.localScale = chatMessageTemplate.transform.localScale;
            _Nodes.Add(cell.transform);

            iChatMessage chat = cell.GetComponent<iChatMessage>();

            if (chat != null)
            {
                chat.Set(message);
                chat._Owner = this;
                chat._ID = (int)message.MessageId;
                chat._TYPE = "chatMessage";
            }
        }

        Grid.objects = _Nodes.ToArray();

        yield return null;
        yield return null;

        rebuildingLog = false;
        Grid.repositionNow = true;
    }

    private void RebuildChatInbox()
    {
        lastActiveTab = "p";

        cachedChatLog.Clear();

        UpdateNotifications();

        DateTime lastWrite = DateTime.MinValue;
        if (Account.HasProfileItem("lPmId"))
        {
            lastWrite = DateTime.ParseExact(Account.GetProfileItem("lPmId"), "O", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }

        foreach (GameMessage message in Account.ChatInbox.Values)
        {
            if (message.SourceId == Account.AccountID || message.Timestamp <= lastWrite) { continue; }
            lastWrite = message.Timestamp;
        }

        Account.AddOrUpdateProfileItem("lPmId", lastWrite.ToString("O"));

        if (rebuildingInbox) { return; }

        bool rebuild = false;

        List<GameMessage> _PrivateMessages = new List<GameMessage>();
        if (Account.ChatInbox != null && Account.ChatInbox.Count >= 0)
        {
            _PrivateMessages = Account.ChatInbox.Values.OrderBy(o => o.Timestamp).Where(m => m.SourceId == Account.AccountID || Account.FriendList.ContainsKey(m.SourceId) && (Account.FriendList[m.SourceId].FriendshipType == FriendshipTypes.Friend || Account.FriendList[m.SourceId].FriendshipType == FriendshipTypes.Supporter)).ToList();
            _PrivateMessages.Reverse();
        }

        if (_PrivateMessages.Count == 0 && Account.GiftChests.Count == 0)
        {
            ClearPanel();
        }
        else if (cachedPrivateMessages.Count != _PrivateMessages.Count || cachedGiftChests.Count != Account.GiftChests.Count)
        {
            ClearPanel();
            rebuild = true;
        }

        cachedPrivateMessages = _PrivateMessages;
        cachedGiftChests = Account.GiftChests.Values.ToList();

        if (!rebuild)
        {
            Debug.Log("No inbox changes. Skipping Rebuild operation.");
            return;
        }
        Debug.Log("Inbox changed. Rebuilding.");
        StartCoroutine(RebuildChatInbox_Sequence());
    }

    IEnumerator RebuildChatInbox_Sequence()
    {
        rebuildingInbox = true;

        yield return null;
        yield return null;

        List<Transform> _Nodes = new List<Transform>();

        int counter = 0;
        foreach (DailyGiftItem chest in cachedGiftChests)
        {
            if (counter >= 20) { break; }
            GameObject go = Instantiate(giftChestTemplate) as GameObject;
            go.SetActive(true);

            Transform cell = go.transform;

            cell.transform.parent = giftChestTemplate.transform.parent;
            cell.transform.localPosition = giftChestTemplate.transform.localPosition;
            cell.transform.localScale = giftChestTemplate.transform.localScale;
            _Nodes.Add(cell.transform);

            iGiftChest gChest = cell.GetComponent<iGiftChest>();

            if (gChest != null)
            {
                gChest.Set(chest);
                gChest._Owner = this;
                gChest._TYPE = "giftChest";
            }
            counter++;
        }

        foreach (GameMessage message in cachedPrivateMessages)
        {
            if (counter >= 20) { break; }
           if (Account.FriendList.ContainsKey(message.SourceId))
            {
                GameObject go = Instantiate(privateMessageTemplate) as GameObject;
                go.SetActive(true);

                Transform cell = go.transform;

                cell.transform.parent = privateMessageTemplate.transform.parent;
                cell.transform.localPosition = privateMessageTemplate.transform.localPosition;
                cell.transform.localScale = privateMessageTemplate.transform.localScale;
                _Nodes.Add(cell.transform);

                iPrivateMessage pm = cell.GetComponent<iPrivateMessage>();

                if (pm != null)
                {
                    pm.Set(message);
                    pm._Owner = this;
                    pm._TYPE = "privateMessage";
                }
                counter++;
            }
            else if (message.SourceId == Account.AccountID)
            {
                GameObject go = Instantiate(replyMessageTemplate) as GameObject;
                go.SetActive(true);

                Transform cell = go.transform;

                cell.transform.parent = replyMessageTemplate.transform.parent;
                cell.transform.localPosition = replyMessageTemplate.transform.localPosition;
                cell.transform.localScale = replyMessageTemplate.transform.localScale;
                _Nodes.Add(cell.transform);

                iReplyMessage pm = cell.GetComponent<iReplyMessage>();

                if (pm != null)
                {
                    pm.Set(message);
                }
                counter++;
            }
        }

        Grid.objects = _Nodes.ToArray();

        yield return null;
        yield return null;

        rebuildingInbox = false;
        Grid.repositionNow = true;
    }

    private void ClearPanel()
    {
        foreach (Transform cell in Grid.objects)
        {
            if (cell != null && cell.gameObject != null)
            {
                Destroy(cell.gameObject);
            }
        }

        DragPanel.localPosition = panelDefaultPosition;
    }

    public void OnTweenCompleted(UITweener tween)
    {
        animating = false;
    }

    private void ChatLogReceived()
    {
        if (lastActiveTab == "c")
        {
            RegisterEventPump(RebuildChatLog);
        }
    }

    private void ChatMessageReceived(ChatMessage message)
    {
        if (lastActiveTab == "c")
        {
            RegisterEventPump(RebuildChatLog);
        }
    }

    private void ChatInboxReceived()
    {
        if (lastActiveTab == "p")
        {
            RegisterEventPump(RebuildChatInbox);
        }
    }

    private void PrivateMessageReceived(GameMessage message)
    {
        if (lastActiveTab == "p")
        {
            RegisterEventPump(RebuildChatInbox);
        }
    }

    private void FriendsListModified()
    {
        if (lastActiveTab == "p")
        {
            RegisterEventPump(RebuildChatInbox);
        }
        else if (lastActiveTab == "c")
        {
            RegisterEventPump(RebuildChatLog);
        }
    }

    private void PendingGiftChestsReceived()
    {
        if (lastActiveTab == "p")
        {
            RegisterEventPump(RebuildChatInbox);
        }
    }

    private void PendingGiftChestReceived(DailyGiftItem chest)
    {
        if (lastActiveTab == "p")
        {
            RegisterEventPump(RebuildChatInbox);
        }
    }

    public override void ButtonPressed(iButton button)
    {
        if (animating) { return; }
        if (rebuildingInbox) { return; }
        if (rebuildingLog) { return; }

        switch (button._TYPE)
        {
            case "tab":
                Toggle();
                break;

            case "chat":
                SoundManager.ExecuteSoundEvent("OnMenuToggled");
                ShowChatTab();
                break;

            case "message":
                SoundManager.ExecuteSoundEvent("OnMenuToggled");
                ShowMessageTab();
                break;

            case "filter":
                RebuildChatInbox();
                break;

            case "submitChat":
                string cMessage = ChatInput.text;
                if (cMessage.Length == 0) { return; }
                Account.SubmitChatMessage(cMessage);
                ChatInput.text = string.Empty;
                SoundManager.ExecuteSoundEvent("OnMenuToggled");
                break;

            case "ad":
                Application.OpenURL("http://www.torlanex.com/mightandmayhem/redirect/bugreport.php?user=" + AuthManager.displayName.Replace("#", "-"));
                break;

            case "friends":
                SocialMenu.Show();
                break;

            case "forums":
                Application.OpenURL("http://www.torlanex.com/mightandmayhem/redirect/forum.php");
                break;
        }
    }

    public override void ButtonContextPressed(iButton button)
    {
        ButtonPressed(button);
    }

    public void OnSwipe(SwipeGesture gesture)
    {
        if (gesture.Direction == FingerGestures.SwipeDirection.Right && gesture.StartPosition.x <= 100)
        {
            Show();
        }
        else if (gesture.Direction == FingerGestures.SwipeDirection.Left)
        {
            Hide();
        }
    }
}
