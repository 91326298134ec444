/*
 * Show opens a single chat panel and Hide closes it, with ActiveInstance tracking the one that is
 * open. Awake subscribes to four account events, and OnDestroy removes the same handlers so a
 * closed panel gets no further calls. Each event, and each tab switch, runs Rebuild, which
 * destroys the current rows, fills the list for the active tab from the account's collections, and
 * refreshes every tab's counter and notification dot.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.Social.Models;

/// <summary>
/// Chat panel with four tabs: public chat, private inbox, friends and alliance members. The list of
/// the open tab is rebuilt from the account whenever its data changes; rows act on their own taps.
/// </summary>
public class ChatMenu : UI_Menu
{
    #region Public Members
    public ChatMenu_Tab ChatTab;
    public ChatMenu_Tab InboxTab;
    public ChatMenu_Tab FriendsTab;
    public ChatMenu_Tab AllianceTab;

    public GameObject ListContent;
    public GameObject ChatMessageTemplate;
    public GameObject PrivateMessageTemplate;
    public GameObject FriendTemplate;
    public GameObject AllyTemplate;

    public InputField ChatInput;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; Show does nothing while it is set, and Hide does
    /// nothing while it is null.
    /// </summary>
    private static ChatMenu ActiveInstance;
    #endregion

    #region Private Members
    private enum Tabs
    {
        Chat,
        Inbox,
        Friends,
        Alliance
    }

    /// <summary>
    /// Read by Rebuild to decide which account collection fills the list.
    /// </summary>
    private Tabs activeTab = Tabs.Chat;
    #endregion

    #region Creation Methods
    public static void Show()
    {
        if (ActiveInstance != null) { return; }

        UI_Menu.Display("ChatMenu");
    }

    public static void Hide()
    {
        if (ActiveInstance == null) { return; }

        ActiveInstance.Close();
    }
    #endregion

    #region Unity Methods
    protected override void Awake()
    {
        base.Awake();
        ActiveInstance = this;

        // The templates stay inactive; AddRow activates only their copies.
        ChatMessageTemplate.SetActive(false);
        PrivateMessageTemplate.SetActive(false);
        FriendTemplate.SetActive(false);
        AllyTemplate.SetActive(false);

        // The chat log and friends events call Rebuild directly, while the two message events go
        // through adapters that drop their argument.
        Account.ChatLogReceived += Rebuild;
        Account.ChatMessageReceived += OnChatMessageReceived;
        Account.PrivateMessageReceived += OnPrivateMessageReceived;
        Account.FriendsListModified += Rebuild;

        ShowTab(Tabs.Chat);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (ActiveInstance == this) { ActiveInstance = null; }

        // Mirrors Awake exactly: the account's events outlive the panel and would otherwise keep
        // calling a destroyed one.
        Account.ChatLogReceived -= Rebuild;
        Account.ChatMessageReceived -= OnChatMessageReceived;
        Account.PrivateMessageReceived -= OnPrivateMessageReceived;
        Account.FriendsListModified -= Rebuild;
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// The message itself is unused; the whole list is rebuilt from the account.
    /// </summary>
    private void OnChatMessageReceived(ChatMessage message)
    {
        Rebuild();
    }

    private void OnPrivateMessageReceived(GameMessage message)
    {
        Rebuild();
    }

    private void ShowTab(Tabs tab)
    {
        activeTab = tab;

        // Only public chat can be written to from here.
        ChatInput.gameObject.SetActive(tab == Tabs.Chat);

        Rebuild();
    }

    private void Rebuild()
    {
        // The templates are passed as the list to keep, so only cloned rows are removed.
        DestroyImmediateChildren(ListContent, new List<GameObject>() { ChatMessageTemplate, PrivateMessageTemplate, FriendTemplate, AllyTemplate }, true);

        switch (activeTab)
        {
            case Tabs.Chat:
                // Public chat is listed oldest first, and the inbox below is listed newest first.
                foreach (ChatMessage message in Account.ChatLog.Values.OrderBy(m => m.Timestamp))
                {
                    AddRow(ChatMessageTemplate).GetComponent<ChatMenu_ChatMessage>().Set(message);
                }
                break;
            case Tabs.Inbox:
                foreach (GameMessage message in Account.ChatInbox.Values.OrderByDescending(m => m.Timestamp))
                {
                    AddRow(PrivateMessageTemplate).GetComponent<ChatMenu_PrivateMessage>().Set(message);
                }
                break;
            case Tabs.Friends:
                foreach (Friendship friend in Account.FriendList.Values)
                {
                    AddRow(FriendTemplate).GetComponent<ChatMenu_Friend>().Set(friend);
                }
                break;
            case Tabs.Alliance:
                // With no alliance, the list stays empty and the counter below shows 0.
                if (Account.Alliance != null)
                {
                    foreach (AllianceMemberData member in Account.Alliance.Members.Values)
                    {
                        AddRow(AllyTemplate).GetComponent<ChatMenu_Ally>().Set(member);
                    }
                }
                break;
        }

        // Counters are refreshed for all four tabs, not just the active one.
        ChatTab.Counter.SetText(Account.ChatLog.Count.ToString());
        InboxTab.Counter.SetText(Account.ChatInbox.Count.ToString());
        FriendsTab.Counter.SetText(Account.FriendList.Count.ToString());
        AllianceTab.Counter.SetText(Account.Alliance != null ? Account.Alliance.Members.Count.ToString() : "0");

        // Unread private messages and friend requests waiting for an answer are flagged.
        ChatTab.Notification.SetActive(false);
        InboxTab.Notification.SetActive(Account.ChatInbox.Values.Any(m => !m.HasViewed));
        FriendsTab.Notification.SetActive(Account.FriendList.Values.Any(f => f.FriendshipType == FriendshipTypes.FriendRequest));
        AllianceTab.Notification.SetActive(false);
    }

    private GameObject AddRow(GameObject template)
    {
        GameObject go = Instantiate(template) as GameObject;
        go.SetActive(true);
        Transform t = go.transform;
        t.SetParent(ListContent.transform);
        // Keeps the template's scale on the clone after it is reparented.
        t.localScale = template.transform.localScale;
        return go;
    }
    #endregion

    #region Button Handlers
    public void OnChatTabTapped()
    {
        SoundManager.ExecuteSoundEvent("MenuClick");
        ShowTab(Tabs.Chat);
    }

    public void OnInboxTabTapped()
    {
        SoundManager.ExecuteSoundEvent("MenuClick");
        ShowTab(Tabs.Inbox);
    }

    public void OnFriendsTabTapped()
    {
        SoundManager.ExecuteSoundEvent("MenuClick");
        ShowTab(Tabs.Friends);
    }

    public void OnAllianceTabTapped()
    {
        SoundManager.ExecuteSoundEvent("MenuClick");
        ShowTab(Tabs.Alliance);
    }

    /// <summary>
    /// The message is sent as typed (Account censors it); the list updates when the server echoes
    /// it back.
    /// </summary>
    public void OnSendTapped()
    {
        string text = ChatInput.text.Trim();
        // Input that is empty or only whitespace sends nothing and stays in the field.
        if (text.Length == 0) { return; }

        Account.SubmitChatMessage(text);
        // The field is cleared only after a message has been submitted.
        ChatInput.text = string.Empty;
    }

    public void OnCloseTapped()
    {
        Close();
    }
    #endregion
}
