/*
 * Builds one character-pool section of the encyclopedia. Awake hides the template. Init sets the
 * title and clones the template once for each id returned by the three GetCharacterPool calls,
 * with first argument 1, 2 and 3. A clone is marked locked when the castle level is below the pool
 * id, and faded when the account lacks the character. Tapping a clone reads its stored id and
 * shows a tooltip with that character's name, flavor text and rarity.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ModalCharacterEncyclopedia_Pool : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText Title;
	public GameObject Grid;
	public GameObject Template;
	#endregion
	
	void Awake()
	{
		Template.SetActive (false);
	}
	
	public void Init(int poolId)
	{
		Title.SetText (LanguageIds.IconSublabel_CharacterPool, poolId);

		// Locking depends only on the pool: castle level 2 locks every character in pool 3.
		foreach (int character_id in Account.GetCharacterPool(1, poolId))
			CreateCharacterNode (character_id, Account.CastleLevel < poolId);

		foreach (int character_id in Account.GetCharacterPool(2, poolId))
			CreateCharacterNode (character_id, Account.CastleLevel < poolId);

		foreach (int character_id in Account.GetCharacterPool(3, poolId))
			CreateCharacterNode (character_id, Account.CastleLevel < poolId);
	}
	
	private GameObject CreateCharacterNode(int characterId, bool locked)
	{
		GameObject node = Instantiate (Template) as GameObject;
		node.SetActive (true);
		
		Transform nodeT = node.transform;
		Transform templateT = this.Template.transform;
		
		// The clone goes under the template's parent, with the template's position and scale.
		nodeT.SetParent(templateT.parent);
		nodeT.localPosition = templateT.localPosition;
		nodeT.localScale = templateT.localScale;
		
		// The character id is stored on the node so OnCharacterNodeTapped can read it back with
		// GetId.
		node.SetId (characterId);
		
		// Rarity 2 passes 2 to SetCharacterIcon; any other rarity passes 1.
		DisplayUtils.SetCharacterIcon (characterId, GameMetadata.Characters[characterId].Rarity == 2 ? 2 : 1, node.GetComponentInChildren<UnityEngine.UI.RawImage>() , locked);
		if(!Account.HasCharacter(characterId))
			DisplayUtils.SetAlpha(node.GetComponentInChildren<UnityEngine.UI.RawImage>(), 0.5f);
		
		// The first child Image is shown only on locked nodes.
		node.GetComponentInChildren<UnityEngine.UI.Image>().gameObject.SetActive(locked);
		
		return node;
	}
	
	public void OnCharacterNodeTapped(GameObject source)
	{
		Character character = GameMetadata.Characters [source.GetId ()];
		
		Tooltip.Show (source.transform.position,
		              Localization.GetString (character.GetFlavor()),
		              Localization.GetString (character.GetName()),
		              Localization.GetString (character.GetRarityDisplayString()),
		              " ");
	}
}
