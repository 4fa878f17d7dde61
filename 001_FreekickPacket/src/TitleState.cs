/*
 * The title screen state, which starts a gift check on entry.
 */
using UnityEngine;


public class TitleState : AppState
{
	public TitleState( int ID ) : base( ID )
	{
	}
	
	public  override  void  OnEnterState()
	{
		base.OnEnterState();
		NetworkGO.instance.CheckGift( null );
			
	}
	
	public	override	void	OnLeaveState()
	{
		base.OnLeaveState();
	}
}
