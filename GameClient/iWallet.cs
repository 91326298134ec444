/*
 * Shows the account's gold, orbs and gems and keeps them in step with Account's change events,
 * which are subscribed in Start and removed in OnDestroy. Each change animates the matching
 * counter and punches its icon. A gold change also refreshes the cap label and sets a fill target
 * that Update eases the gold bar toward.
 */
using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine;

public class iWallet : MonoBehaviour
{
    public iLabel Gold, Orbs, Gems;
    public UILabel GoldMax;
    public UILabel GoldIcon, OrbsIcon, GemsIcon;
    public UISlider GoldBar;

    private float targetGoldValue;

    private void Start()
    {
        Account.GoldModified += UpdateGoldCounter;
        Account.OrbsModified += UpdateOrbsCounter;
        Account.GemsModified += UpdateGemsCounter;
        Account.CastleLevelModified += UpdateGoldMax;

        if (Gold != null)
        {
            Gold.IsNumber = true;
            Gold.StaticFirst = false;
            // Counters are seeded here before the Update* calls below animate toward the same
            // current amounts.
            Gold.SetValue(Account.Gold);
        }
        if (Orbs != null)
        {
            Orbs.IsNumber = true;
            Orbs.StaticFirst = false;
            Orbs.SetValue(Account.Orbs);
        }
        if (Gems != null)
        {
            Gems.IsNumber = true;
            Gems.StaticFirst = false;
            Gems.SetValue(Account.Gems);
        }

        UpdateGoldMax();
        UpdateGoldCounter();
        UpdateOrbsCounter();
        UpdateGemsCounter();

        if (GoldBar != null)
        {
            // Snaps the bar to the fraction that UpdateGoldCounter just computed, so the first
            // frame shows the real fill instead of easing in.
            GoldBar.sliderValue = targetGoldValue;
        }
    }

    private void OnDestroy()
    {
        Account.GoldModified -= UpdateGoldCounter;
        Account.OrbsModified -= UpdateOrbsCounter;
        Account.GemsModified -= UpdateGemsCounter;
        Account.CastleLevelModified -= UpdateGoldMax;
    }

    private void UpdateGoldMax()
    {
        if(GoldMax != null)
        {
            // The Max label is shown only when gold is at or above the cap for the current castle
            // level. It is checked again on every gold or castle-level change.
            if(Account.Gold >= DataUtils.GetCastleGoldCap(Account.CastleLevel))
            {
                GoldMax.enabled = true;
                GoldMax.text = "Max: " + DataUtils.GetCastleGoldCap(Account.CastleLevel);
            }
            else
            {
                GoldMax.enabled = false;
            }
        }
    }

    private void UpdateGoldCounter()
    {
        if (Gold != null)
        {
            Gold.AnimateValue(Account.Gold);
        }
        UpdateGoldMax();
        if(GoldBar != null)
        {
            // The fill fraction is gold divided by the cap: 1500 gold against a cap of 2000 gives
            // 0.75.
            targetGoldValue = (float)Account.Gold / (float)DataUtils.GetCastleGoldCap(Account.CastleLevel);
        }
        if (GoldIcon != null)
        {
            iTween.PunchScale(GoldIcon.gameObject, Vector3.one * 10f, .65f);
        }
    }

    private void UpdateOrbsCounter()
    {
        if(Orbs != null)
        {
            Orbs.AnimateValue(Account.Orbs);
        }
        if (OrbsIcon != null)
        {
            iTween.PunchScale(OrbsIcon.gameObject, Vector3.one * 10f, .65f);
        }
    }

    private void UpdateGemsCounter()
    {
        if (Gems != null)
        {
            Gems.AnimateValue(Account.Gems);
        }
        if (GemsIcon != null)
        {
            iTween.PunchScale(GemsIcon.gameObject, Vector3.one * 10f, .65f);
        }
    }

    public void Update()
    {
        if(GoldBar != null)
        {
            // Lerping with factor deltaTime moves the bar about 1/60 of the remaining distance per
            // frame at 60 fps, which gives a slow ease toward the target.
            GoldBar.sliderValue = Mathf.Lerp(GoldBar.sliderValue, targetGoldValue, Time.deltaTime);
        }
    }
}
