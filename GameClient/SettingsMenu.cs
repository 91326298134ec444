/*
 * Shows a modal settings panel that keeps five on/off preferences as PlayerPrefs floats, 1 for on
 * and 0 for off, and shows the account state. Show opens it through DisplayUI only when no
 * instance is active. Init records the instance, fills in missing preferences, paints the panel
 * through UpdateSettings and starts OpenSequence, which slides the content in and then unlocks
 * input. Each toggle press writes its preference, passes audio changes to SoundManager and
 * repaints. Closing runs CloseSequence, which locks input, animates out and removes the UI, and
 * OnClose then saves the preferences.
 */
using UnityEngine;
using System.Collections;

public class SettingsMenu : iManager {

    public GameObject Background;

    public GameObject Content1;
    public GameObject Content2;

    public UISprite Button_MessageAlerts;
    public UISprite Button_GameAlerts;
    public UISprite Button_Music;
    public UISprite Button_SFX;
    public UISprite Button_Ambience;
    public UILabel Text_MessageAlerts;
    public UILabel Text_GameAlerts;
    public UILabel Text_Music;
    public UILabel Text_SFX;
    public UILabel Text_Ambience;

    public UILabel RegisteredEmail;

    public GameObject Account_Registered;
    public GameObject Account_Unregistered;

    public GameObject Account_Registered_Facebook;
    public GameObject Account_Registered_ResetPassword;

    /// <summary>
    /// Set in Init. Show opens a new menu only while this is null, and Hide and
    /// RemoteUpdateSettings act only when it is non-null.
    /// </summary>
    public static SettingsMenu ActiveInstance;
    /// <summary>
    /// Gates ButtonPressed. It is false until OpenSequence starts the slide-in and becomes false
    /// again at the first step of CloseSequence, so presses during the close animation are ignored
    /// and the close cannot start twice.
    /// </summary>
    private bool isReady = false;

    public static string MenuToReturnTo = "MainMenu";
    public static void Show() {
        if (ActiveInstance == null) {
            DisplayUI("SettingsMenu", -3.4f);
        }
    }

    public static void Hide() {
        if (ActiveInstance != null) {
            // Removes the UI at once, without the animation in CloseSequence.
            RemoveUI(ActiveInstance._mID);
        }
    }

    public override void Init() {
        base.Init();
        ActiveInstance = this;

        // Move back
        Vector3 tPos = gameObject.transform.position;
        // Only z changes; x and y stay where the UI was placed.
        gameObject.transform.position = new Vector3(
            tPos.x,
            tPos.y,
            -4.8f);

        // Defaults
        if (!PlayerPrefs.HasKey("s_ma")) {
            // A missing key defaults to 1, so on a first launch every option starts on. Keys that
            // already exist are left alone, including ones holding 0.
            PlayerPrefs.SetFloat("s_ma", 1f);
        }

        if (!PlayerPrefs.HasKey("s_ga")) {
            PlayerPrefs.SetFloat("s_ga", 1f);
        }

        if (!PlayerPrefs.HasKey("s_mu")) {
            PlayerPrefs.SetFloat("s_mu", 1f);
        }

        if (!PlayerPrefs.HasKey("s_fx")) {
            PlayerPrefs.SetFloat("s_fx", 1f);
        }

        if (!PlayerPrefs.HasKey("s_am")) {
            PlayerPrefs.SetFloat("s_am", 1f);
        }

        // Runs after the defaults are written, so every GetFloat in UpdateSettings finds its key.
        UpdateSettings();

        // Sets the start state for OpenSequence: the background is fully transparent and both
        // panels sit two screen heights above the origin. For example, on a 1080-pixel-tall screen
        // that is 2160 units up.
        DisplayUtils.SetUIObjectOpacity(Background, 0f);
        Content1.transform.localPosition = (Vector3.up * Screen.height * 2);
        Content2.transform.localPosition = (Vector3.up * Screen.height * 2);


        StartCoroutine(OpenSequence());
    }

