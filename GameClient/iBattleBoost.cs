using UnityEngine;

using TorlaNex.AppUtilities;

using TorlaNex.MightAndMayhem.Client;
using TorlaNex.MightAndMayhem.Client.Data;

/// <summary>
/// Shop row for one battle boost; it redraws itself when the account reports a change to the same
/// id.
/// </summary>
public class iBattleBoost : iSelectableButton 
{
	public UILabel Name;
	public UILabel Description;
	public UILabel APCost;
	public UILabel Owned;
	public UILabel Price;
	public UILabel Requirement;
	public UISprite Lock;
	public UISprite Icon;

	private int battleBoostId;

	/// <summary>
	/// Use this for initialization
	/// </summary>
	private void Start () 
	{
		// Register for account events to refresh display
		Account.BattleBoostAdded 	+= OnBattleBoostModified;
		Account.BattleBoostRemoved 	+= OnBattleBoostModified;
		Account.BattleBoostModified	+= OnBattleBoostModified;
	}

	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	private void OnDestroy()
	{
		// Unregister for account events to refresh display
		Account.BattleBoostAdded 	-= OnBattleBoostModified;
		Account.BattleBoostRemoved 	-= OnBattleBoostModified;
		Account.BattleBoostModified	-= OnBattleBoostModified;
	}

	/// <summary>
	/// Raises the BattleBoost account event.
	/// </summary>
	/// <param name="id">Battle boost identifier.</param>
	private void OnBattleBoostModified(int id)
	{
		// Only the boost this row shows triggers a redraw; every row hears every boost event.
		if (id == battleBoostId)
		{
			Set(id);
		}
	}

	/// <summary>
	/// Use to reset the element, sets all child labels to invisible
	/// </summary>
	public void Disable()
	{
		if( Name != null)
		{
			Name.enabled = false;
		}
		
		if( Requirement != null)
		{
			Requirement.enabled = false;
		}
		
		if( Description != null)
		{
			Description.enabled = false;
		}
		
		if( APCost != null)
		{
			APCost.enabled = false;
		}
		
		if( Owned != null)
		{
			Owned.enabled = false;
		}
		
		if( Price != null )
		{
			Price.enabled = false;
		}
		
		if( Lock != null )
		{
			Lock.enabled = false;
		}
		
		if( Icon != null )
		{
			// A null ability clears the icon, leaving nothing from the previous boost.
			DisplayUtils.SetAbilityIcon(null as Ability, Icon);
		}
	}

	/// <summary>
	/// Set the member values to display for this item
	/// </summary>
	/// <param name="id">Battle boost identifier.</param>
	public void Set(int id)
	{
		// Note the battle boostItemId for this control
		battleBoostId = id;

		// Disable this control
		Disable();

		// Make sure we have metadata for this battle boost
		if (!GameMetadata.BattleBoosts.ContainsKey(id))
		{
			// No battle boost metadata - OUT
			return;
		}

		// Grab our battle boost metadata
		BattleBoost battleBoostItem = GameMetadata.BattleBoosts[id];

		// No battle boostItem? OUT
		if (battleBoostItem == null)
		{
			return;
		}

		// Set the Name
		if (Name != null)
		{
			Name.enabled = true;
			Name.text = battleBoostItem.Name;
		}
		
		// Set the Description
		if (Description != null)
		{
			Description.enabled = true;
			Description.text = battleBoostItem.Description;
		}

		// Set the Requirement
		if (Requirement != null)
		{
			// Ignore the requirement if out current quantity is more 1, this is owned equipment
			if (!Account.BattleBoosts.ContainsKey(battleBoostItem.ID) || Account.BattleBoosts[battleBoostItem.ID] == 0)
			{
				// Determine if we are restricted from display this battle boost based on trophies or castle level
				if (battleBoostItem.LevelRequirement > Account.CastleLevel)
				{
					Requirement.enabled = true;
					Requirement.text = "Requires\nCastle " + battleBoostItem.LevelRequirement.ToString();
				}
				else if (battleBoostItem.TrophyRequirement > Account.Trophies)
				{
					Requirement.enabled = true;
					Requirement.text = "Requires\n₉" + battleBoostItem.TrophyRequirement.ToString();
				}
			}
		}
		
		// Set the AP Cost
		if (APCost != null)
		{
			APCost.enabled = true;
			APCost.text = battleBoostItem.APCost.ToString() + " AP";
		}

		// Set wether this item is owned and in what quantity
		if (Owned != null)
		{
			// Do we own any of this battle boost?
			if (Account.BattleBoosts.ContainsKey(id) && Account.BattleBoosts[id] > 0)
			{
				Owned.enabled = true;
				Owned.text = "^" + Account.BattleBoosts[id].ToString();
			}
		}
		
		// Set the PurchaseCost and PurchaseCurrencyType
		if (Price != null)
		{
			// Only display price tag if we aren't restricted from the battle boost by trophies or castle level
			if (battleBoostItem.LevelRequirement <= Account.CastleLevel &&
			    battleBoostItem.TrophyRequirement <= Account.Trophies)
			{
				// If we don't own anymore, display the price tag
				if (!Account.BattleBoosts.ContainsKey(id) || Account.BattleBoosts[id] == 0)
				{
					Price.enabled = true;
					Price.text = DisplayUtils.GetCurrencyIcon(battleBoostItem.PurchaseCurrencyType) + battleBoostItem.PurchaseCost.ToString();
				}
			}
		}
		
		// Set the Texture
		if (Icon != null)
		{
			Icon.enabled = true;

			// Owned equipment gets displayed without darkening no matter what
			if (Account.BattleBoosts.ContainsKey(id) && Account.BattleBoosts[id] > 0)
			{
				DisplayUtils.SetAbilityIcon(battleBoostItem.GetAbility(), Icon, false);
			}
			else
			{
				// Only restricted equipment is darkened, un-restricted equipment is shown as normal
				if (battleBoostItem.LevelRequirement <= Account.CastleLevel &&
				    battleBoostItem.TrophyRequirement <= Account.Trophies)
				{
					// Show the item as normal
					DisplayUtils.SetAbilityIcon(battleBoostItem.GetAbility(), Icon, false);
				}
				else
				{
					// Darken the unavailable items
					DisplayUtils.SetAbilityIcon(battleBoostItem.GetAbility(), Icon, true);
				}
			}
		}
	}

	/// <summary>
	/// Raises the press event, triggered thru the button render
	/// </summary>
	/// <param name="isPressed">If set to <c>true</c> is pressed.</param>
	public override void OnPress(bool isPressed)
	{
		// Call the parent to handle button details first
		base.OnPress(isPressed);
	}
}
