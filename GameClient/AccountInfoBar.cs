/*
 * Shows the account's display name, castle level and icon, active battle flag, and trophy and
 * token totals on a bar. It reads each value from the static Account and redraws a part whenever
 * Account raises the matching event. Start finds the child widgets by GameObject name, seeds the
 * counters, refreshes every part once and then subscribes; OnDestroy removes the same five
 * handlers. The Show flags choose which parts are visible, and each update skips a widget that was
 * not found.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountInfoBar : MonoBehaviour
{
    public bool ShowName = true;
    public bool ShowTrophies = true;
    public bool ShowTokens = false;

    /// <summary>
    /// When false, FlagIconPressed ignores taps.
    /// </summary>
    public bool FlagSwappingEnabled = true;

    private LocalizedText Name;
    private LocalizedText Castle;
    private iLabel Trophies;
    private iLabel Tokens;

    private Image TokenIcon;
    private Image TrophyIcon;
    private RawImage CastleIcon;

    private RawImage FlagIcon;

    private void Start()
    {
        // Passing true also finds inactive children, so a part hidden earlier can still be bound;
        // if two children share a name, the later one visited wins.
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            switch (t.name)
            {
                case "Name":
                    Name = t.GetComponent<LocalizedText>();
                    break;

                case "Castle":
                    Castle = t.GetComponent<LocalizedText>();
                    break;

                case "Trophies":
                    Trophies = t.GetComponent<iLabel>();
                    break;

                case "Tokens":
                    Tokens = t.GetComponent<iLabel>();
                    break;

                case "Icon_Token":
                    TokenIcon = t.GetComponent<Image>();
                    break;

                case "Icon_Trophy":
                    TrophyIcon = t.GetComponent<Image>();
                    break;

                case "Icon_Castle":
                    CastleIcon = t.GetComponent<RawImage>();
                    break;

                case "Flag":
                    FlagIcon = t.GetComponent<RawImage>();
                    break;
            }
        }

        // Sets the counters straight to the current totals before the Update calls below pass
        // those same totals to AnimateValue.
        SetDefaults();

        UpdateName();
        UpdateCastle();
        UpdateFlag();
        UpdateTrophies();
        UpdateTokens();

        // These events are static, so each handler keeps a reference to this bar and would keep
        // calling it unless OnDestroy removes it.
        Account.DisplayNameChanged += UpdateName;
        Account.BattleFlagActivated += UpdateFlag;
        Account.CastleLevelModified += UpdateCastle;
        Account.TrophiesModified += UpdateTrophies;
        Account.TokensModified += UpdateTokens;
    }

    private void OnDestroy()
    {
        Account.DisplayNameChanged -= UpdateName;
        Account.BattleFlagActivated -= UpdateFlag;
        Account.TrophiesModified -= UpdateTrophies;
        Account.CastleLevelModified -= UpdateCastle;
        Account.TokensModified -= UpdateTokens;
    }

    private void SetDefaults()
    {
        if (Trophies != null && ShowTrophies)
        {
            Trophies.SetValue(Account.Trophies);
        }

        if (Tokens != null && ShowTokens)
        {
            Tokens.SetValue(Account.Tokens);
        }
    }

    private void UpdateName()
    {
        if (Name == null)
        {
            return;
        }

        // With ShowName false the label is hidden and keeps its old text.
        Name.gameObject.SetActive(this.ShowName);
        if (!this.ShowName)
        {
            return;
        }

        Name.SetText(Account.DisplayName, Account.DisplayNameLanguageId);
    }

    private void UpdateCastle()
    {
        if (Castle != null)
        {
            Castle.SetText("{0}", Account.CastleLevel);
        }

        if (CastleIcon != null)
        {
            // The icon is mirrored horizontally on every update, before DisplayUtils sets its
            // image.
            CastleIcon.rectTransform.localScale = new Vector3(-1, 1, 1);
            DisplayUtils.SetCastleIcon(Account.CastleLevel, CastleIcon);
        }
    }

    private void UpdateFlag()
    {
        if (FlagIcon == null)
        {
            return;
        }

        // With no active battle flag, -1 is passed as the flag id.
        DisplayUtils.SetBattleFlagIcon(Account.ActiveBattleFlag == null ? -1 : Account.ActiveBattleFlag.BattleFlagID, FlagIcon);
    }

    private void UpdateTrophies()
    {
        if (Trophies != null)
        {
            // The label and the icon both follow ShowTrophies; the number animates only while
            // shown.
            this.Trophies.gameObject.SetActive(this.ShowTrophies);

            if (this.ShowTrophies)
            {
                Trophies.AnimateValue(Account.Trophies);
            }
        }

        if (TrophyIcon != null)
        {
            TrophyIcon.gameObject.SetActive(ShowTrophies);
        }
    }

    private void UpdateTokens()
    {
        if (Tokens != null)
        {
            // Same rule as for trophies, but driven by ShowTokens, which defaults to false.
            this.Tokens.gameObject.SetActive(this.ShowTokens);

            if (this.ShowTokens)
            {
                Tokens.AnimateValue(Account.Tokens);
            }
        }

        if (TokenIcon != null)
        {
            TokenIcon.gameObject.SetActive(this.ShowTokens);
        }
    }

    public void FlagIconPressed()
    {
        if (!this.FlagSwappingEnabled)
        {
            return;
        }

        ModalBattleFlagSelector.Show();
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
    }
}
