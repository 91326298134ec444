/*
 * Fills a character shop tile from metadata. It uses the character's first evolution for the name,
 * description and banner, and the character's own currency and cost for the price; an unknown ID
 * is logged and leaves the tile unchanged.
 */
using TorlaNex.MightAndMayhem.Client.Data;

public class iShopCharacter : iButton
{
    public UILabel Name;
    public UILabel Price;
    public UILabel Description;
    public UISprite Banner;

    private int characterId = 0;
    
    public void Set(int cid)
    {
        if (!GameMetadata.Characters.ContainsKey(cid))
        {
            DisplayUtils.LogError("iShopCharacter.Set : Invalid Character ID [" + cid + "]");
            return;
        }

        Character myCharacter = GameMetadata.Characters[cid];
        Evolution evo = myCharacter.GetEvolution(1);

        Name.text = evo.Name;
        Description.text = evo.Description;

        DisplayUtils.SetCharacterBanner(myCharacter.CharacterID, evo.EvolutionNumber, Banner);

        Price.text = DisplayUtils.GetCurrencyIcon(myCharacter.PurchaseCurrencyType) + myCharacter.PurchaseCost.ToString();
    }
}
