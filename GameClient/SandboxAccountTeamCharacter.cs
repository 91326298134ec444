/*
 * Shows one battle character's icon, picked by character ID and evolution, and its level as text.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using TorlaNex.MightAndMayhem.Client.Data;
using UnityEngine.UI;

public class SandboxAccountTeamCharacter : MonoBehaviour
{
	
	public RawImage Icon;
	
	public LocalizedText Level;
	#region Public APIs
	public void Set(BattleCharacterModel character)
	{
		DisplayUtils.SetCharacterIcon(character.CharacterID, character.Evolution, this.Icon);
		Level.SetText(character.Level.ToString());
	}
	#endregion
}
