/*
 * Shows a sale announcement with a title, a description, a time line and a banner material. The
 * background fades to 0.75 alpha and the content slides in from above. Show stores the Sale in a
 * static field for Awake to read, and does nothing while an instance exists. The close button
 * works only after the open animation finishes.
 */
using TorlaNex.MightAndMayhem.Client.Data;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ModalSaleNotice : UI_Menu
{
	public GameObject Background;
	public GameObject Content;
	public RawImage Banner;
	public LocalizedText Title;
	public LocalizedText Description;
	public LocalizedText DateRange;

	private bool isReady;
	
	////////////////////////////////////////

	private static Sale cachedSale					= null;
    public static ModalSaleNotice ActiveInstance    = null;
	
	////////////////////////////////////////
	
	public static void Show(Sale sale)
	{
        if (ActiveInstance != null)
			return;
		cachedSale									= sale;
		Display("ModalSaleNotice");
	}

	public static void Hide()
	{
 		if(ActiveInstance == null)
			return;
		ActiveInstance.Close();
	}
	
	////////////////////////////////////////
	
	protected override void Awake()
	{
		base.Awake();
		ActiveInstance								= this;
        Title.SetText(cachedSale.TitleId);
        Description.SetText(cachedSale.DescriptionId);
		// The time line is picked by comparing against ServerTime.Now. Before the start it shows
		// the time until the start with text 2482, during the sale the time left with 2483, and
		// after the end the fixed text 2484. For example, a start two hours ahead gives 2482 with
		// a two-hour span.
		if(cachedSale.StartDate > ServerTime.Now)
		{
			DateRange.SetText(2482, 0, DisplayUtils.TimespanToLocalizedString(cachedSale.StartDate - ServerTime.Now));
		}
		else if(cachedSale.EndDate > ServerTime.Now)
		{
			DateRange.SetText(2483, 0, DisplayUtils.TimespanToLocalizedString(cachedSale.EndDate - ServerTime.Now));
		}
		else
		{
			DateRange.SetText(2484);
		}
		// The banner loads from Resources at "UI/SalesBanners/sb_" plus the banner id, so id 5
		// loads sb_5. If nothing loads, the banner keeps its current material.
		Material mat								= Resources.Load(string.Format("UI/SalesBanners/sb_{0}", cachedSale.BannerId), typeof(Material)) as Material;
		if(mat != null)
		{
			Banner.material							= mat;
		}
		
		DisplayUtils.SetUIObjectOpacity(Background, 0);
		Content.transform.localPosition			= Vector3.up * (Screen.height * 2);
		
		StartCoroutine(OpenSequence());
	}

	////////////////////////////////////////

	private IEnumerator OpenSequence()
	{
		isReady										= false;
		LeanTween.alpha(Background.gameObject, 0.75f, 0.25f);
		yield return new WaitForSeconds(0.2f);
		LeanTween.moveLocal(Content, Vector3.zero, 0.3f).setEase(LeanTweenType.easeOutQuad);
		yield return new WaitForSeconds(0.3f);
		isReady										= true;
	}
	
	private IEnumerator CloseSequence()
	{
		LeanTween.moveLocal(Content, Vector3.up * (Screen.height * -2), 0.3f).setEase(LeanTweenType.easeInQuad);
		yield return new WaitForSeconds(0.2f);
		LeanTween.alpha(Background.gameObject, 0f, 0.25f);
		yield return new WaitForSeconds(0.3f);
		Close();
	}
	
	////////////////////////////////////////
	
	public void OnCloseTapped()
	{
		if(!isReady)
			return;
		StartCoroutine(CloseSequence());
        // The sound plays at once, while the close sequence is still running.
        SoundManager.ExecuteSoundEvent("ModalMenuClick");
	}
}
