/*
 * The capsule-draw shop screen. On entry it reseeds Unity's random generator and shows the
 * gachapon panel.
 */
using UnityEngine;


public class ShopGachaponState : AppState
{
	static	public	int		_shopItemId = -1;
	
	public ShopGachaponState( int ID ) : base( ID )
	{
	}

	public  override  void  OnEnterState()
	{
		base.OnEnterState();
		
		// Uses the low 32 bits of the current tick count, so each entry reseeds. The int cast can
		// give a negative seed.
		Random.seed = ( int ) ( System.DateTime.Now.Ticks & 0xffffffff );
		
		Debug.Log("ShopGachaponState.OnEnterState");
		
		UIPanelManager.instance.BringIn( GUIEventHandler1.instance._gachaponPanel );
	}
	
	public	override	void	OnLeaveState()
	{
		base.OnLeaveState();
		
		Debug.Log("ShopGachaponState.OnLeaveState");
	}
	
	public	override	void	Update()
	{
		base.Update();
	}
}
