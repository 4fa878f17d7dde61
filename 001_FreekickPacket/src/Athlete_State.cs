/*
 * Defines the athlete states used by a state machine built on AthleteState, each choosing an
 * animation when entered. Run and goalkeeper-move states drive movement from FixedUpdate. The
 * kick, shoot and jump-punch states run a timeline in Update from the seconds elapsed since
 * _stateBeginTime, and change state through StateInput when it ends. The two kicking states act on
 * the shared Ball.instance once per entry: they launch the ball, clear its owner and record the
 * shooter in AthleteManager.instance.lastShotAthlete.
 */
using UnityEngine;

// 대기
public class IdleState : AthleteState
{
    public IdleState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState()
    {
        _athlete.PlayAnim("Idle");
    }

    public override void Update()
    {
    }
}

// 움직임
public class RunState : AthleteState
{
    public RunState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState() 
    {
        _athlete.PlayAnim("Run", _athlete.moveAnimSpeedReal); 
    }

    public override void Update()
    {
    }

    public override void FixedUpdate()
    {
        _athlete.Move();
    }
}

// 킥
public class KickState : AthleteState
{
    /// <summary>
    /// Makes the kick fire once per entry; OnEnterState resets it to false.
    /// </summary>
    protected bool _kicked;

    public KickState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }
      
    public override void OnEnterState() 
    {
        _athlete.anim.CrossFade("Kick", 0.01f);
        _kicked = false;
    }

    public override void Update()
    {
        // Elapsed seconds in this state. At 0.5 s the value is past 0.27 and _kicked is false, so
        // the kick branch runs once. Past 0.8 s the athlete returns to IDLE.
        float curTime = Time.time - this._stateBeginTime;
        if (curTime > 0.8f)
        {
            _athlete.StateInput(Athlete.StateID.IDLE);
        }        
        else if (curTime > 0.27f && !_kicked) // 0.27초일때 킥
        {
            Ball ball = Ball.instance;

            // 내가 공을 잡고 있고 일정 거리 이내에 공이 있을때만 킥
            if (ball.ownerAthlete == this._athlete &&
                this._athlete.SqrDistFromBall() < this._athlete.trappingDistSqr * 1.5f)
            {
                ball.Kick();
                GameManager.eventHandler.OnKicked();
 
 
                if (_athlete._type == Athlete.Type.DEFENDER)
                {
                    // Only defenders get a shoot effect, placed at the ball's position when the
                    // kick happens.
                    GameObject go = (GameObject)GameObject.Instantiate(Constants.instance._defenderShootEffectPrefab);
                    go.transform.position = Ball.instance.TM.position;
                }



            }

            // These two steps run even when the ownership or distance check failed and no kick
            // happened.
            ball.ownerAthlete = null;
            AthleteManager.instance.lastShotAthlete = _athlete;


            _kicked = true;
        }
    }
}


// 공격수 슈팅
public class AttackerShootState : AthleteState
{
    protected bool _kicked;

    public AttackerShootState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState()
    {
        // 애니매이션 
        AttackerShootInfo shootInfo = Constants.instance._attackerShoots[_athlete.attackerShootType];
        // The shoot info is looked up again by the current attackerShootType in OnLeaveState and
        // Update, so that index should stay the same while the state is active.
        _athlete.anim.CrossFade(shootInfo._animName, shootInfo._animSpeed);    
         
        _kicked = false;

        // 공 초기화
        Ball ball = Ball.instance;
        ball.ResetPhysics();

        // 슈팅전 공을 선수에게 붙인다.
        if (shootInfo._attachBall)
        {
            // When _attachBall is set, the ball stays attached from entry until the kick timing.
            ball.AttachOnwerDummy();
        }
        ball.GravityFree(1000);
         
    }

    public override void OnLeaveState()
    {
        base.OnLeaveState();
     
        AttackerShootInfo shootInfo = Constants.instance._attackerShoots[_athlete.attackerShootType];        
        if (shootInfo._attachBall)
        {
            // This also detaches a ball that is still attached if the state is left before the
            // kick timing is reached.
            Ball.instance.DettachOnwerDummy();
        } 
    }

