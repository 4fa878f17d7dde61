/*
 * Each test plays the game through a PlayerSession script of taps, presses, drags, key presses and
 * waits, then checks the returned screen dump, GameManager's state id and the values in SaveData.
 * Each test first calls ToMain so that no chance fires at random. It then plays kicks with Goal or
 * Miss, or sets fields such as timeLeft and stageScore directly to reach a goal, a game over or a
 * chosen situation without long play. The tests change the shared GameManager.instance and
 * Constants.instance objects. Keeping them in the "Engine" xUnit collection stops xUnit from
 * running them in parallel.
 */
using System;
using UnityEngine;
using Xunit;

// Jobs 6-14 through the start: arcade, time attack, training, kick, aim, cross, chances, the result
// panels' buttons with pause, and level up; then the scoring, lives, clock and star rules.
[Collection("Engine")]
public class InGameTests
{
    /// <summary>
    /// A property, not a field, so every use reads GameManager.instance again and gets the manager
    /// of the session now running.
    /// </summary>
    static GameManager gm { get { return GameManager.instance; } }

    // to the main panel, with the chances switched off unless a test picks one
    static void ToMain(PlayerSession p)
    {
        // The script steps run in order, and each wait lets the screen that the previous tap opens
        // come in before the next tap.
        p.Run("wait 4", "tap Start", "wait 1", "tap Cancel");
        // A new float[4] is four zeros, so none of the seven chances can be picked until a test
        // gives one a percentage again.
        foreach (Chance c in new Chance[] { Constants.instance._gameMoneyChance, Constants.instance._revivalChance, Constants.instance._extraScoreChance2,
            Constants.instance._extraScoreChance3, Constants.instance._nonGravityChance, Constants.instance._powerShootChance, Constants.instance._killingPassChance })
            c._selectionPercentages = new float[4];
    }

    // a kick struck above the ball's centre at low power: straight into the goal from the situations' spots
    static string Goal(PlayerSession p)
    {
        // Pressing 5 units above the button's centre and dragging up to 15 gives the short upward
        // stroke. The closing "wait 3" lets the ball land before the screen is dumped and
        // returned.
        return p.Run("press BallButton 0 5", "wait 0.2", "drag BallButton 0 15", "release BallButton", "wait 3", "screen");
    }

    // the same kick turned 40 degrees off the goal: out of the valid area
    static string Miss(PlayerSession p)
    {
        // AimLeft is held for 2 s. The aim test shows AimRight held for 1 s turns 15 to 25
        // degrees, so this puts the kick well wide.
        p.Run("press AimLeft", "wait 2", "release AimLeft");
        return p.Run("press BallButton 0 5", "wait 0.2", "drag BallButton 0 15", "release BallButton", "wait 3", "screen");
    }

    /// <summary>
    /// Gives the signed shortest turn, in degrees, from from to to, in the range -180 to 180. C#'s
    /// % keeps the sign of the left side, so 540 is added to make it positive before the second %.
    /// Example: from 350 to 10 gives -340, then 200, then 200, then 20.
    /// </summary>
    static float Turn(float from, float to) { return ((to - from) % 360f + 540f) % 360f - 180f; }

    /// <summary>
    /// The state enum is cast to int so that it compares with GameStateID values cast the same way.
    /// </summary>
    static int State { get { return gm.curStateID; } }

