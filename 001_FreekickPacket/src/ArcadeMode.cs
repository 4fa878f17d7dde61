/*
 * Runs the arcade rules: a game starts with _life balls, each failed goal uses one and updates the
 * lost-ball display, and running out ends the game. Each scored goal adds the goal coin bonus to
 * both coin totals. Every start and new turn picks a chance, sets the keeper gender, then picks a
 * situation.
 */
using UnityEngine;

public class ArcadeMode : GameMode
{
	protected int			_lifeRemains;
	
    public int          _life = 5;
		
	
    //--- Getter/Setter ---
    public int lifeRemains
    {
        get { return _lifeRemains; }
        set 
        { 
            _lifeRemains = value;
            // The GUI shows balls lost rather than balls left: with _life 5 and 3 remaining it
            // shows 2.
            GUIEventHandler1.instance.SetArcadeLostBallCount( _life-_lifeRemains );
        }
    }
    //---------------------

    //--- GameMode 인터페이스 구현 ---
    public override void OnGameStart()
    {
		base.OnGameStart();
		
        // Set through the field, not lifeRemains, so the display is reset to 0 explicitly below.
        _lifeRemains = _life;

        GameManager.instance.SelectChance();
		// The gender is fixed before SelectSituation, because that call ends in StandbyKick and
		// sets up the kick.
		GameManager.instance._gkGender = ShopItemData.GENDER_BOY;
        GameManager.instance.SelectSituation();

        GUIEventHandler1.instance.SetArcadeLostBallCount( 0 );

        CologBinding.OnGameplayBegin( "A" );
    }

    public override void OnGameOver()
    {
        base.OnGameOver();

        CologBinding.OnGameplayEnd();    
    }

    public override void OnNewTurn()
    {
		base.OnNewTurn();
		
        GameManager gm = GameManager.instance;

        gm.SelectChance();
		GameManager.instance._gkGender = ShopItemData.GENDER_BOY;
        gm.SelectSituation();
    }

    public override void OnGoalSucceeded()
    {
        base.OnGoalSucceeded();

        GameManager.instance.gameMoneyBonusDefault += Constants.instance._goalCoinBonus;
        GameManager.instance.chanceCoin += Constants.instance._goalCoinBonus;

        CologBinding.OnStageResult( GameManager.instance.selectedSituation._index, true );
    }

    public override void OnGoalFailed()
    {
        base.OnGoalFailed();

        --_lifeRemains;
        GUIEventHandler1.instance.SetArcadeLostBallCount( _life-_lifeRemains );

        // With _life 5, the fifth miss brings remains to 0 and calls GameOver; the logging calls
        // below still run afterwards.
        if( _lifeRemains <= 0 )
            GameManager.instance.GameOver();

		FlurryLogger.OnArcadeGoalFailed( GameManager.instance.selectedSituation._index );
        CologBinding.OnStageResult( GameManager.instance.selectedSituation._index, false );
    }
    //--------------------------------
}
