/*
 * Shows an incoming duel challenge with the challenger's name. When DisplayUtils.CanDisplayModal
 * reports false, Show registers a conditional event that calls ShowDelayed later. The accept
 * button calls AcceptDuel, the "modal" and "yield" buttons call RejectDuel, and each then slides
 * the modal out.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;


public class ModalDuelRequest : iManager 
{	
	#region --- [ LIFE CYCLE ] -----------------------------------------------------------------------------------
	public static ModalDuelRequest ActiveInstance;
	
	/// <summary>
	/// Shared by Show, ShowDelayed and Init; a later Show replaces it.
	/// </summary>
	private static DuelRequestModel duelData;
	
	public static void Show( DuelRequestModel data )
	{
		duelData		= data;
		
		if( !DisplayUtils.CanDisplayModal() )
		{
			AlertManager.RegisterConditionalEvent(
				condition	: DisplayUtils.CanDisplayModal,
				callbackFunction 	: ShowDelayed
			);
			return;
		}
		
		iManager.DisplayUI("ModalDuelRequest", -4.6f, false );
	}
	
	/// <summary>
	/// The argument is ignored; without stored data nothing is displayed.
	/// </summary>
	public static void ShowDelayed( object obj )
	{
		if( duelData == null )
		{
			return;
		}
		
		iManager.DisplayUI("ModalDuelRequest", -4.6f, false );
	}
	
	
	public static void Hide()
	{
		if( ActiveInstance != null )
		{
			RemoveUI( ActiveInstance._mID );
		}
	}

	public UILabel Challenger;
	
	public GameObject Background;
	
	public GameObject Content;


	public override void Init()
	{
		base.Init();
		
		ActiveInstance = this;
		
		// Without data the modal removes itself straight away.
		if( duelData == null )
		{
			RemoveUI( _mID );
			return;
		}
		
		// Keeps the text before the first '#', so "Player#42" shows as "Player"; a name without
		// '#' is kept whole.
		Challenger.text			= duelData.SourceName.Split( "#"[0] )[0];
		
		DisplayUtils.SetUIObjectOpacity( Background , 0 );		
		Content.transform.localPosition = Vector3.up * Screen.height * 2;
		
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

		RemoveUI( _mID );
	}

	public override void ButtonPressed( iButton button )
	{
		// The click sound plays for every button, including types the switch ignores.
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		switch( button._TYPE )
		{
			case "accept"	: 
				GameOperations.AcceptDuel( duelData );
				StartCoroutine( CloseSequence() );
			break;
			
			// The "modal" type shares the reject path, so that button counts as declining the
			// duel.
			case "modal"	:
			case "yield"	: 
				GameOperations.RejectDuel( duelData );
				StartCoroutine( CloseSequence() );
			break;
			
		}
	}

	public override void ButtonContextPressed( iButton button )
	{
		ButtonPressed( button );
	}

	#endregion
}
