/*
 * On entering the menu, camera following and input are turned off and all athletes are cleared.
 */
using UnityEngine;

public class GameState_Menu : GameState
{
	public GameState_Menu(int ID) : base(ID) {}
	
	public override void OnEnterState()
	{
		GameCamera.instance.followToBall = false;
		InputManager.instance.inputEnabled = false;
		AthleteManager.instance.Clear();
	}
}
