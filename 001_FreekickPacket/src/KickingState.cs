/*
 * Plays the run-up and kick: the main athlete speeds up along its direction while the run
 * animation quickens, the kick animation starts after 0.5 seconds, and at 0.9 seconds the state
 * moves to after-kick, the ball is launched, the aim arrows hide and all AI switches on. For a
 * normal shot the field of view is tweened over the first two seconds. A power shot may instead
 * start a random sequence, and when it does the camera stops following the ball.
 */
using UnityEngine;

public class KickingState : GameState
{
	protected int _phase = 0;
	// 캐릭터 관련..
	protected Athlete _mainAthlete = null;
	protected float _charVelocity = 0;
	protected Animation _charAnim;
	
	public KickingState(int ID) : base(ID) {}
	
	public override void OnEnterState()
	{
		_mainAthlete = AthleteManager.instance.mainAthlete;
		_mainAthlete.PlayAnim("Run", 0.1f);
		_phase = 0;
		_charVelocity = 0;
		_charAnim = _mainAthlete.anim;
		
		Ball.instance.StartKick();
		
		// 파워슛이면 번개 시퀀스 띄우기
		if(Ball.instance.powerShoot == true &&
			GameManager.instance.BeginRandomSequence(Constants.instance._powerShootSequences))
		{
			GameCamera.instance.followToBall = false;
		}
		
		// 슬로우 구역과 시뮬레이션에서 관심 구역 켜기
		Constants.instance._slowAreaRoot.SetActiveRecursively(true);
	}
	
	public override void OnLeaveState()
	{
		base.OnLeaveState();
		
		GameCamera.instance.PopFov(this);
	}
	
	public override void Update()
	{
		
		if(Ball.instance.powerShoot == false)
		{
			float prog = (Time.time - _stateBeginTime);
			if(prog <= 2)
			{
				prog /= 2;
				float fov = MotionTweener.TweenMotion(18, prog, 30, 30, 2);
				GameCamera.instance.PushFov(this, fov);
			}
		}
		
		// Velocity grows by 8 per second, so after 0.5 s it is about 4 and the run animation speed
		// is 0.1 + 4/3, about 1.43.
		_charVelocity += 8f * Time.deltaTime;
		Vector3 newPos = _mainAthlete.TM.position;
		newPos += _mainAthlete.vDir * _charVelocity * Time.deltaTime;
		_mainAthlete.TM.position = newPos;
		_charAnim["Run"].speed = 0.1f + (_charVelocity/3);

		if(_phase == 0)
		{
			if(Time.time - _stateBeginTime > 0.5f)
			{
				_phase = 1;
				_mainAthlete.PlayAnim("Kick");
			}
		}
		else if(_phase == 1)
		{
			if(Time.time - _stateBeginTime > 0.9f)
			{
				GameManager.eventHandler.OnKicked();
				GameManager.instance.StateInput(GameManager.GameStateID.AFTER_KICK);
				Ball.instance.Kick();
				GameManager.instance._arrowUI.SetActiveRecursively(false);
				GameManager.instance._guideArrowUI.SetActiveRecursively(false);
				AthleteManager.instance.ActivateAI(Athlete.Type.ATTACKER, true);
				AthleteManager.instance.ActivateAI(Athlete.Type.DEFENDER, true);	// 뚝끊기는것을 방지하기 위해 수비수를 먼저 활성화한다.
				AthleteManager.instance.ActivateAI(Athlete.Type.GOAL_KEEPER, true);
				AthleteManager.instance.lastShotAthlete = _mainAthlete;
			}
		}
	}
}
