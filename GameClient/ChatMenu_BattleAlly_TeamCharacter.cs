/*
 * Shows one battle character's icon, death skull and health bar in a chat ally panel, and keeps
 * the skull and bar current during the battle. Set draws the icon once, stores a copy of the
 * character and the owning account ID, then refreshes the status. Two battle events later replace
 * that copy with fresh data matched by BattleCharacterGuid. Remote account updates serve the
 * stored owner, and end of turn serves the local player's own characters. Start subscribes to both
 * events and OnDestroy removes them.
 */
using UnityEngine;
using UnityEngine.UI;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

public class ChatMenu_BattleAlly_TeamCharacter : MonoBehaviour
{
    public RawImage Icon;
    public Image Skull;
    public Slider Health;

    private int cachedOwner;
    private BattleCharacterModel cachedData;

    public void Set(BattleCharacterModel data, int owner)
    {
        if (data == null) { return; }

        // The dead state is drawn into the icon only here, so later updates change the skull but
        // not the icon.
        DisplayUtils.SetCharacterIcon(data.CharacterID, data.Evolution, Icon, data.IsDead, false);

        cachedData = data.Duplicate();
        cachedOwner = owner;

        UpdateStatus();
    }
    private void UpdateStatus()
    {
        Skull.enabled = cachedData.IsDead;
        Health.value = cachedData.CurrentHealthRatio;
        // A ratio of 0.2 shows a red bar, while 0.25 or more shows green.
        Health.targetGraphic.color = cachedData.CurrentHealthRatio < 0.25f ? Color.red : Color.green;
    }

    private void Start()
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
        if (cachedData == null) { return; }
        if (data.AccountData.ID != cachedOwner) { return; }

        foreach (var character in data.AccountData.Team.Characters)
        {
            if (character != null && character.BattleCharacterGuid == cachedData.BattleCharacterGuid)
            {
                cachedData = character.Duplicate();
                UpdateStatus();
            }
        }
    }
    private void OnTurnEndOut()
    {
        if (cachedData == null) { return; }
        // End of turn refreshes only entries owned by the local account, and other players'
        // entries wait for remote updates.
        if (cachedOwner != Account.AccountID) { return; }

        var data = BattleSystem.CurrentBattle.BattleData.GetAccountModel(Account.AccountID);

        foreach (var character in data.Team.Characters)
        {
            if (character != null && character.BattleCharacterGuid == cachedData.BattleCharacterGuid)
            {
                cachedData = character.Duplicate();
                UpdateStatus();
            }
        }
    }
}
