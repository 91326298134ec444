/*
 * Plays a sequence of character dialogues as a modal, one entry at a time. Show stores the
 * entries, the completion handler and the pause flag in static fields, then Next opens a fresh
 * ModalCharacterDialogue through DisplayUI for the current entry. Each instance's Init reads that
 * entry to set the portrait, its size, the title and the docking side, and Init_Sequence fades
 * everything in and shows the first phrase. Button presses show further phrases once the intro has
 * finished. After the last phrase, Close_Sequence animates out, advances the static index, and
 * either opens the next entry or restores time and calls the handler.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalCharacterDialogue : iManager {
	/// <summary>
	/// Shared by every instance; Init indexes it with currentDialogue, so Show must fill it before
	/// DisplayUI creates the instance.
	/// </summary>
	public static CharacterDialogue[] CharacterDialogues = null;

	public UITexture CharacterImage, Background;
	public UISprite Textbox;
	public UILabel Title, Dialogue;
	public GameObject ChatBubble;
	public UIAnchor ChatAnchor, PanelAnchor;
	/// <summary>
	/// Static so the position in the sequence carries from one instance to the next; only Show
	/// resets it and only Close_Sequence advances it.
	/// </summary>
	static int currentDialogue;
	/// <summary>
	/// Input gate: false while the intro or outro is animating, so presses in that time are
	/// ignored.
	/// </summary>
	bool sequenceCompleted;
	/// <summary>
	/// Index of the next phrase to show; it is per instance and restarts at 0 in each Init.
	/// </summary>
	int currentPhrase;
	public static System.Action OnCompletionHandler;
	/// <summary>
	/// Whether the sequence freezes game time while it shows (Show's pauseGame).
	/// </summary>
	static bool pausesGame = true;
	/// <summary>
	/// Copied from the current entry in Init; any value other than Left takes the mirrored
	/// right-hand layout.
	/// </summary>
	Alignment Docking;

	public static ModalCharacterDialogue ActiveInstance;
	/// <summary>
	/// Removes the current instance, then opens a new one only while the index is inside the array;
	/// past the end nothing is reopened.
	/// </summary>
	static void Next () {
		Hide();
		if (CharacterDialogues != null && currentDialogue < CharacterDialogues.Length) {
			DisplayUI("ModalCharacterDialogue", -8.8f, false);
		}
	}
	/// <summary>
	/// Starts a new sequence at dialogue 0 and replaces any handler still stored from an earlier
	/// sequence. With pauseGame false the scene behind keeps moving (game time is not frozen).
	/// </summary>
	public static void Show (CharacterDialogue[] characterDialogues, System.Action completionHandler, bool pauseGame = true) {
		// 如果当前有显示的对话框实例，先隐藏它
		if (ActiveInstance != null) {
			Hide();
		}

		// These fields are set before Next so that the Init of the new instance reads the new
		// sequence and pause flag.
		OnCompletionHandler = completionHandler;
		pausesGame = pauseGame;
		CharacterDialogues = characterDialogues;
		currentDialogue = 0;
		Next();
	}
	public static void Hide () {
		if (ActiveInstance != null) {
			RemoveUI(ActiveInstance._mID);
		}
	}
	public override void Init () {
		base.Init();
		ActiveInstance = this;

		ChatAnchor.executeEveryFrame = true;
		PanelAnchor.executeEveryFrame = true;

		currentPhrase = 0;
		// The portrait texture is loaded by enum name, e.g. Banditron loads
		// "UI/DialogueCharacters/Banditron".
		Docking = CharacterDialogues[currentDialogue].Alignment;

		CharacterImage.mainTexture = Resources.Load("UI/DialogueCharacters/" + CharacterDialogues[currentDialogue].Character.ToString()) as Texture2D;
		// The portrait's scale is its size in pixels, and its x is reused below as the slide-in
		// start and slide-out target.
		CharacterImage.cachedTransform.localScale = GetSizeForCharacter(CharacterDialogues[currentDialogue].Character);
		string title = CharacterDialogues[currentDialogue].Character.ToString();
		if (title == "DragonotronX") { title = "Dragonotron"; }
		// Underscores become spaces, e.g. Big_Chief shows as "Big Chief".
		Title.text = title.Replace("_", " ");
		ChatAnchor.absoluteOffset = GetOffsetForCharacter(CharacterDialogues[currentDialogue].Character);

		// Left: the portrait starts one width to the left (Banditron at x = -440), and the bubble
		// starts at 1% size so Init_Sequence can grow it.
		if (Docking == Alignment.Left) {
			CharacterImage.cachedTransform.localPosition = new Vector3(CharacterImage.cachedTransform.localScale.x * -1, CharacterImage.cachedTransform.localPosition.y, CharacterImage.cachedTransform.localPosition.z);
			ChatBubble.transform.localScale = Vector3.one * 0.01f;
		} else {
			// Right mirrors the left layout. The bubble offset's x is negated (Banditron -100
			// becomes 100), the panel docks bottom right, and the portrait starts at +width with a
			// negative x scale. The bubble, title and dialogue labels are flipped as well.
			ChatAnchor.absoluteOffset = new Vector2(-ChatAnchor.absoluteOffset.x, ChatAnchor.absoluteOffset.y);
			PanelAnchor.side = UIAnchor.Side.BottomRight;
			CharacterImage.cachedTransform.localPosition = new Vector3(CharacterImage.cachedTransform.localScale.x, CharacterImage.cachedTransform.localPosition.y, CharacterImage.cachedTransform.localPosition.z);
			CharacterImage.cachedTransform.localScale = new Vector3(-CharacterImage.cachedTransform.localScale.x, CharacterImage.cachedTransform.localScale.y,  CharacterImage.cachedTransform.localScale.z);
			ChatBubble.transform.localScale = new Vector3(-1, 1, 1) * 0.01f;
			Title.cachedTransform.localScale = new Vector3(-Title.cachedTransform.localScale.x, Title.cachedTransform.localScale.y, Title.cachedTransform.localScale.z);
			Dialogue.cachedTransform.localScale = new Vector3(-Dialogue.cachedTransform.localScale.x, Dialogue.cachedTransform.localScale.y, Dialogue.cachedTransform.localScale.z);
		}

		// The portrait starts invisible and is faded in by Init_Sequence.
		DisplayUtils.SetUIObjectOpacity(CharacterImage.gameObject, 0f);

		StartCoroutine(Init_Sequence());
	}
	void ShowNextPhrase () {
		// Null or exhausted phrases start the outro, so the press after the last phrase closes the
		// entry. An entry with no phrases closes right after its intro.
		if (CharacterDialogues[currentDialogue].Phrases == null || currentPhrase >= CharacterDialogues[currentDialogue].Phrases.Length) {
			StartCoroutine(Close_Sequence());
		} else {
			Dialogue.multiLine = true;
			Dialogue.text = CharacterDialogues[currentDialogue].Phrases[currentPhrase];
			// Ignores time scale because game time may be almost frozen while the dialogue shows.
			iTween.PunchScale(Dialogue.gameObject, iTween.Hash("ignoretimescale", true, "amount", (Vector3.right + Vector3.up) * 5f, "time", 0.3f));
			currentPhrase++;
		}
	}
	IEnumerator Init_Sequence () {
		// Every tween here ignores time scale and every wait counts real seconds, so the animation
		// runs while game time is held nearly still.
		if (pausesGame) Time.timeScale = 0.0000001f;
		sequenceCompleted = false;

		TweenAlpha ta = TweenAlpha.Begin(Background.gameObject, 0.1f);
		ta.from = 0f;
		ta.to = 0.5f;
		ta.method = UITweener.Method.EaseIn;
		yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.1f));

		DisplayUtils.FadeUIObjectOpacity(CharacterImage.gameObject, 0f, 1f, 0.1f);
		// Slides the portrait from its off-side start to x = -30 (left) or 30 (right).
		TweenPosition tp = TweenPosition.Begin(CharacterImage.gameObject, 0.15f, new Vector3((Docking == Alignment.Left) ? -30f : 30f, CharacterImage.cachedTransform.localPosition.y,  CharacterImage.cachedTransform.localPosition.z));
		tp.ignoreTimeScale = true;
		yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.1f));

		DisplayUtils.FadeUIObjectOpacity(ChatBubble, 0f, 1f, 0.1f);
		if (Docking == Alignment.Left) {
			iTween.ScaleTo(ChatBubble, iTween.Hash("ignoretimescale", true, "scale", Vector3.one, "time", 0.1f));
		} else {
			iTween.ScaleTo(ChatBubble, iTween.Hash("ignoretimescale", true, "scale", new Vector3(-1, 1, 1), "time", 0.1f));
		}
		// The first phrase is shown during the intro, so currentPhrase is 1 before input is
		// accepted.
		ShowNextPhrase();
		yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.1f));

		// Only from here do presses advance phrases.
		sequenceCompleted = true;
	}
	IEnumerator Close_Sequence () {
		// Blocks presses so the outro cannot be started twice.
		sequenceCompleted = false;

		DisplayUtils.FadeUIObjectOpacity(ChatBubble, 1f, 0f, 0.1f);
		if (Docking == Alignment.Left) {
			iTween.ScaleTo(ChatBubble, iTween.Hash("ignoretimescale", true, "scale", Vector3.one * 0.01f, "time", 0.1f));
		} else {
			iTween.ScaleTo(ChatBubble, iTween.Hash("ignoretimescale", true, "scale", new Vector3(-1, 1, 1) * 0.01f, "time", 0.1f));
		}
		yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.1f));
		yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.1f));

		// The slide target is -scale.x. On the right side the scale is negative, so Banditron with
		// scale.x = -440 leaves toward x = 440.
		TweenPosition tp = TweenPosition.Begin(CharacterImage.gameObject, 0.15f, new Vector3(-CharacterImage.cachedTransform.localScale.x, CharacterImage.cachedTransform.localPosition.y,  CharacterImage.cachedTransform.localPosition.z));
		tp.ignoreTimeScale = true;
		TweenAlpha ta = TweenAlpha.Begin(Background.gameObject, 0.1f);
		ta.from = 0.5f;
		ta.to = 0f;
		ta.method = UITweener.Method.EaseIn;
		yield return StartCoroutine(DisplayUtils.WaitForRealSeconds(0.15f));

		//  check if there's more to this dialogue
		currentDialogue++;
		// At the end of the sequence, time is restored only if this sequence paused it. The
		// handler then runs before the modal is removed.
		if (currentDialogue >= CharacterDialogues.Length) {
			if (pausesGame) Time.timeScale = 1f;
			if (OnCompletionHandler != null)
				OnCompletionHandler();
			Hide();
		} else {
			// Next removes this instance and opens a new one, whose Init reads the advanced index.
			Next();
		}
	}
	/// <summary>
	/// Any button advances the dialogue, but only after the intro has completed.
	/// </summary>
	public override void ButtonPressed (iButton button) {
		if (sequenceCompleted) {
			ShowNextPhrase();
		}
	}
	public override void ButtonContextPressed(iButton button) {
		ButtonPressed(button);
	}
	/// <summary>
	/// Bubble anchor offsets for left docking; Init negates x for right docking. Characters not
	/// listed get (-100, -80).
	/// </summary>
	Vector2 GetOffsetForCharacter (DialogueCharacters character) {
		switch (character) {
			case DialogueCharacters.Banditron: return new Vector2(-100, -80);
			case DialogueCharacters.Big_Chief: return new Vector2(-150, -80);
			case DialogueCharacters.King_Dragon: return new Vector2(-420, -80);
			case DialogueCharacters.Lord_Bot: return new Vector2(-100, -80);
			case DialogueCharacters.QuestBot: return new Vector2(-50, -80);
			case DialogueCharacters.Faceless_Knight: return new Vector2(-130, -80);
			case DialogueCharacters.Urmuk: return new Vector2(-60, -80);
			case DialogueCharacters.Lorcan: return new Vector2(-195, -85);
			case DialogueCharacters.Realmcrush: return new Vector2(-195, -80);
			case DialogueCharacters.SOLO: return new Vector2(-155, -80);
			case DialogueCharacters.Infernus: return new Vector2(-125, -80);
			case DialogueCharacters.Corrodus: return new Vector2(-96, -70);
			case DialogueCharacters.DragonoTron: return new Vector2(0, -80);
			case DialogueCharacters.DragonoTronX: return new Vector2(-80, -80);
			case DialogueCharacters.Fat_Rat: return new Vector2(-150, -80);
		}
		return new Vector2(-100, -80);
	}
	/// <summary>
	/// Portrait sizes in pixels; characters not listed get (1, 1, 1).
	/// </summary>
	Vector3 GetSizeForCharacter (DialogueCharacters character) {
		switch (character) {
			case DialogueCharacters.Banditron: return new Vector3(440, 256, 1);
			case DialogueCharacters.Big_Chief: return new Vector3(360, 256, 1);
			case DialogueCharacters.King_Dragon: return new Vector3(768, 300, 1);
			case DialogueCharacters.Lord_Bot: return new Vector3(428, 256, 1);
			case DialogueCharacters.QuestBot: return new Vector3(192, 256, 1);
			case DialogueCharacters.Faceless_Knight: return new Vector3(312, 256, 1);
			case DialogueCharacters.Urmuk: return new Vector3(444, 256, 1);
			case DialogueCharacters.Lorcan: return new Vector3(500, 251, 1);
			case DialogueCharacters.Realmcrush: return new Vector3(500, 236, 1);
			case DialogueCharacters.SOLO: return new Vector3(500, 225, 1);
			case DialogueCharacters.Infernus: return new Vector3(329, 223, 1);
			case DialogueCharacters.Corrodus: return new Vector3(481, 228, 1);
			case DialogueCharacters.DragonoTron: return new Vector3(480, 288, 1);
			case DialogueCharacters.DragonoTronX: return new Vector3(480, 288, 1);
			case DialogueCharacters.Fat_Rat: return new Vector3(360, 222, 1);
		}
		return new Vector3(1, 1, 1);
	}
}
[System.Serializable]
public class CharacterDialogue {
	public DialogueCharacters Character;
	public Alignment Alignment;
	/// <summary>
	/// The constructor overwrites this default with its argument, which may be null; ShowNextPhrase
	/// treats null as no phrases.
	/// </summary>
	public string[] Phrases = new string[0];
	public CharacterDialogue (DialogueCharacters character, string[] phrases, Alignment alignment = Alignment.LEFT) {
		Character = character;
		Phrases = phrases;
		Alignment = alignment;
	}
}
