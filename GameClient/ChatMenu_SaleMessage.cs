/*
 * Shows a sale's title and picks its description by comparing dates against ServerTime.Now. Before
 * StartDate the text includes the time until start, before EndDate the time until end, and
 * otherwise the description alone in a third template.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class ChatMenu_SaleMessage : MonoBehaviour
{
    public LocalizedText Title;
    public LocalizedText Description;

    private Sale cachedSale;

    public void Set(Sale sale)
    {
        if (sale == null) { return; }

        cachedSale = sale;

        Title.SetText(sale.TitleId);

        // A sale starting in two hours takes this branch and shows a two hour span.
        if(cachedSale.StartDate > ServerTime.Now)
        {
            Description.SetText(2256, 0, Localization.GetString(cachedSale.DescriptionId), DisplayUtils.TimespanToLocalizedString(cachedSale.StartDate - ServerTime.Now));
        }
        else if(cachedSale.EndDate > ServerTime.Now)
        {
            Description.SetText(2257, 0, Localization.GetString(cachedSale.DescriptionId), DisplayUtils.TimespanToLocalizedString(cachedSale.EndDate - ServerTime.Now));
        }
        else
        {
            Description.SetText(2258, 0, Localization.GetString(cachedSale.DescriptionId));
        }
    }
}
