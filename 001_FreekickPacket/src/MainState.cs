/*
 * On entering the main menu state, this shows the main panel, finishes the game and switches the
 * game state machine to MENU. It then unpauses, drops the socket, leaves ranking mode, rolls back
 * clothes and restarts the start sequence.
 */
using UnityEngine;


public class MainState : AppState
{
	protected AsyncOperation	_unloadUnusedAssetsAsyncOperation;

	public MainState( int ID ) : base( ID )
	{
	}

	public  override  void  OnEnterState()
	{
		base.OnEnterState();
		
		UIPanelManager.instance.BringIn( "Panel1_Main_Play" );
		GameManager.instance.FinishGame();		
		GameManager.instance.gameStateMachine.ChangeState( GameManager.instance.gameStateMachine.GetState((int)GameManager.GameStateID.MENU) );
		GameManager.instance.Pause(false);
		NetEventHandler.instance.socket.ForceDisconnect();
		NetEventHandler.instance.rankingMode = false;
		NetEventHandler.instance.ReturnToBase();
		GUIEventHandler1.instance.RollbackMainAthleteClothes();		
		
		GameManager.instance.EndCurSequence();
		
		GameManager.instance.BeginSequence( Constants.instance._startSequencePrefab );
		
		// The notification prompt is shown only while the init flag is false. Either answer sets
		// the flag, so the prompt stops once answered.
		if( false	== SaveData.GetNotificationInit() )
		{
			// The first callback turns notifications on and the second turns them off.
			PopupWindow._instance.Begin ( 
				() => 
				{
					Option.instance.notificationON  = true;
					SaveData.SetNotificationInit( true );	
				},
				() => 
				{
					Option.instance.notificationON  = false;
					SaveData.SetNotificationInit( true );	
			}, 
				StringTable._instance.GetItem( StringTable.StringId.POP_NotificationInit_Title ), 
				StringTable._instance.GetItem( StringTable.StringId.POP_NotificationInit_Message ) );
		}
		
		RalratiaBindingHelper.ShowNewsBanner( false );
	}
}
