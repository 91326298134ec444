/*
 * Shows a reconnect modal only when no instance is registered; on display it hides the wait
 * indicator, closes any running battle and marks the tutorial sequence over.
 */
using System;
using TorlaNex.MightAndMayhem.Client.Models.BattleSystem;
using UnityEngine;
using TorlaNex.MightAndMayhem.Client.Models;
using TorlaNex.Social.Models;

public class ModalDisconnected : iManager
{
	#region --- [ LIFE CYCLE ] -----------------------------------------------------------------------------------
	public static ModalDisconnected ActiveInstance;

	public static DateTime LastReconnect = DateTime.MinValue;
	
	public static void Show()
	{
		if( ActiveInstance != null )
		{
			return;
		}
		
		iManager.DisplayUI( "ModalDisconnected", -8.5f, true );
	}


	public override void Init()
	{
		base.Init();

		iWait.Hide();

		ActiveInstance = this;
		isReady = true;
		if (BattleManager.Instance != null) BattleManager.Instance.OnClose();
		TutorialManager.Instance.SequenceTutOver = true;
	}

	private void Reconnect()
	{
		// Cleared first so further presses are ignored while the reconnect runs.
		isReady = false;
		SoundManager.ExecuteSoundEvent("ModalMenuClick");
		
		// Recorded in UTC just before networking is reset.
		LastReconnect = DateTime.UtcNow;
		Game.ResetNetworking();

		if( ActiveInstance != null )
		{
			RemoveUI( ActiveInstance._mID );
		}

	}

	private bool isReady = true;

	private void ResetReady()
	{
		isReady = true;
	}

	public override void ButtonPressed( iButton button )
	{
		if( !isReady )
		{
			return;
		}
		
		switch( button._TYPE )
		{
			case "reconnect"	: Reconnect(); break;
		}
	}

	public override void ButtonContextPressed( iButton button )
	{
		ButtonPressed( button );
	}

	#endregion
}
