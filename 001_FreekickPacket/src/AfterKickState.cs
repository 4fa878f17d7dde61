/*
 * After the kick, the camera follows the ball unless it was a power shot, the kicker idles, and
 * ball UI and input go off.
 */
using UnityEngine;

public class AfterKickState : GameState
{
	public AfterKickState(int ID) : base(ID) {}
	
	public override void OnEnterState()
	{	
		GameCamera.instance.followToBall = !Ball.instance.powerShoot;
		
		Athlete athlete = AthleteManager.instance.mainAthlete;
		athlete.anim.CrossFade("Idle", 1);
		
		GUIEventHandler1.instance.ShowBallUI(false);
		InputManager.instance.inputEnabled = false;
	}
	
	public override void Update()
	{
	}
}
