/*
 * On entry, drops the socket, restores clothes, starts the profile sequence if one is set, and
 * shows the stats panel.
 */
using UnityEngine;


public class ProfileState : AppState
{
	public ProfileState( int ID ) : base( ID )
	{
	}

	public  override  void  OnEnterState()
	{
		base.OnEnterState();

		NetEventHandler.instance.socket.ForceDisconnect();
		GUIEventHandler1.instance.RollbackMainAthleteClothes();
		
		if( null != Constants.instance._profileSequencePrefab )
		{
			GameManager.instance.BeginSequence( Constants.instance._profileSequencePrefab );
		}
	
		UIPanelManager.instance.BringIn( "Panel3_Main_Stats1" );
	}
}