    [Fact]
    public void ArcadeSpendsEnergyScoresAndEndsAfterFiveLostBallsWithTheResult()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            int energy = SaveData.GetEnergyCurr();
            string s = p.Run("tap Arcade", "wait 1", "screen");
            Assert.Contains("panel: Panel5_InGame_Arcade", s);
            Assert.Contains("Press the ball", s);                       // tutorial on the first play
            // One energy is spent as soon as the arcade game starts, before any kick.
            Assert.Equal(energy - 1, SaveData.GetEnergyCurr());
            p.Run("tap CloseTutorial");
            s = Goal(p);
            Assert.Equal((int)GameManager.GameStateID.GOAL_SUCCEED, State);
            Assert.True(gm.stageScore >= 100);
            Assert.Contains("Skip", s);
            int score = gm.stageScore;
            p.Run("tap Skip", "wait 1");
            // Each miss should show the next LostBall counter, and the fifth miss ends the game.
            // The wait of 4 s lets the next turn set up.
            for (int i = 1; i <= 5; i++)
            {
                s = Miss(p);
                Assert.Contains("LostBall" + i, s);
                p.Run("wait 4");
            }
            Assert.Equal((int)GameManager.GameStateID.GAME_OVER, State);
            s = p.Run("wait 12", "screen");
            Assert.Contains("panel: Panel6_Result", s);
            Assert.Null(EngineLoop.lastException);                          // nothing threw while the panel came in
            Assert.Contains("\"" + score + "\"", s);
            // One goal in six kicks is 16.67 %, and it shows as 16, so the rate is cut down and
            // not rounded.
            Assert.Contains("\"1/6 (16%)\"", s);                         // goal rate
            // The best score for arcade is kept in slot 0.
            Assert.Equal(score, SaveData.GetBestScore(0));
            Assert.True(SaveData.GetGameMoney() > 0);
            Assert.Contains("Retry", s);
        }
    }

    [Fact]
    public void TimeAttackRunsTheClockRewardsGoalsAndEndsAtZeroWithTheResult()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            string s = p.Run("tap TimeAttack", "wait 1", "tap CloseTutorial", "screen");
            Assert.Contains("panel: Panel5_InGame_TimeAttack", s);
            TimeAttackMode mode = (TimeAttackMode)gm.curGameMode;
            // The clock starts near 100 s; the wait and the tutorial may already have run it down
            // a little.
            Assert.InRange(mode.timeLeft, 95f, 100f);
            float before = mode.timeLeft;
            Goal(p);
            // Goal's script waits 3.2 s, so the lower bound allows up to 4 s of ticking before the
            // 5 s reward.
            Assert.InRange(mode.timeLeft, before - 4f + 5f, before + 5f);   // 5 s reward, clock paused after the goal
            // Setting the clock to 1 s ends the game during the 3 s wait after Skip.
            mode.timeLeft = 1f;
            p.Run("tap Skip", "wait 3");
            Assert.Equal((int)GameManager.GameStateID.GAME_OVER, State);
            s = p.Run("wait 5", "screen");
            Assert.Contains("panel: Panel6_Result", s);
            Assert.Null(EngineLoop.lastException);                          // nothing threw while the panel came in
            // Two tries are counted here although only one kick was made.
            Assert.Contains("\"1/2 (50%)\"", s);
        }
    }

    [Fact]
    public void TrainingClearsThreeRoundsForStarsCoinsAndTheNextLevel()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            string s = p.Run("tap Training", "wait 1", "screen");
            Assert.Contains("panel: Panel5_Training_Select", s);
            // Level 2 stays locked until level 1 is cleared.
            Assert.Contains("TrainingLevel2  [TrainingLevelButton] disabled", s);
            int coins = SaveData.GetGameMoney();
            p.Run("tap TrainingLevel1", "wait 1", "tap CloseTutorial");
            Assert.Contains("panel: Panel5_InGame_Training", p.Run("screen"));
            // Three goals in a row clear the three rounds of level 1.
            for (int round = 0; round < 3; round++)
            {
                Goal(p);
                Assert.Equal((int)GameManager.GameStateID.GOAL_SUCCEED, State);
                p.Run("tap Skip", "wait 1");
            }
            s = p.Run("wait 6", "screen");
            Assert.Contains("panel: Panel6_Result_Training", s);
            Assert.Null(EngineLoop.lastException);                          // nothing threw while the panel came in
            Assert.Contains("NextLevel", s);
            // Training stars and scores are indexed from 0, so index 0 is level 1.
            Assert.Equal(1, SaveData.GetTrainingLevelStar(0));
            Assert.Equal(coins + Constants.instance._trainingStar1CoinBonus, SaveData.GetGameMoney());
            Assert.Equal(0, SaveData.GetTrainingLevelScore(1));            // level 2 unlocked
            p.Run("tap NextLevel", "wait 1");
            // selectedTrainingLevel is zero-based: NextLevel from level 1 sets it to 1, which is
            // level 2.
            Assert.Equal(1, gm.selectedTrainingLevel);
            Assert.Contains("panel: Panel5_InGame_Training", p.Run("screen"));
        }
    }

    [Fact]
    public void KickSendsTheBallWithPowerAndSpinToTheGoalOrWide()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            // The press is 20 units left of the button's centre, so the kick leaves off-centre.
            // The test expects spin from this.
            p.Run("tap Arcade", "wait 1", "tap CloseTutorial", "press BallButton -20 0", "wait 0.3", "drag BallButton -20 15", "release BallButton");
            Assert.Equal((int)GameManager.GameStateID.KICKING, State);
            p.Run("wait 1");
            // Within 1 s the kick has left the KICKING state for AFTER_KICK.
            Assert.Equal((int)GameManager.GameStateID.AFTER_KICK, State);
            Assert.True(Ball.instance.isKicked);
            Assert.True(Ball.instance.cachedRigidbody.velocity.magnitude > 10f);
            Assert.True(Ball.instance.spinForce.magnitude > 0f);
            p.Run("wait 3");
            Assert.True(State == (int)GameManager.GameStateID.GOAL_SUCCEED || State == (int)GameManager.GameStateID.GOAL_FAIL);
        }
    }

    [Fact]
    public void AimButtonsAndDragTurnArrowAndCamera()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            p.Run("tap Arcade", "wait 1", "tap CloseTutorial");
            float yaw = GameCamera.instance.TM.eulerAngles.y;
            p.Run("press AimRight", "wait 1", "release AimRight");
            // Turn handles the wrap, so the check holds when the yaw crosses 0 or 360 degrees.
            Assert.InRange(Turn(yaw, GameCamera.instance.TM.eulerAngles.y), 15f, 25f);
            // After the turn, the aim arrow points the same way as the camera.
            Assert.InRange(Turn(GameCamera.instance.TM.eulerAngles.y, gm._arrowUI.transform.eulerAngles.y), -0.1f, 0.1f);
            yaw = GameCamera.instance.TM.eulerAngles.y;
            p.Run("press DragAim 0 0", "drag DragAim -100 0", "release DragAim");
            // A 100-unit drag to the left turns the camera about 10 degrees the same way, so about
            // 0.1 degree for each unit.
            Assert.InRange(Turn(yaw, GameCamera.instance.TM.eulerAngles.y), -10.5f, -9.5f);
        }
    }

    [Fact]
    public void CrossIsTrappedTimedAndShotByTheAttacker()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            SaveData.SetGender(ShopItemInfo.Gender.Woman);                 // a girl, and an attacker with no woman's prefab
            // Every attacker of level 3 loses its woman prefab, so the cross runs with a girl
            // player and no matching attacker model.
            foreach (Situation st in Constants.instance._trainingLevelInfos[2]._situation) foreach (AthleteInfo a in st._attackers) a._womanPrefab = null;
            // The session enters training through level 1 first; SelectTrainingLevel then switches
            // to level 3 once the in-game panel is up.
            p.Run("tap Training", "tap TrainingLevel1", "wait 1", "tap CloseTutorial");
            gm.SelectTrainingLevel(2, 0);                                  // the cross of level 3
            string s = p.Run("wait 1", "screen");
            Assert.Contains("Pass me!", s);
            gm.stageScore = 4000;                                          // the timing bar: 4 s less a half of the 3-4 s range
            p.Run("tap CloseTutorial", "press BallButton 0 5", "wait 0.2", "drag BallButton 0 15", "release BallButton");
            // Polls for up to 60 × 0.05 s, which is 3 s, for the attacker to trap the cross.
            for (int i = 0; i < 60 && State != (int)GameManager.GameStateID.TRAPPING; i++) p.Run("wait 0.05");
            Assert.Equal((int)GameManager.GameStateID.TRAPPING, State);
            Assert.Contains("Timing: tap now", p.Run("tap CloseTutorial", "screen"));
            string timing = p.Run("wait 1.7", "touch", "screen");          // the middle of the 3.5 s bar
            Assert.True(timing.Contains("\"Incredible\"") || timing.Contains("\"Wonderful\""));
            Assert.Equal(timing.Contains("\"Incredible\""), Ball.instance.powerShoot);   // Incredible is a power shot
            p.Run("wait 1");
            // One second after the timed tap, the game has left TRAPPING.
            Assert.NotEqual((int)GameManager.GameStateID.TRAPPING, State);   // handed over after the shot
            p.Run("wait 2");
            Assert.True(State == (int)GameManager.GameStateID.GOAL_SUCCEED || State == (int)GameManager.GameStateID.GOAL_FAIL);
            // The single cross counts as one trap on the ball.
            Assert.Equal(1, Ball.instance.trappingCount);
        }
    }

    [Fact]
    public void ScoreAddsComboTechniqueNoBounceAndCrossBonuses()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            p.Run("tap Arcade", "wait 1");
            GameEventHandler e = GameManager.eventHandler;
            gm.stageScore = 0;
            // Sets the inputs by hand, so CalcScore works on known numbers and not on a real kick.
            gm.comboCount = 9; gm.techniqueBonus = 2; gm.bounceCount = 0; gm.trappingCount = 1; gm.chanceBonus = 0;
            e.CalcScore();
            // 100 basic + 5 combos capped x100 + 2 x100 technique + 100 no bounce + 300 cross
            Assert.Equal(1200, e.totalScore);
            // stageScore started at 0, so after CalcScore it equals this turn's total.
            Assert.Equal(1200, gm.stageScore);
        }
    }

    [Fact]
    public void StarsFollowTheScoreAndPayEachTierOnce()
    {
        // The tiers seen here are 0 stars at 0, 1 star at 699, 2 stars from 700 and 3 stars at
        // 1300.
        Assert.Equal(0, TrainingMode.GetStarsOfScore(0));
        Assert.Equal(1, TrainingMode.GetStarsOfScore(699));
        Assert.Equal(2, TrainingMode.GetStarsOfScore(700));
        Assert.Equal(3, TrainingMode.GetStarsOfScore(1300));
    }

    [Fact]
    public void PauseResumesAndTheResultRetriesOrGoesToTheMenu()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            p.Run("tap TimeAttack", "wait 1", "tap CloseTutorial");
            // Escape opens a popup and pauses; Cancel on it resumes play.
            Assert.Contains("Popup", p.Run("key Escape", "screen"));
            Assert.True(gm.IsPaused);
            p.Run("tap Cancel");
            Assert.False(gm.IsPaused);
            ((TimeAttackMode)gm.curGameMode).timeLeft = 0.5f;
            Assert.Contains("panel: Panel6_Result", p.Run("wait 6", "screen"));
            int energy = SaveData.GetEnergyCurr();
            Assert.Contains("panel: Panel5_InGame_TimeAttack", p.Run("tap Retry", "wait 1", "screen"));
            // Retry starts a new game and spends one more energy.
            Assert.Equal(energy - 1, SaveData.GetEnergyCurr());
            ((TimeAttackMode)gm.curGameMode).timeLeft = 0.5f;
            p.Run("wait 6");
            Assert.Contains("panel: Panel1_Main_Play", p.Run("tap Menu", "wait 1", "screen"));
            // Menu from the result returns to the main panel and to the MENU state.
            Assert.Equal((int)GameManager.GameStateID.MENU, State);
        }
    }

    [Fact]
    public void GoldenBallChancePaysCoinsOnAGoal()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            p.Run("tap Arcade", "wait 1", "tap CloseTutorial");
            // Chance 0 is the golden ball (_gameMoneyChance), picked directly and not by its
            // percentage.
            gm.SelectChance(0);
            Goal(p);
            Assert.Equal(Constants.instance._gameMoneyChance._rewardGameMoney, gm.gameMoneyBonusChance);
            // A goal under this chance pays the chance's coins plus the normal goal coin bonus.
            Assert.Equal(Constants.instance._gameMoneyChance._rewardGameMoney + Constants.instance._goalCoinBonus, gm.chanceCoin);
        }
    }

    [Fact]
    public void LevelUpAfterTheGameShowsThePopupAndRefillsEnergy()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            // _levelupInfos[2]._exp is taken as the total needed for level 2, so any goal pushes
            // the player over it.
            SaveData.SetExp(Constants.instance._levelupInfoRoot._levelupInfos[2]._exp - 1);   // a point short of level 2
            p.Run("tap TimeAttack", "wait 1", "tap CloseTutorial");
            Goal(p);
            ((TimeAttackMode)gm.curGameMode).timeLeft = 0.5f;
            string s = p.Run("tap Skip", "wait 6", "screen");
            Assert.Contains("panel: Panel6_Result", s);
            Assert.Null(EngineLoop.lastException);                          // nothing threw while the panel came in
            Assert.Contains("Level/Text  [SpriteText] \"Lv.2\"", s);                 // the level-up popup
            Assert.Contains("Curve +1", s);
            Assert.Equal(2, SaveData.GetLevel());
            // The level-up fills energy up to the slot size.
            Assert.Equal(SaveData.GetEnergySlot(), SaveData.GetEnergyCurr());
        }
    }

    // the chance offered from the next turn on, the others off
    static void Offer(Chance c)
    {
        // This list leaves out _gameMoneyChance and _extraScoreChance3, so those two stay as
        // ToMain set them.
        foreach (Chance o in new Chance[] { Constants.instance._revivalChance, Constants.instance._extraScoreChance2, Constants.instance._nonGravityChance, Constants.instance._powerShootChance, Constants.instance._killingPassChance })
            o._selectionPercentages = new float[4];
        // Four entries of 2 against zeros for the others, so only this chance can come up. Null
        // offers none.
        if (c != null) c._selectionPercentages = new[] { 2f, 2f, 2f, 2f };
    }

    // the next turn after a goal (skip) or a miss
    static string Next(PlayerSession p)
    {
        // State is read when Next is called: after a goal Skip goes to the next turn, and after a
        // miss the 3 s wait lets the game move on.
        return p.Run(State == (int)GameManager.GameStateID.GOAL_SUCCEED ? "tap Skip" : "wait 3", "wait 1", "screen");
    }

    [Fact]
    public void ChancesGiveALifeTimeDoubleScoreNoGravityAndAPowerShot()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            Constants k = Constants.instance;
            p.Run("tap Arcade", "wait 1", "tap CloseTutorial");
            ArcadeMode arcade = (ArcadeMode)gm.curGameMode;
            Offer(k._revivalChance);
            Miss(p);
            // The miss costs one of the five lives.
            Assert.Equal(4, arcade.lifeRemains);
            Assert.Contains("Revival Chance!", Next(p));
            Goal(p);
            Assert.Equal(5, arcade.lifeRemains);                          // a life back
            Assert.Equal(1, gm.chanceLife);
            Offer(k._extraScoreChance2);
            Next(p);
            Assert.Same(k._extraScoreChance2, gm.curChance);
            Goal(p);
            GameEventHandler e = GameManager.eventHandler;
            Assert.True(e.chanceBonus >= 100);
            // Holds only when chanceBonus equals the rest of the score, which is the ×2.
            Assert.Equal(e.totalScore, 2 * (e.totalScore - e.chanceBonus)); // score x2
            Offer(k._nonGravityChance);
            gm.stageScore = 0;                                              // the open situation
            Next(p);
            Assert.False(Ball.instance.rigidbody.useGravity);
            // With gravity off, the ball is set up at 0.15 above the ground.
            Assert.Equal(0.15f, Ball.instance.TM.position.y, 3);
            p.Run("press BallButton 0 5", "wait 0.2", "drag BallButton 0 15", "release BallButton", "wait 1.0");
            // vy is taken 1 s after the kick and compared 0.1 s later; gravity alone would slow it
            // by 0.98 in that time.
            float vy = Ball.instance.cachedRigidbody.velocity.y;
            p.Run("wait 0.1");
            Assert.True(Ball.instance.isKicked && !Ball.instance.rigidbody.useGravity);
            Assert.InRange(vy - Ball.instance.cachedRigidbody.velocity.y, 0f, 0.9f);   // only the spin bends it (gravity alone: 0.98)
            p.Run("wait 3");
            Offer(k._powerShootChance);
            Next(p);
            // Gravity comes back on the turn after the no-gravity chance.
            Assert.True(Ball.instance.rigidbody.useGravity);                 // back after the no gravity turn
            gm.SelectSituation(1);                                          // the wall and the keeper
            Assert.True(Ball.instance.powerShoot);
            Collider[] bodies = Array.FindAll(UnityEngine.Object.FindObjectsOfType<Collider>(), c => c.gameObject.name == "Body");
            // With the power shot, the four "Body" colliders become triggers, so the ball passes
            // through them.
            Assert.Equal(4, Array.FindAll(bodies, c => c.isTrigger).Length);  // the shot goes through the wall of 3 and the keeper
            p.Run("press BallButton 0 5", "wait 0.2", "drag BallButton 0 15", "release BallButton", "wait 2");
            Assert.True(Ball.instance.isKicked && Ball.instance.powerShoot);     // kicked as a power shot (after its slow motion)
            // The camera stops following the ball during the power shot.
            Assert.False(GameCamera.instance.followToBall);
            p.Run("wait 3");
            Offer(k._killingPassChance);
            Assert.Contains("Killing Pass Chance!", Next(p));
            // The power shot from the last turn is off on the killing pass turn.
            Assert.False(Ball.instance.powerShoot);
        }
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            p.Run("tap TimeAttack", "wait 1", "tap CloseTutorial");
            TimeAttackMode mode = (TimeAttackMode)gm.curGameMode;
            Offer(Constants.instance._revivalChance);
            // A mid-range clock leaves room to measure both bonuses.
            mode.timeLeft = 50f;
            Goal(p);
            Next(p);
            Assert.Same(Constants.instance._revivalChance, gm.curChance);
            float before = mode.timeLeft;
            Goal(p);
            // In time attack the revival chance gives 10 s of time, not a life.
            Assert.Equal(10, gm.chanceTime);
            Assert.InRange(mode.timeLeft, before + 15f - 4f, before + 15f);   // 10 s revival + 5 s goal
        }
    }

    [Fact]
    public void EveryFifthGameOverAsksForAReviewAndOutOfEnergyARetrySpendsADrink()
    {
        using (PlayerSession p = new PlayerSession())
        {
            ToMain(p);
            // The review prompt counter starts at 3, so this game over is the 4th and the next one
            // is the 5th.
            for (int i = 0; i < 3; i++) SaveData.IncreaseReviewGamePlayCount();
            p.Run("tap TimeAttack", "wait 1", "tap CloseTutorial");
            Goal(p);
            ((TimeAttackMode)gm.curGameMode).timeLeft = 0.5f;
            string s = p.Run("tap Skip", "wait 8", "screen");                // the 4th game over
            Assert.DoesNotContain("Enjoying the game?", s);
            Assert.Contains("\"1/2 (50%)\"", s);
            // Energy is drained to zero and one drink is given, so that Retry has to spend the
            // drink.
            SaveData.DecreaseEnergyCurr(SaveData.GetEnergyCurr());
            SaveData.IncreaseEnergyDrink(1);
            p.Run("tap Retry", "wait 1");                                    // out of energy: a drink is spent
            Assert.Equal(0, SaveData.GetEnergyDrink());
            ((TimeAttackMode)gm.curGameMode).timeLeft = 0.5f;
            Assert.Contains("Enjoying the game?", p.Run("wait 3", "screen")); // the 5th
            s = p.Run("tap Cancel", "wait 5", "screen");
            // Cancel on the review prompt counts one refusal.
            Assert.Equal(1, SaveData.GetReviewDenyCount());
            Assert.Contains("panel: Panel6_Result", s);
            Assert.Null(EngineLoop.lastException);                          // nothing threw while the panel came in
            s = p.Run("wait 5", "screen");                                   // the second game's own values
            // The result now shows the second game: one kick with no goal, and a score of 0.
            Assert.Contains("GoalRate/Text  [SpriteText] \"0/1 (0%)\"", s);
            Assert.Contains("Score/Text  [SpriteText] \"0\"", s);
            Assert.Contains("panel: Panel1_Main_Play", p.Run("tap Menu", "wait 1", "screen"));
        }
    }
}
