using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;

/*
 * AI logic specifically for the Tutorials
 */
public class AI_Tutorial : AI_Smart
{
}
