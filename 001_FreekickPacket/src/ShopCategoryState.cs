/*
 * The shop category screen. On entry it disconnects and puts every saved worn item back on each
 * equip position before rolling back clothes. It then opens the FACE tab sequence and shows the
 * category panel.
 */
using UnityEngine;


public class ShopCategoryState : AppState
{
	public ShopCategoryState( int ID ) : base( ID )
	{
	}

	public  override  void  OnEnterState()
	{
		base.OnEnterState();

		NetEventHandler.instance.socket.ForceDisconnect();
		for( int i = 0; i < ShopItemInfo.EquipPosCount; ++i )
		{
			GUIEventHandler1.instance.WearItem( i, SaveData.GetWearedItemID( SaveData.GetGender(), i ) );
		}
		GUIEventHandler1.instance.RollbackMainAthleteClothes();
		
		GUIEventHandler1.instance.BeginShopTabSequence( ShopItemInfo.ItemType.FACE , true );
		
		UIPanelManager.instance.BringIn( "Panel2_Main_Item_Category" );
		ShopCategoryPanelHelper._instance.Refresh();
	}
	
	public	override	void	OnLeaveState()
	{
		base.OnLeaveState();
	}
	
	public	override	void	Update()
	{
		base.Update();
		
		// The panel is refreshed on entry and again on every frame while this state is active.
		ShopCategoryPanelHelper._instance.Refresh();
	}
}