    /// <summary>
    /// Fades the background to half opacity over 0.25 s, waits 0.2 s, then slides both panels from
    /// two screen heights up to the origin over 0.3 s. isReady is set as soon as the slide starts,
    /// not when it ends, so buttons respond while the panels are still moving.
    /// </summary>
    protected IEnumerator OpenSequence () {
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0.5f);
        yield return new WaitForSeconds(0.2f);
        TweenPosition tpc1 = TweenPosition.Begin(Content1.gameObject, 0.3f, Vector3.zero);
        // Setting from and to after Begin pins the tween to run from the off-screen start point to
        // the origin.
        tpc1.to = Vector3.zero;
        tpc1.from = (Vector3.up * Screen.height * 2);
        TweenPosition tpc2 = TweenPosition.Begin(Content2.gameObject, 0.3f, Vector3.zero);
        tpc2.to = Vector3.zero;
        tpc2.from = (Vector3.up * Screen.height * 2);
        isReady = true;
    }

    /// <summary>
    /// Reverses OpenSequence. The panels slide from the origin to two screen heights below it, the
    /// background fades out 0.2 s later, and after another 0.3 s the menu removes itself by its own
    /// _mID, about 0.5 s after the call.
    /// </summary>
    protected IEnumerator CloseSequence () {
        isReady = false;

        TweenPosition tpc1 = TweenPosition.Begin(Content1.gameObject, 0.3f, Vector3.zero);
        tpc1.to = (Vector3.up * Screen.height * -2);
        tpc1.from = Vector3.zero;
        TweenPosition tpc2 = TweenPosition.Begin(Content2.gameObject, 0.3f, Vector3.zero);
        tpc2.to = (Vector3.up * Screen.height * -2);
        tpc2.from = Vector3.zero;
        yield return new WaitForSeconds(0.2f);
        TweenAlpha.Begin(Background.gameObject, 0.25f, 0f);
        yield return new WaitForSeconds(0.3f);
        RemoveUI(_mID);
    }

    public override void OnClose() {
        base.OnClose();
        // Writes to disk the preferences changed in ButtonPressed.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Static so it can be passed to ModalRegisterAccount as a callback. After registration it
    /// repaints the account section, and it does nothing if the settings menu has closed in the
    /// meantime.
    /// </summary>
    private static void RemoteUpdateSettings()
    {
        if (ActiveInstance == null)
            return;

        ActiveInstance.UpdateSettings();
    }

    /// <summary>
    /// Repaints the whole panel from current state. AuthManager.IsRegistered picks the account
    /// block, and for a registered account the Facebook login state picks between the Facebook
    /// block and the reset-password block. Each option shows the active sprite and "on" only when
    /// its stored value is exactly 1.
    /// </summary>
    private void UpdateSettings () {
        if (AuthManager.IsRegistered) {
            Account_Registered.SetActive(true);
            Account_Unregistered.SetActive(false);
            // Puts the display name on the first line and the account ID on a second line after
            // "Support Id: ".
            RegisteredEmail.text = AuthManager.AuthConfig.DisplayName + "\nSupport Id: " + AuthManager.AuthConfig.AccountID.ToString();

            if (FB.IsLoggedIn) {
                Account_Registered_Facebook.SetActive(true);
                Account_Registered_ResetPassword.SetActive(false);
            } else {
                Account_Registered_Facebook.SetActive(false);
                Account_Registered_ResetPassword.SetActive(true);
            }
        } else {
            Account_Registered.SetActive(false);
            Account_Unregistered.SetActive(true);
        }

        Button_MessageAlerts.spriteName = PlayerPrefs.GetFloat("s_ma") == 1f ? "9slice_button" : "button_inactive";
        Text_MessageAlerts.text = PlayerPrefs.GetFloat("s_ma") == 1f ? "on" : "off";
        Button_GameAlerts.spriteName = PlayerPrefs.GetFloat("s_ga") == 1f ? "9slice_button" : "button_inactive";
        Text_GameAlerts.text = PlayerPrefs.GetFloat("s_ga") == 1f ? "on" : "off";
        Button_Music.spriteName = PlayerPrefs.GetFloat("s_mu") == 1f ? "9slice_button" : "button_inactive";
        Text_Music.text = PlayerPrefs.GetFloat("s_mu") == 1f ? "on" : "off";
        Button_SFX.spriteName = PlayerPrefs.GetFloat("s_fx") == 1f ? "9slice_button" : "button_inactive";
        Text_SFX.text = PlayerPrefs.GetFloat("s_fx") == 1f ? "on" : "off";
        Button_Ambience.spriteName = PlayerPrefs.GetFloat("s_am") == 1f ? "9slice_button" : "button_inactive";
        Text_Ambience.text = PlayerPrefs.GetFloat("s_am") == 1f ? "on" : "off";
    }

    public override void ButtonPressed(iButton button) {
        if (!isReady)
            return;

        // The click sound plays before the button type is checked, so it plays for every press
        // that gets past isReady, including types that have no case.
        SoundManager.ExecuteSoundEvent("ModalMenuClick");

        if (button._CLASS == iManager.iCLASS.iButton) {
            switch (button._TYPE) {
                case "gameAlerts":
                    // Flips the value: a stored 0 becomes 1, and any other value becomes 0.
                    PlayerPrefs.SetFloat("s_ga", PlayerPrefs.GetFloat("s_ga") == 0f ? 1f : 0f);
                    UpdateSettings();
                    break;
                case "messageAlerts":
                    PlayerPrefs.SetFloat("s_ma", PlayerPrefs.GetFloat("s_ma") == 0f ? 1f : 0f);
                    UpdateSettings();
                    break;
                case "music":
                    // Each audio toggle also sets the matching SoundManager volume to the same 1
                    // or 0, so the change is heard at once.
                    if (PlayerPrefs.GetFloat("s_mu") == 0f) {
                        PlayerPrefs.SetFloat("s_mu", 1f);
                        SoundManager.MusicVolume = 1f;
                    } else {
                        PlayerPrefs.SetFloat("s_mu", 0f);
                        SoundManager.MusicVolume = 0f;
                    }
                    UpdateSettings();
                    break;
                case "fx":
                    if (PlayerPrefs.GetFloat("s_fx") == 0f) {
                        PlayerPrefs.SetFloat("s_fx", 1f);
                        SoundManager.FXVolume = 1f;
                    } else {
                        PlayerPrefs.SetFloat("s_fx", 0f);
                        SoundManager.FXVolume = 0f;
                    }
                    UpdateSettings();
                    break;
                case "ambience":
                    if (PlayerPrefs.GetFloat("s_am") == 0f) {
                        PlayerPrefs.SetFloat("s_am", 1f);
                        SoundManager.AmbientVolume = 1f;
                    } else {
                        PlayerPrefs.SetFloat("s_am", 0f);
                        SoundManager.AmbientVolume = 0f;
                    }
                    UpdateSettings();
                    break;
                case "credits":
                    // Opens the credits menu, then runs this menu's close animation.
                    CreditsMenu.Show();
                    StartCoroutine(CloseSequence());
                    break;
                case "support":
                    Application.OpenURL("http://www.torlanex.com/mightandmayhem");
                    break;
                case "register":
                    // RemoteUpdateSettings is passed so the account section can refresh once
                    // registration finishes.
                    ModalRegisterAccount.Show(RemoteUpdateSettings);
                    break;
                case "changePassword":
                    Application.OpenURL("http://www.torlanex.com/authorizepasswordreset");
                    break;
                case "closeButton":
                    StartCoroutine(CloseSequence());
                    break;
                case "quit":
                    DisplayUtils.QuitGame();
                    break;
                default:
                    break;

            }
        }
    }

    public override void ButtonContextPressed(iButton button) {
        // Context presses act exactly like normal presses.
        ButtonPressed(button);
    }

}
