/*
 * During Init, picks the bundle's target object according to _targetType. The choices are the main
 * camera, the ball, the main athlete, the network opponent kicker, or the first goal keeper if one
 * exists. The target is set here, before any unit runs.
 */
using UnityEngine;

public class SeqBundleEx : SeqBundle
{
    public enum TargetType
    {
        NONE,
        MAIN_CAMERA,    // 메인카메라
        BALL,           // 볼
        MAIN_ATHLETE,	// 자기 자신
        OPPONENT_ATHLETE,	// 상대
        LASTSHOT_ATHLETE, // 이전에 sht을 마지막으로 한 사람, 필드 플레이어만 해당됨
        GOAL_KEEPER_ATHLETE,
        RANDOM_ATHLETE,
    }
    public TargetType _targetType;

    public override void Init()
    {
        base.Init();

        if (_targetType == TargetType.MAIN_CAMERA)
        {
            _target = Camera.main.gameObject;
        }
        else if (_targetType == TargetType.BALL)
        {
            _target = Ball.instance.gameObj;
        }
        else if (_targetType == TargetType.MAIN_ATHLETE)
        {
            _target = AthleteManager.instance.mainAthlete.gameObj;
        }
        else if (_targetType == TargetType.OPPONENT_ATHLETE)
        {
            _target = NetEventHandler.instance._oppenentKicker;
        }
        else if (_targetType == TargetType.LASTSHOT_ATHLETE)
        {
            // LASTSHOT clears the target; RANDOM, NONE and a missing goal keeper leave whatever
            // base Init set.
            _target = null;
        }
		else if( _targetType == TargetType.RANDOM_ATHLETE )
		{
		}
		else if( _targetType == TargetType.GOAL_KEEPER_ATHLETE )
		{
			Athlete goalKeeper = AthleteManager.instance.GetFirstAthlete( Athlete.Type.GOAL_KEEPER );
			if( goalKeeper != null )
				_target = goalKeeper.gameObj;
		}
	}
}
