/*
 * Shows a waiting indicator while a match or duel is being found, with a message whose dots
 * animate, an icon circling in a pattern chosen by battle type, and a cancel button that appears
 * after three seconds. Show first removes any open instance through the static ActiveModal. It
 * then stores the battle type and message in statics that Init reads. Cancel re-enables the
 * multiplayer and draft menus' buttons, sends a dequeue or duel cancel depending on the battle
 * type, and removes the UI.
 */
using System.Collections;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;

public class MultiplayerQueue : iManager
{
    public UISprite Icon;
    public UISprite Graphic;
    public UILabel Message;
    public UISlicedSprite MessageBG;
    public GameObject CancelButton;

    /// <summary>
    /// Angle in radians driving the icon's motion, advanced by 2 per second.
    /// </summary>
    private float seed = 0;
    private static BattleTypes battleType = BattleTypes.Internal_ArenaRandom_3v3;
    private static string CustomMessage = "Searching for Opponent";
    public static MultiplayerQueue ActiveModal;

    public static void Show(BattleTypes type, string message)
    {
        // Removing any existing instance first keeps a single queue modal on screen.
        Hide();
        battleType = type;
        CustomMessage = message;
        DisplayUI("MultiplayerQueue", -1.8f, false);
    }

    public static void Hide()
    {
        if (ActiveModal != null)
        {
            RemoveUI(ActiveModal._mID);
        }
    }

    public override void Init()
    {
        base.Init();

        // Registered so a later Show or Hide can remove this instance.
        ActiveModal = this;
        this.Message.text = CustomMessage;
        if (battleType == BattleTypes.Internal_ArenaDuel_1v1)
        {
            this.Icon.spriteName = "icon_submit";
            this.Graphic.spriteName = "icon_friends";

            this.Icon.MakePixelPerfect();
            this.Graphic.MakePixelPerfect();
        }
        else
        {
            this.Icon.spriteName = "icon_search_button";
            this.Graphic.spriteName = "icon_worldmap";

            this.Icon.MakePixelPerfect();
            this.Graphic.MakePixelPerfect();
            // The world-map graphic is enlarged 1.5x after its pixel-perfect resize.
            this.Graphic.cachedTransform.localScale = this.Graphic.cachedTransform.localScale * 1.5f;
        }

        CancelButton.SetActive(false);
        StartCoroutine(ShowCancelAfterDelay());
        StartCoroutine(UpdateMessage());
    }

    private IEnumerator ShowCancelAfterDelay()
    {
        yield return new WaitForSeconds(3f);
        // The cancel button appears three seconds after opening.
        if (this.CancelButton != null) CancelButton.SetActive(true);
    }

    private IEnumerator UpdateMessage()
    {
        int i = 0;
        while (true)
        {
            // Cycles ".  ", ".. ", "...", ".  " at one step per second, padded to three characters
            // so the text width stays the same; the loop runs for as long as the modal exists.
            switch (i % 4)
            {
                case 0: this.Message.text = CustomMessage + ".  "; break;
                case 1: this.Message.text = CustomMessage + ".. "; break;
                case 2: this.Message.text = CustomMessage + "..."; break;
                default: this.Message.text = CustomMessage + ".  "; break;
            }
            i++;
            yield return new WaitForSeconds(1f);
        }
    }

    public override void OnEnterFrame()
    {
        seed += Time.deltaTime * 2f;

        Vector3 pos = Icon.cachedTransform.localPosition;
        // The path is chosen by the sprite Init set: the duel graphic gives a radius-5 circle
        // around (50, 140), and other types an ellipse 35 wide and 15 tall around (0, 100).
        if (Graphic.spriteName == "icon_friends")
        {
            pos.x = Mathf.Sin(seed) * 5 + 50;
            pos.y = Mathf.Cos(seed) * 5 + 140;
        }
        else
        {
            pos.x = Mathf.Sin(seed) * 35;
            pos.y = Mathf.Cos(seed) * 15 + 100;
        }

        Icon.cachedTransform.localPosition = pos;
    }

    public override void ButtonPressed(iButton button)
    {

        switch (button._TYPE)
        {
            case "cancel":
                MultiplayerMenu.buttonsDisabled = false;
                DraftBattleMenu.buttonsDisabled = false;
                // Random 3v3 queues are left with a dequeue request and duels with a duel cancel;
                // other battle types send neither.
                if (battleType == BattleTypes.Internal_ArenaRandom_3v3 || battleType == BattleTypes.Internal_ArenaDraftRandom_3v3) GameOperations.RequestDequeueForMatch();
                if (battleType == BattleTypes.Internal_ArenaDuel_1v1) GameOperations.CancelDuel();
                SoundManager.ExecuteSoundEvent("TallyMusicCompleted");
                RemoveUI(this._mID);
                break;
        }
    }
    public override void ButtonContextPressed(iButton button) { ButtonPressed(button); }
}
