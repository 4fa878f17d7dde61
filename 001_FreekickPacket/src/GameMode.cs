/*
 * Default behaviour for game modes. GameManager calls these virtual hooks on the current mode, and
 * the defaults update its counters, send score changes to the GUI and turn goal checks into state
 * machine inputs. ArcadeMode overrides hooks and calls the base version first.
 */
using UnityEngine;

public class GameMode : MonoBehaviour
{
    protected int _modeID;

    //--- Getter/Setter ---
    public int modeID 
    {
        get { return _modeID; } 
        set { _modeID = value; }
    }
    //---------------------

    protected virtual void Awake()
    {
        // Disabled on wake, so Unity runs none of its per-frame callbacks; GameManager drives the
        // mode through direct calls.
        enabled = false;
    }

    //--- 인터페이스 ---
    public virtual void OnScoreChanged( int oldScore, int newScore )
    {
        GUIEventHandler1.instance.SetModeScore( _modeID, oldScore, newScore );
    }

    public virtual void OnBestScoreChanged( int oldScore, int newScore, bool bAnim )
    {
        GUIEventHandler1.instance.SetBestScore( _modeID, oldScore, newScore, bAnim );

    }
    public virtual void OnSelected(){}

    public virtual void OnGameStart()
    {
        // Clears both money bonuses; GameManager.StartGame also clears them before calling this.
        GameManager.instance.gameMoneyBonusDefault  = 0;
        GameManager.instance.gameMoneyBonusChance   = 0;
    }

    public virtual void OnGameOver()
    {
		if( TutorialGroup._instance != null )
		{
			Destroy( TutorialGroup._instance.gameObject );
		}

        GameManager.instance.EndCurSequence();
    }

    public virtual void OnNewTurn()
    {
        // 씬에 있던 연출 Object를 Destroy 요청 ( Turn 이 종료될 때 Destroy 되지 않은 Object들 Destroy 시키기 )
        GameManager.instance.EndCurSequence();

        GameManager.instance.chanceCoin  = 0;
        GameManager.instance.chanceLife  = 0;
        GameManager.instance.chanceTime  = 0;
    }

    public virtual void OnGoalCheckSucceed()
    {
        GameManager.instance.gameStateMachine.Input( (int) GameManager.GameStateID.GOAL_SUCCEED );
    }

    public virtual void OnGoalCheckFail()
    {
        GameManager.instance.gameStateMachine.Input( (int) GameManager.GameStateID.GOAL_FAIL );
    }

    public virtual void OnGoalSucceeded()
    {
        GameManager gm      = GameManager.instance;
        Ball        ball    = Ball.instance;

        // The counters go through GameManager properties, so the combo increment also raises
        // maxCombo once it is exceeded.
        gm.goalCount++;
        gm.comboCount++;
        gm.techniqueBonus       = CalcTechniqueBonus();
        gm.bounceCount          = ball.groundBounce;
        gm.trappingCount        = ball.trappingCount;
        // A goal after a trap counts as both a cross attempt and a cross success; OnGoalFailed
        // counts only the attempt.
        if( ball.trappingCount > 0 ) {
            gm.crossSucceeds++;
            gm.crossShoots++;
        }

        GUIEventHandler1.instance.ShowSkipButton( true );

        // Runs after the counters above are stored; the chance bonus is cleared only afterwards.
        GameManager.eventHandler.CalcScore();
        
        gm.chanceBonus = 0;
    }

    public virtual void OnGoalFailed()
    {
        GameManager gm = GameManager.instance;

        gm.comboCount  = 0;
        if( Ball.instance.trappingCount > 0 ) {
            gm.crossShoots++;
        }

        GUIEventHandler1.instance.ShowSkipButton( true );
    }

    public virtual void OnAttackerShoot(){}
    //-------------------

    public virtual void Kick( Vector3 camAngles, Vector2 vKickPointDelta, float powerPercentage )
    {
        // 킥
        GameManager.instance.Kick( camAngles, vKickPointDelta, powerPercentage );
    }

    //--- 유틸리티 함수 ---
    protected int CalcTechniqueBonus()
    {
        // Uses the ball's position when the goal is scored; Unity's Rect.Contains with a Vector3
        // tests only x and y.
        Vector3 vKickPoint = Ball.instance.TM.position;
        Constants constants = Constants.instance;

        bool bInUpperRect       = constants._scoreBonusRectUpper.Contains( vKickPoint );
        bool bInLeftRightRect   = ( constants._scoreBonusRectLeft.Contains( vKickPoint ) || constants._scoreBonusRectRight.Contains( vKickPoint ) );

        // The upper area plus the left or right area gives 2, either area alone gives 1, and
        // neither gives 0.
        if( bInUpperRect )
        {
            if( bInLeftRightRect )
                return 2;			// Double
            else
                return 1;			
        }
        else
        {
            if( bInLeftRightRect ) return 1;
        }
        return 0;
    }
    //----------------------------------
}
