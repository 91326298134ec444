using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// An item tile of the workshop and the item draft. A negative id is an item still being crafted:
/// the tile shows that item's icon with the crafting marker instead of the owned count.
/// </summary>
public class iItem : iSelectableButton
{
	public UISprite _Icon;
	public UILabel _Count;
	public GameObject _Crafting;

	public void Set(int id)
	{
		int itemId = Mathf.Abs(id);
		DisplayUtils.SetItemIcon(itemId, _Icon);

		if (_Crafting != null)
		{
			_Crafting.SetActive(id < 0);
		}

		if (_Count != null)
		{
			// Owned copies are counted from the account; draft items carry no count.
			int owned = Account.Items.ContainsKey(itemId) ? Account.Items[itemId].NumberOwned : 0;
			_Count.enabled = id > 0 && owned > 1;
			_Count.text = owned.ToString();
		}
	}

	/// <summary>
	/// Moves a screen's item selection from the button selected before to this one (the item tiles
	/// show the selection) and shows the item of the button's id in the screen's labels (a screen
	/// without a description label passes null).
	/// </summary>
	public static void Select(ref iButton selected, iButton node, UILabel name, UILabel description)
	{
		iSelectableButton previous = selected as iSelectableButton;
		if (previous != null)
			previous.SetSelected(false);

		selected = node;
		iSelectableButton tile = node as iSelectableButton;
		if (tile != null)
			tile.SetSelected(true);

		if (GameMetadata.Items.ContainsKey(node._ID))
		{
			Item item = GameMetadata.Items[node._ID];
			name.text = item.Name;
			if (description != null)
				description.text = item.Description;
		}
	}
}
