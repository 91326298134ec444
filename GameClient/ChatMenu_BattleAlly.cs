/*
 * Shows one player of the current battle in the chat ally list: the name, role text and icon, a
 * dimmed state when disconnected, an optional highlight, and a row of team character nodes cloned
 * from a template. Set keeps a Duplicate of the account data in cachedData. The battle event
 * handlers subscribed in Start and removed in OnDestroy use its ID so they react only to updates
 * for this row's account.
 */
using UnityEngine;
using TorlaNex;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using System.Linq;
using UnityEngine.UI;

public class ChatMenu_BattleAlly : MonoBehaviour
{
    public LocalizedText Name;
    public LocalizedText Info;
    public Image Role;
    public Image Background;
    public GameObject TeamGrid;
    public GameObject TeamTemplate;

    public BattleAccountModel cachedData;

    public void Set(RemoteAccountStatusModel data, bool highlight = false)
    {
        if (data == null)
        {
            return;
        }

        // The template stays hidden; only the clones made in CreateTeamNode are shown.
        TeamTemplate.SetActive(false);

        Name.SetText(data.AccountData.Name, data.AccountData.NameLanguageId);

        switch (data.AccountData.Team.Role)
        {
            case TeamRoles.Attack:
                Info.SetText(2302);
                Role.sprite = SpriteMap.GetSprite("Type_Fighter_Standard");
                break;
            case TeamRoles.Defend:
                Info.SetText(2303);
                Role.sprite = SpriteMap.GetSprite("Type_Tank_Standard");
                break;
            case TeamRoles.Heal:
                Info.SetText(2304);
                Role.sprite = SpriteMap.GetSprite("Type_Healer_Standard");
                break;
            default: // None
                // With no role, the info line shows the enemies-defeated count instead of a role
                // name.
                Info.SetText(2305, data.EnemiesDefeated);
                Role.sprite = SpriteMap.GetSprite("Type_Fighter_Standard");
                break;
        }

        if (!data.IsConnected)
        {
            Name.alpha = 0.5f;
            DisplayUtils.SetAlpha(Role, 0.5f);
            // A disconnected player's info line is written after the role switch, so the
            // disconnected text replaces the role text.
            Info.SetText(2306);
        }
        else
        {
            Name.alpha = 1;
            DisplayUtils.SetAlpha(Role, 1);
        }

        DisplayUtils.SetAlpha(Background, highlight ? 0.12f : 0);

        cachedData = data.AccountData.Duplicate();

        RebuildTeam();
    }

    private void RebuildTeam()
    {
        foreach (Transform t in TeamGrid.GetImmediateChildren())
        {
            Destroy(t.gameObject);
        }

        var cached = new System.Collections.Generic.List<BattleCharacterModel>();
        // Even indices append and odd indices insert at the front, then the list is reversed:
        // characters A B C D E become D B A C E and then E C A B D.
        for (int i = 0; i < cachedData.Team.Characters.Count; i++)
        {
            if (i % 2 == 0)
            {
                cached.Add(cachedData.Team.Characters[i]);
            }
            else
            {
                cached.Insert(0, cachedData.Team.Characters[i]);
            }
        }
        cached.Reverse();

        foreach (var c in cached)
        {
            CreateTeamNode(c);
        }
    }

    private Transform CreateTeamNode(BattleCharacterModel data)
    {
        GameObject go = Instantiate<GameObject>(TeamTemplate);
        go.SetActive(true);
        Transform t = go.transform;
        Transform test = TeamTemplate.transform;
        // Each clone is placed under the template's parent with the template's local position and
        // scale.
        t.SetParent(test.parent);
        t.localPosition = test.localPosition;
        t.localScale = test.localScale;

        var node = go.GetComponent<ChatMenu_BattleAlly_TeamCharacter>();
        if (node != null)
        {
            // The node receives the owning account ID along with the character.
            node.Set(data, cachedData.ID);
        }

        return t;
    }

    void Start()
    {
        BattleEvents.OnRemotePlayerDataUpdated += OnRemoteAccountDataUpdated;
        BattleEvents.OnTurnEndOut += OnTurnEndOut;
    }

    private void OnDestroy()
    {
        BattleEvents.OnRemotePlayerDataUpdated -= OnRemoteAccountDataUpdated;
        BattleEvents.OnTurnEndOut -= OnTurnEndOut;
    }

    private void OnRemoteAccountDataUpdated(RemoteAccountStatusModel data)
    {
        if (cachedData == null)
        {
            return;
        }

        if (data.AccountData.ID != cachedData.ID)
        {
            return;
        }

        // reorder team check
        if (cachedData.Team.Characters.Where(c => c != null).Select(c => c.CharacterID).ToList() !=
            data.AccountData.Team.Characters.Where(c => c != null).Select(c => c.CharacterID).ToList())
        {
            cachedData = data.AccountData.Duplicate();
            RebuildTeam();
        }

        // The enemies-defeated count is refreshed on every update for this account, but only when
        // it has no role.
        if (data.AccountData.Team.Role == TeamRoles.None)
        {
            Info.SetText(2305, data.EnemiesDefeated);
        }
    }

    private void OnTurnEndOut()
    {
        if (cachedData == null)
        {
            return;
        }

        // Only the row for the local player reacts at turn end, and it reads fresh data from
        // BattleSystem.CurrentBattle.
        if (cachedData.ID != Account.AccountID)
        {
            return;
        }

        BattleAccountModel data = BattleSystem.CurrentBattle.BattleData.GetAccountModel(Account.AccountID);

        // reorder team check
        if (cachedData.Team.Characters.Where(c => c != null).Select(c => c.CharacterID).ToList() !=
            data.Team.Characters.Where(c => c != null).Select(c => c.CharacterID).ToList())
        {
            cachedData = data.Duplicate();
            RebuildTeam();
        }

        if (data.Team.Role == TeamRoles.None)
        {
            // Here the count is the number of opponent characters marked DefeatedThisBattle, taken
            // from the battle data rather than from an event.
            Info.SetText(2305, BattleSystem.CurrentBattle.BattleData.GetOpponentAccount().Team.Characters.Count(i => i.DefeatedThisBattle));
        }
    }
}
