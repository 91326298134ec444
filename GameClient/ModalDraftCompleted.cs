/*
 * Shows the draft rank reached for the current victory count together with the crate rewards it
 * earns. On "collectReward" it slides out, clears the draft flags and passes the chest list and
 * completion callback on to ModalCrateBundle.Show. Show must run first, since CloseSequence reads
 * the static fields it fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using TorlaNex.MightAndMayhem.Client.Data;
using TorlaNex.MightAndMayhem.Client.Models;

public class ModalDraftCompleted : iManager
{
	
	public GameObject RankContainer;
	
	
	public GameObject Background;
	
	public GameObject Content;

	#region --- [ SHOW / HIDE ] ----------------------------------------------
	
	/// <summary>
	/// Kept only to be handed unchanged to the crate bundle on close.
	/// </summary>
	private static List<TreasureChest> cachedChestData;
	private static Action CompletionCallback;
	
	public static void Show( List<TreasureChest> chestData, Action completionCallback )
    {        
    	cachedChestData		= chestData;
		CompletionCallback = completionCallback;
		iManager.DisplayUI("ModalDraftCompleted", -7.8f );
	}
	
	#endregion
	
	
	
	#region --- [ MONO ] -----------------------------------------------------

	public override void Init()
	{
		base.Init();
		
		// Background starts transparent and Content parked two screen heights above, ready for
		// OpenSequence to fade and slide them in.
		DisplayUtils.SetUIObjectOpacity( Background , 0 );		
		Content.transform.localPosition = Vector3.up * Screen.height * 2;

		var reward	= EliteTournament.GetDraftRankRewards( Account.CurrentDraftVictories );
		
		// Children are matched by name, so the prefab must keep the names RankIcon, Title,
		// Reward1, Reward2 and Amount.
		foreach( var objTrans in RankContainer.GetComponentsInChildren<Transform>() )
		{
			if( objTrans.name == "RankIcon" )
			{
				var l		= objTrans.GetComponent<UISprite>();
				DisplayUtils.SetDraftRankIcon( Account.CurrentDraftVictories, l );
				l.MakePixelPerfect();
			}
			
			
			if( objTrans.name == "Title" )
			{
				objTrans.GetComponent<UILabel>().text =  EliteTournament.GetDraftRank( Account.CurrentDraftVictories );
			}
			
			
			if( objTrans.name == "Reward1" )
			{				
				// Each reward slot shows only when its crate count is above zero. With both counts
				// set, the standard slot sits at x 45 and the premium slot at x 135; with only one
				// set, that slot takes the centre at x 90.
				if( reward.StandardCrates > 0 )
				{
					objTrans.gameObject.SetActive( true );
					foreach( var objTrans2 in objTrans.gameObject.GetComponentsInChildren<Transform>() )
					{
						if( objTrans2.name == "Amount" )
						{
							objTrans2.GetComponent<UILabel>().text = string.Format("^{0}",reward.StandardCrates);
						}
					}
					
					if( reward.PremiumCrates > 0 )
					{
						objTrans.localPosition = new Vector3(45,-78,0);
					}
					else
					{
						objTrans.localPosition = new Vector3(90,-78,0);
					}
					
					
				}
				else
				{
					objTrans.gameObject.SetActive( false );
				}

			}
				
			if( objTrans.name == "Reward2" )
			{				
				if( reward.PremiumCrates > 0 )
				{
					objTrans.gameObject.SetActive( true );
					foreach( var objTrans2 in objTrans.gameObject.GetComponentsInChildren<Transform>() )
					{
						if( objTrans2.name == "Amount" )
						{
							objTrans2.GetComponent<UILabel>().text = string.Format("^{0}",reward.PremiumCrates);
						}
					}
					
					if( reward.StandardCrates > 0 )
					{
						objTrans.localPosition = new Vector3(135,-78,0);
					}
					else
					{
						objTrans.localPosition = new Vector3(90,-78,0);
					}
					
				}
				else
				{
					objTrans.gameObject.SetActive( false );
				}
				
			}
			
		}
		
		StartCoroutine( OpenSequence() );
	}
	
	private IEnumerator OpenSequence()
	{
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0.75f );

		yield return new WaitForSeconds( 0.2f );

		TweenPosition tpc		= TweenPosition.Begin( Content, 0.3f, Vector3.zero );
		tpc.to					= Vector3.zero;
		tpc.from				= Vector3.up * Screen.height * 2;
		
	}
	
	private IEnumerator CloseSequence()
	{
		TweenPosition tpc		= TweenPosition.Begin( Content, 0.3f, Vector3.zero );
		tpc.to					= Vector3.up * Screen.height * -2;
		tpc.from				= Vector3.zero ;
		
		yield return new WaitForSeconds( 0.2f );
		
		TweenAlpha.Begin(Background.gameObject, 0.25f, 0f );
		
		yield return new WaitForSeconds( 0.3f );

		// The draft flags are cleared before the crate bundle opens.
		Account.DraftStarted			= false;
		Account.DraftCompleted			= false;
		
		var reward						= EliteTournament.GetDraftRankRewards( Account.CurrentDraftVictories );
		
		// The callback is passed through rather than called, so it runs only when the crate bundle
		// closes.
		ModalCrateBundle.Show( cachedChestData, CompletionCallback );


		RemoveUI( _mID );
	}
	
	#endregion
	
	#region --- [ BUTTON HANDLERS ] ------------------------------------------

	public override void ButtonPressed( iButton button )
	{
		switch( button._TYPE )
		{
			// Only collectReward is handled; other button types do nothing.
			case "collectReward" : StartCoroutine( CloseSequence() ); break;
		}
	}

	public override void ButtonContextPressed( iButton button )
	{
		ButtonPressed( button );
	}
	
	#endregion
}
