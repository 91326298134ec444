/*
 * Drops a loot bag from a defeated character and lets the player open it with a click; if the
 * player waits, the bag flashes and then opens by itself. Show takes a pooled object from the
 * battle manager. Init adds the bag's gold value to the battle total at once, registers the bag in
 * a static list and starts the drop. A progress value moves from Init to Dropped to Opened and
 * decides whether a click, a timer or PopAllLootBags may open the bag; opening sets Opened first,
 * so each bag opens once. After opening, the bag leaves the list, goes back to the pool and is
 * destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Models;
using UnityEngine;

public class BattleLootBag : MonoBehaviour
{
    [HideInInspector]
    public CharacterManager Owner;
    /// <summary>
    /// Bags that have been dropped and not yet opened; PopAllLootBags walks this list.
    /// </summary>
    public static List<BattleLootBag> ActiveLootBags = new List<BattleLootBag>();

    private int LootValue;

    private Progressions progress;

    private enum Progressions
    {
        Init = 0,
        Dropped = 1,
        Opened = 2,
        Completed = 3
    }

    public static void PopAllLootBags()
    {
        float d = 0;

        foreach (BattleLootBag blb in ActiveLootBags)
        {
            if(blb != null)
            {
                // Staggers the openings: the first bag opens after 0.3 s, the second after 0.6 s,
                // and so on.
                d += 0.3f;
                blb.PopOnDemand(d);
            }
        }
    }

    public static void Show(CharacterManager cm)
    {
        if (cm == null)
            return;

        // If the pool has no free object, no bag is shown.
        GameObject temp = BattleManager.Instance.battleLootBags.nextFree;
        if (temp != null)
        {
            temp.SetActive(true);
            BattleLootBag blb = temp.GetComponent<BattleLootBag>();
            if (blb == null)
                blb = temp.AddComponent<BattleLootBag>();

            blb.Owner = cm;
            blb.Init();
        }
    }

    public void Init()
    {
        foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            ps.enableEmission = false;
            ps.Stop();
        }
        gameObject.GetComponentInChildren<SkinnedMeshRenderer>().enabled = true;

        // In set-piece survival the value comes from the lower of the default tournament level and
        // five times the castle level, so castle level 4 gives level 20 unless the default is
        // lower; otherwise the owner's level is used.
        if (BattleManager.Instance.CachedBattleData.BattleType == BattleTypes.SetPieceSurvival)
            LootValue = CharacterData.GetLootValue(Mathf.Min(EliteTournament.DefaultCharacterLevel, Account.CastleLevel * 5));
        else
            LootValue = CharacterData.GetLootValue(Owner.CachedCharacter.Level);

        // Gold is added to the battle total at drop time, not when the bag opens.
        BattleManager.Instance.GoldLooted += LootValue;

        ActiveLootBags.Add(this);
        StartCoroutine(Begin());
    }

    public void PopOnDemand(float delay)
    {
        StartCoroutine(PopOnDemand_Sequence(delay));
    }

    IEnumerator PopOnDemand_Sequence(float delay)
    {
        yield return new WaitForSeconds(delay);
        // Waits for the drop animation to finish; a bag that is already opening is left alone.
        while (progress == Progressions.Init)
        {
            yield return null;
        }

        if (progress == Progressions.Dropped)
            StartCoroutine(OpenSequence());
    }

    private IEnumerator Begin()
    {
        if (Owner == null)
            yield break;

        Transform t = gameObject.transform;
        Transform ct = Owner.WorldObject.transform;

        if (t == null)
            yield break;
        if (ct == null)
            yield break;

        progress = Progressions.Init;

        t.localEulerAngles = Vector3.zero;
        // A near-zero scale keeps the bag invisible during the two-second wait.
        t.localScale = Vector3.one*0.0001f;
        Vector3 ctp = ct.position;
        // The bag starts at the owner's x and y, with z halved toward zero.
        t.position = new Vector3(ctp.x,ctp.y,ctp.z/2);

        gameObject.layer = LayerMask.NameToLayer("Default");

        DisplayUtils.SetLayerRecursively(t, "Default");
        BlobShadow.Create(t);

        gameObject.name = "Lootbag_" + Owner.CachedCharacter.GetName();
        
        yield return new WaitForSeconds(2.0f);

        foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            ps.enableEmission = true;
            ps.Play();
        }

        t.localScale = Vector3.one;
        gameObject.animation.Play("fall");
        yield return new WaitForSeconds(1.0f);
        gameObject.animation.Play("idle");

        progress = Progressions.Dropped;
        
        // If the bag is still unopened after five more seconds, it starts flashing.
        yield return new WaitForSeconds(5.0f);

        if(progress == Progressions.Dropped)
        {
            StartCoroutine(FlashSequence());
        }
    }

    IEnumerator FlashSequence()
    {
        Renderer r = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
        // Each toggle waits 0.01 s less than the one before (0.2 s, 0.19 s and so on), so the
        // flashing speeds up for about two seconds before the bag opens itself.
        float f = 0.2f;
        while (progress == Progressions.Dropped)
        {
            if (f > 0)
            {
                if (r != null)
                    r.enabled = !r.enabled;
                yield return new WaitForSeconds(f);
                f -= 0.01f;
            }
            else
            {
                // OpenSequence sets progress to Opened before its first wait, so this loop ends on
                // its next check.
                StartCoroutine(OpenSequence());
            }
        }
    }

    IEnumerator OpenSequence()
    {
        // Set first so that clicks, flashing and PopOnDemand cannot start a second opening.
        progress = Progressions.Opened;

        foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            ps.emissionRate = 0;
        }

        gameObject.animation.Play("open");
        
        yield return new WaitForSeconds(0.3f);

        Renderer r = gameObject.GetComponentInChildren<SkinnedMeshRenderer>();

        r.enabled = false;

        if (BattleManager.Instance.CachedBattleData.BattleType == BattleTypes.WorldEvent)
        {
            DisplayUtils.LoadUIParticle("Battle_LootBag_Open_Token", transform.FindChild("b_Origin/b_Sack").transform, Vector3.zero);
            // The souls text shows the wave bonus number only when it is above 1: a bonus of 3
            // gives "+3" and the icon, and a bonus of 1 gives "+" and the icon.
            BattleText.FloatingText(Owner, (string.Format("+{0}{1}", Account.account.WorldEventWaveBonus > 1 ? Account.account.WorldEventWaveBonus.ToString() : string.Empty, DisplayUtils.GetCurrencyIcon(CurrencyTypes.Souls))));
        }
        else
        {
            DisplayUtils.LoadUIParticle("Battle_LootBag_Open", transform.FindChild("b_Origin/b_Sack").transform, Vector3.zero);
            BattleText.FloatingText(Owner, "+" + LootValue.ToString() + DisplayUtils.GetCurrencyIcon(CurrencyTypes.Gold));
        }

        yield return new WaitForSeconds(0.35f);

        foreach (ParticleSystem ps in gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            ps.enableEmission = false;
            ps.Stop();
        }

        if (ActiveLootBags.Contains(this))
            ActiveLootBags.Remove(this);

        if (gameObject != null)
        {
            // The bag is returned to the pool, dropped from the pool's object list and then
            // destroyed.
            BattleManager.Instance.battleLootBags.freeObject(gameObject);
            BattleManager.Instance.battleLootBags.objectList.Remove(gameObject);
            GameObject.Destroy(gameObject);
        }
    }

    public void OnMouseUpAsButton()
    {
        // Only a bag that has finished dropping opens on click.
        switch (progress)
        {
            case Progressions.Init:
                return;
            case Progressions.Dropped:
                StartCoroutine(OpenSequence());
                break;
            case Progressions.Opened:
                break;
            case Progressions.Completed:
                break;
        }
    }
}
