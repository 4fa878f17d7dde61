/*
 * When its step begins, sets the owning bundle's target according to _targetType. The lookups for
 * the last shooter, a random athlete and the first goal keeper skip SetTarget when they find
 * nobody, so the previous target stays. The opponent case passes NetEventHandler's _oppenentKicker
 * as it is.
 */
using UnityEngine;
using System;

public class SeqUnitTargetSelect : SeqUnit
{
    /// <summary>
    /// The member order differs from SeqBundleEx.TargetType, so the two enums cannot be converted
    /// by number.
    /// </summary>
    public enum TargetType
    {
        MAIN_CAMERA,    // 메인카메라
        BALL,           // 볼
        MAIN_ATHLETE,	// 자기 자신
        LASTSHOT_ATHLETE, // 이전에 shot을 마지막으로 한 사람, 필드 플레이어만 해당됨
        GOAL_KEEPER_ATHLETE,
        RANDOM_ATHLETE,
        OPPONENT_ATHLETE	// AI or 대전 - 네트워크에서 골을 넣은 사람
    }
    public TargetType _targetType;

    public override void BeginSeq()
    {
        if (_targetType == TargetType.MAIN_CAMERA)
        {
            _seqBundle.SetTarget(Camera.main.gameObject);
        }
        else if (_targetType == TargetType.BALL)
        {
            _seqBundle.SetTarget(Ball.instance.gameObj);
        }
        else if (_targetType == TargetType.MAIN_ATHLETE)
        {
            _seqBundle.SetTarget(AthleteManager.instance.mainAthlete.gameObj);
        }
        else if (_targetType == TargetType.LASTSHOT_ATHLETE)
        {
            Athlete athlete = AthleteManager.instance.lastShotAthlete;
            if (athlete != null)
            {
                _seqBundle.SetTarget(athlete.gameObj);
            }
        }
        else if (_targetType == TargetType.RANDOM_ATHLETE)
        {
            Athlete athlete = AthleteManager.instance.GetRandomAthlete();
            if (athlete != null)
            {
                _seqBundle.SetTarget(athlete.gameObj);
            }
        }
        else if (_targetType == TargetType.GOAL_KEEPER_ATHLETE)
        {
            Athlete athlete = AthleteManager.instance.GetFirstAthlete(Athlete.Type.GOAL_KEEPER);
            if (athlete != null)
            {
                _seqBundle.SetTarget(athlete.gameObj);
            }
        }
        else if (_targetType == TargetType.OPPONENT_ATHLETE)
        {
            _seqBundle.SetTarget(NetEventHandler.instance._oppenentKicker);
        }
    }   // BeginSeq()
}
