/*
 * The shop detail screen, for the item type stored in the static _itemType.
 */
using UnityEngine;


public class ShopDetailState : AppState
{
	/// <summary>
	/// Static, so other code sets it before entering this state. It defaults to TOTAL_COUNT.
	/// </summary>
	static	public	ShopItemInfo.ItemType		_itemType = ShopItemInfo.ItemType.TOTAL_COUNT;

	public ShopDetailState( int ID ) : base( ID )
	{
	}

	public  override  void  OnEnterState()
	{
		base.OnEnterState();
		
		Athlete mainAthlete = AthleteManager.instance.mainAthlete;
		GUIEventHandler1.instance.UpdateOriginalProperty( mainAthlete );
		
		UIPanelManager.instance.BringIn( "Panel2_Main_Item_Detail" );
		
		GUIEventHandler1.instance.BeginShopTabSequence( _itemType , false );
	}
	
	public	override	void	OnLeaveState()
	{
		base.OnLeaveState();
		
		// On leaving, unlocks that same item type.
		Constants.instance.UnlockItem( _itemType );
	}
}
