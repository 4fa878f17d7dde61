/*
 * On entry, drops the socket, restores the main athlete's clothes, starts the option sequence if
 * one is set, and shows the option panel.
 */
using UnityEngine;


public class OptionState : AppState
{
	public OptionState( int ID ) : base( ID )
	{
	}

	public  override  void  OnEnterState()
	{
		base.OnEnterState();
				
		NetEventHandler.instance.socket.ForceDisconnect();
		GUIEventHandler1.instance.RollbackMainAthleteClothes();
		
		if( null != Constants.instance._optionSequencePrefab )
		{
			GameManager.instance.BeginSequence( Constants.instance._optionSequencePrefab );
		}
		
		UIPanelManager.instance.BringIn( "Panel4_Main_Option" );
	}
}
