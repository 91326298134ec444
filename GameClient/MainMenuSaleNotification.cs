/*
 * Shows a sale banner with a live countdown. Set stores the sale, writes the time remaining until
 * its end and loads an icon material by banner id. Update refreshes the countdown each frame and
 * destroys the banner once the end time has passed. OnPress opens the sale notice for the stored
 * sale.
 */
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Data;

public class MainMenuSaleNotification : MonoBehaviour 
{
	#region [ Unity UI To-Map ]
	public LocalizedText DateRange;
	public UnityEngine.UI.RawImage Icon;
	#endregion
	
	[HideInInspector]
	public Sale cachedSale = null;

	public void Set(Sale sale) 
	{
		if(sale == null)
			return;

		this.cachedSale = sale;

		if (this.DateRange != null)
		{
			if(sale.EndDate > ServerTime.Now)
			{
				this.DateRange.SetText(string.Format("{0}",  DisplayUtils.TimespanToLocalizedString(sale.EndDate - ServerTime.Now)));
			}
			else
			{
				this.DateRange.SetText(string.Empty);
			}
		}

		if (this.Icon != null)
		{
			// The material is loaded from Resources by the sale's BannerId; when none is found,
			// the icon keeps its current material.
			Material newMaterial = Resources.Load(string.Format("UI/SalesIcons/si_{0}", this.cachedSale.BannerId), typeof(Material)) as Material;
			if (newMaterial != null)
				this.Icon.material = newMaterial;
		}
	}

	void Update()
	{
		if(this.DateRange == null || this.cachedSale == null)
			return;

		// Once the end time passes, the whole banner object is destroyed instead of showing a zero
		// or negative time.
		if(this.cachedSale.EndDate > ServerTime.Now)
			this.DateRange.SetText(string.Format("{0}", DisplayUtils.TimespanToLocalizedString(this.cachedSale.EndDate - ServerTime.Now)));
		else
			Destroy (this.gameObject);
	}
	
	public void OnPress()
	{
		ModalSaleNotice.Show (this.cachedSale);
		SoundManager.ExecuteSoundEvent ("ModalMenuClick");
	}
}
