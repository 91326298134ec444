/*
 * Shows the player's friend relationships filtered by the static SelectedType tab, and links a
 * Facebook login to the account. Show opens the menu only for registered players; Init removes the
 * quick and chat tabs, subscribes to Account.FriendsListModified and opens the remembered tab.
 * Each Show* method toggles the tab visuals, resets DragPanel to the position captured in Init and
 * calls RebuildFriendsList, which destroys the previous nodes and clones friendTemplate once per
 * matching Friendship. The close button recreates only the tabs Init removed before calling
 * RemoveUI, and OnClose unsubscribes from the list event. ButtonPressed ignores input while
 * isReady is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Network.Models;
using TorlaNex.Social.Models;
using TorlaNex.Authentication.Client.Models;

/// <summary>
/// Friends list with tabs for friends, pending requests and ignored players, plus friend code and
/// Facebook linking.
/// </summary>
public class SocialMenu : iManager {
	/// <summary>
	/// Init sets this, and Show displays the menu only while it is null, so a second Show call does
	/// not open a second copy.
	/// </summary>
	public static SocialMenu ActiveInstance;
	/// <summary>
	/// Static so the last selected tab survives closing and reopening the menu.
	/// </summary>
	public static FriendshipTypes SelectedType = FriendshipTypes.Friends;

	public GameObject Background;
	public GameObject Content1;
	public GameObject Content2;
	public UILabel FriendCode;
	public GameObject FriendsTab;
	public GameObject PendingTab;
	public GameObject IgnoredTab;
	public UILabel FacebookText;

	public GameObject friendTemplate;
	public nui_AutoSizedGridOrdered FriendsGrid;
	public Transform DragPanel;

	/// <summary>
	/// Stays false until Init finishes; OnFBLogin sets it back to true in its finally block,
	/// whatever the login result.
	/// </summary>
	private bool isReady = false;
	private bool removedChatTab = false;
	private bool removedQuickTab = false;
	/// <summary>
	/// Each tab switch writes this back to DragPanel, so switching tabs returns the list to where
	/// it was when the menu opened.
	/// </summary>
	private Vector3 panelDefaultPosition = Vector3.zero;

	public static void Show() {
		// Unregistered players get a registration prompt instead; after registering, Show is
		// called again.
		if (!AuthManager.IsRegistered) {
			Dictionary<string,Action> buttons = new Dictionary<string, Action>();
			buttons.Add("Register Now!", OnRegisterNowPressed);
			buttons.Add("Maybe Later.", null);

			iAlert.ShowAlert(
				"Register Account!", 
				"Social features require account registration. By registering you will gain access to friends, alliances, and many other features!",
				buttons);
		} else {
			if (ActiveInstance == null) iManager.DisplayUI("SocialMenu", -3.4f, false);
		}
	}

	private static void OnRegisterNowPressed()
	{
		ModalRegisterAccount.Show(Show, null);
	}

	public override void Init()
	{
		base.Init();

		// Remembers which tabs were actually removed so that only those are recreated on close.
		removedChatTab = iChatTab.Remove();
		removedQuickTab = iQuickTab.Remove();

		// This must be captured before the tab switch below, because each Show* method writes this
		// value back to DragPanel; otherwise the panel would be moved to Vector3.zero.
		panelDefaultPosition = DragPanel.localPosition;
		ActiveInstance = this;
		Vector3 lp = gameObject.transform.position;
		gameObject.transform.position = new Vector3(lp.x, lp.y, -0.8f);
		friendTemplate.SetActive(false);

		// Unsubscribed in OnClose; without that, the closed menu would keep receiving list
		// changes.
		Account.FriendsListModified += OnFriendsListModified;
		RebuildFriendsList();
		// The displayed friend code is derived from the account ID and upper-cased.
		FriendCode.text = FriendCodes.Encode(Account.AccountID).ToUpper();
		
		if (!FB.IsLoggedIn) {
			FacebookText.text = "Connect to\nFacebook!";
		} else {
			FacebookText.text = "Like us on\nFacebook!";
		}
		
		// Both request types open the pending tab, and any other value falls back to the friends
		// tab.
		switch(SelectedType) {
			case FriendshipTypes.Friends: ShowFriends(); break;
			case FriendshipTypes.Ignored: ShowIgnored(); break;
			case FriendshipTypes.FriendRequest: ShowPending(); break;
			case FriendshipTypes.FriendRequestSent: ShowPending(); break;
			default: ShowFriends(); break;
		}

		isReady = true;
	}

	private IEnumerator OpenSequence()
	{
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f);
		yield return new WaitForSeconds(0.2f);
		
		var tpc1 = TweenPosition.Begin(Content1, 0.3f, Vector3.zero);
		tpc1.to = Vector3.zero;
		tpc1.@from = Vector3.up*(Screen.height*2);

		var tpc2 = TweenPosition.Begin(Content2, 0.3f, Vector3.zero);
		tpc2.to = Vector3.zero;
		tpc2.@from = Vector3.up*(Screen.height*2);

		isReady = true;
	}

	private IEnumerator CloseSequence()
	{
		isReady = false;
		yield return null;
		RemoveUI(_mID);
	}

	public override void OnClose()
	{
		base.OnClose();
		Account.FriendsListModified -= OnFriendsListModified;
	}

	private void RebuildFriendsList() {
		iContextMenu.Clear();

		foreach (Transform t in FriendsGrid.objects) {
			Destroy(t.gameObject);
		}

		List<Transform> _Nodes = new List<Transform>();
		// OrderBy puts false before true, so offline entries come first; the Reverse below flips
		// this. For online A and offline B, the sort gives [B, A] and the reversed grid shows [A,
		// B].
		List<Friendship> friendships = Account.FriendList.Values
			.OrderBy(o => o.IsOnline)
			.ToList();

		foreach(Friendship f in friendships) {
			// The pending tab shows requests both received and sent.
			if (SelectedType == FriendshipTypes.FriendRequest) {
				// This branch applies only when SelectedType is FriendRequest; if it is
				// FriendRequestSent, the else branch keeps only sent requests.
				if (f.FriendshipType != FriendshipTypes.FriendRequest && f.FriendshipType != FriendshipTypes.FriendRequestSent) continue;
			} else if (f.FriendshipType != SelectedType) continue;

			GameObject node = Instantiate(friendTemplate) as GameObject;
			node.SetActive(true);
			Transform t = node.transform;
			t.parent = friendTemplate.transform.parent;
			t.localPosition = friendTemplate.transform.localPosition;
			t.localScale = friendTemplate.transform.localScale;
			
			_Nodes.Add(t);
			iFriend fr = t.GetComponent<iFriend>();
			if (fr != null) {
				fr.Set(f);
				fr._Owner = this;
				fr._ID = f.AccountID;
				// The node's type is the enum name, for example "Ignored".
				fr._TYPE = f.FriendshipType.ToString();
			}
		}

		_Nodes.Reverse();
		FriendsGrid.objects = _Nodes.ToArray();
		FriendsGrid.repositionNow = true;
	}

	/// <summary>
	/// Unlike Init, there is no default case, so any other SelectedType value leaves the list as it
	/// was when the event fires.
	/// </summary>
	private void OnFriendsListModified() {
		switch(SelectedType) {
			case FriendshipTypes.Friends: ShowFriends(); break;
			case FriendshipTypes.Ignored: ShowIgnored(); break;
			case FriendshipTypes.FriendRequest: ShowPending(); break;
			case FriendshipTypes.FriendRequestSent: ShowPending(); break;
		}
	}

	private void ShowFriends() {
		FriendsTab.SetActive(true);
		PendingTab.SetActive(false);
		IgnoredTab.SetActive(false);
		this.DragPanel.localPosition = panelDefaultPosition;
		
		RebuildFriendsList();
	}

	private void ShowPending() {
		FriendsTab.SetActive(false);
		PendingTab.SetActive(true);
		IgnoredTab.SetActive(false);
		this.DragPanel.localPosition = panelDefaultPosition;
		
		RebuildFriendsList();
	}

	private void ShowIgnored() {
		FriendsTab.SetActive(false);
		PendingTab.SetActive(false);
		IgnoredTab.SetActive(true);
		this.DragPanel.localPosition = panelDefaultPosition;
		
		RebuildFriendsList();
	}

	private void OnFriendRequestSent() {
		iPushAlert.ShowAlert("Friend Request Sent!");
	}

	public override void ButtonPressed(iButton button)
	{
		// Ignores input until Init has finished or while the close sequence runs.
		if (!isReady) return;
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		
		switch (button._TYPE) {
			case "closeButton":
				// Only the tabs that Init actually removed are recreated, so a tab that was absent
				// on open stays absent.
				if (removedQuickTab) iQuickTab.Create();
				if (removedChatTab) iChatTab.Create();
				RemoveUI(_mID);
				break;
			case "addFriend":
				ModalEnterFriendCode.Show(OnFriendRequestSent);
				break;
			case "showFriends":
				SelectedType = FriendshipTypes.Friends;
				ShowFriends();
				break;
			case "showPending":
				// The pending tab is selected as FriendRequest, which RebuildFriendsList widens to
				// include sent requests as well.
				SelectedType = FriendshipTypes.FriendRequest;
				ShowPending();
				break;
			case "showIgnored":
				SelectedType = FriendshipTypes.Ignored;
				ShowIgnored();
				break;
			case "referAFriend":
				ModalReferAFriend.Show();
				break;
			case "facebookConnect":
				// Logged in but unregistered binds the Facebook account; logged in and registered
				// opens the like page instead.
				if (FB.IsLoggedIn) {
					if (!AuthManager.IsRegistered) {
						BindFacebookAccount();
					} else {
						Application.OpenURL("http://www.studio.example/mightandmayhem/redirect/like.html");
					}
				} else {
					// The wait indicator is hidden in OnFBLogin's finally block, whatever the
					// login result.
					iWait.Show();
					FB.Login("email", OnFBLogin);
				}
				break;
		}
	}

	private void OnFBLogin(FBResult result)
	{
		try {
			// Both a null and an empty error string count as success.
			if (result.Error != null && result.Error != String.Empty) {
				DisplayUtils.Log(result.Error);
				DisplayUtils.Log(result.Text);
				iAlert.ShowAlert("Login Error", result.Error, "Okay");
				return;
			}

			// A result with no error but no active login is treated as a cancellation and changes
			// nothing on screen.
			if(FB.IsLoggedIn) {
				FacebookText.text = "Facebook\nConnected!";

				DisplayUtils.Log("Facebook UserID: "+FB.UserId);
				// Runs only after a successful login, so the bind request is sent with a logged-in
				// Facebook session.
				BindFacebookAccount();
			} else {
				DisplayUtils.LogWarning("User canceled Facebook login");
			}
		} finally {
			iWait.Hide();
			isReady = true;
		}
	}
	
	private void BindFacebookAccount() {
		GameOperations.BindSocialAccountRequest(SocialNetworkProviders.Facebook);
		// A completion event is logged right after the bind request is issued, without waiting for
		// its result.
		ApmetrixCustom.logEvent(2, "Completed", "Facebook_Registration", "Login");
	}

	public override void ButtonContextPressed(iButton button) {
		ButtonPressed(button);
	}
};