    public override void Update()
    {
        float curTime = Time.time - this._stateBeginTime;
        AttackerShootInfo shootInfo = Constants.instance._attackerShoots[_athlete.attackerShootType];


        if (curTime > shootInfo._stateTime)
        {
            _athlete.StateInput(Athlete.StateID.IDLE);
        }       
        else if (curTime > shootInfo._kickTiming && !_kicked) // 일정 타이밍에 킥
        {
            Ball ball = Ball.instance;
            ball.DettachOnwerDummy();

            // The direction from the ball to the chosen target is normalised, so the kick force
            // passed below has a magnitude equal to _shootForce.
            Vector3 destPos = Constants.instance.SelectShootDestPos(shootInfo._shootAreas);

            Vector3 shootDir = destPos - ball.TM.position;
            shootDir.Normalize();

            // Physics is reset before the new gravity-free time and kick parameters are set, so
            // the setup done on entry does not carry into the shot.
            ball.ResetPhysics();
            ball.GravityFree(shootInfo._gravityFreeDuration);
            ball.SetKickParam(shootDir * shootInfo._shootForce, Vector3.zero, Vector3.zero);
            ball.Kick();
            GameManager.eventHandler.OnKicked();
                       
            ball.ownerAthlete = null;
            AthleteManager.instance.lastShotAthlete = _athlete;

            // Runs after ownership is cleared and the shooter is recorded.
            GameManager.instance.OnAttackerShoot();

            _kicked = true;
        }
    }
}

// 응원
public class CheerState : AthleteState
{
    public CheerState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState()
    {
        int index = CommonAction.RandomValue(0, 2);
        string[] names = {"Dance01", "Dance02", "Dance03"};
        // The index from RandomValue must stay within 0 to 2 to address the three names.
        _athlete.PlayAnim(names[index]);
        
    }

    public override void Update()
    {
    }
}


// 골키퍼 상태
public class GKIdleState : AthleteState
{
    public GKIdleState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState()
    {
        _athlete.PlayAnim("GKIdle");
    }
}


// 골키퍼 움직임
public class GKMoveState : AthleteState
{
    protected bool _dirLeft;
    public GKMoveState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState()
    {
        // A positive vDir.x selects the "L" animation. Zero or negative selects "R".
        _dirLeft = _athlete.vDir.x > 0;
        if (_dirLeft)
        {
            _athlete.PlayAnim("GKMoveL", _athlete.moveAnimSpeedReal);
        }
        else
        {
            _athlete.PlayAnim("GKMoveR", _athlete.moveAnimSpeedReal);
        }
    }

    public override void FixedUpdate()
    {

        bool dirLeft = _athlete.vDir.x > 0;
        // The animation is played again only when the sign of the direction changes, so it is not
        // restarted on every physics step.
        if (dirLeft != _dirLeft)
        {
            _dirLeft = dirLeft;
            if (_dirLeft)
            {
                _athlete.PlayAnim("GKMoveL", _athlete.moveAnimSpeedReal);
            }
            else
            {
                _athlete.PlayAnim("GKMoveR", _athlete.moveAnimSpeedReal);
            }
        }


        _athlete.Move();
    }
}


// 점프 펀칭
public class GKJumpPunchingState : AthleteState
{
    public GKJumpPunchingState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState()
    {
        if (_athlete.vDir.x > 0)
        {
            _athlete.PlayAnim("JumpPunchingL", 1f);
        }
        else
        {
            _athlete.PlayAnim("JumpPunchingR", 1f);
        }
    }

    public override void Update()
    {
        float curTime = Time.time - this._stateBeginTime;

        // The timeline has three phases. Before 0.7 s the keeper moves at jumpPunchingSpeed. From
        // 0.7 s to 1.3 s velocity shrinks by 5% each Update. After 1.3 s the state returns to
        // GK_IDLE.
        if (curTime > 1.3f)
        {
            _athlete.StateInput(Athlete.StateID.GK_IDLE);
        }
        else if (curTime < 0.7f)
        {
            _athlete.Move(_athlete.jumpPunchingSpeed);
        }
        else
        {
            // The decay happens once per frame, so it depends on frame rate: after 10 frames the
            // velocity is about 0.60 of its start (0.95^10).
            _athlete.CurVelocity *= 0.95f;
        }
    }

}

public class HiState : AthleteState
{
    public HiState(Athlete athlete, int ID)
        : base(athlete, ID)
    {
    }

    public override void OnEnterState()
    {  
        _athlete.PlayAnim("ShakeHand");
    }

    public override void Update()
    {
    }
}
