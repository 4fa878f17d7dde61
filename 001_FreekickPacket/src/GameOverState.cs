/*
 * Closes a game: a new best score is saved with its recorder data, this game's goals, shots and
 * crosses are added to the lifetime records, and, outside training, the static result fields are
 * filled and the coins are paid. The mode and event-handler game-over hooks then run, the skip
 * button hides, the review popup is requested and the slow area is switched off.
 */
using UnityEngine;

public class GameOverState : GameState
{
	public GameOverState(int ID) : base(ID) {}
	
	public override void OnEnterState()
	{
		GameManager gm = GameManager.instance;
		
		// This is compared with the saved best before anything is saved, so it is true only when
		// this game beats it; the same flag later tells the result panel to show a record.
		bool best = (gm.bestScore > SaveData.GetBestScore(gm.curGameMode.modeID));
		
		if(best)
		{	// 베스트를 갱신했다면 블랙박스 로그 남김
			BlackboxRecorder._instance.OnGameEnd(gm.bestScore, gm.shootCount, gm.goalCount);
			
			SaveData.SetBestScore(gm.curGameMode.modeID, gm.bestScore);
			SaveData.SetBestScoreBlackboxData(gm.curGameMode.modeID, BlackboxRecorder._instance.MakeGameData());
		}
				
		// 전적
		SaveData.SetRecord_GoalCount(SaveData.GetRecord_GoalCount() + gm.goalCount);
		SaveData.SetRecord_ShootCount(SaveData.GetRecord_ShootCount() + gm.shootCount);
		SaveData.SetRecord_CrossSucceeds(SaveData.GetRecord_CrossSucceeds() + gm.crossSucceeds);
		SaveData.SetRecord_CrossShoots(SaveData.GetRecord_CrossShoots() + gm.crossShoots);
		if(gm.maxCombo > SaveData.GetRecord_Combo())
			SaveData.SetRecord_Combo(gm.maxCombo);
		
		if(gm.curGameMode.modeID != (int)GameManager.GameModeID.TRAINING)
		{
			// 결과창을 띄우기 위한 준비
			int score        = gm.stageScore;
			int goalCount    = gm.goalCount;
			int shotCount    = gm.shootCount;
			int money        = Constants.instance.CalcGameMoney(gm.gameMoneyBonusDefault, gm.gameMoneyBonusChance);
			int exp          = Constants.instance.CalcExp(gm.stageScore);
			
			float expPercent1;
			float expPercent2;
			bool bLevelUp;
			// exp comes from the stage score and may be changed in place through ref; the call
			// also gives two exp percentages and whether a level was gained.
			Constants.instance.IncreaseExp(ref exp, out expPercent1, out expPercent2, out bLevelUp);
			
			ResultGroup.played     = false;
			ResultGroup.score      = score;
			ResultGroup.goalSucceed= goalCount; 
			ResultGroup.shotCount  = shotCount; 
			ResultGroup.money      = money;
			ResultGroup.exp        = exp;
			ResultGroup.expPercent1= expPercent1;
			ResultGroup.expPercent2= expPercent2;
			ResultGroup.bLevelUp   = bLevelUp;
			ResultGroup.best   = best;
			
			int curGameMoney = SaveData.GetGameMoney();
			SaveData.SetGameMoney(curGameMoney + money);
		}
		
		GameManager.instance.curGameMode.OnGameOver();
		
		GameManager.eventHandler.OnGameOver();
		
		GUIEventHandler1.instance.ShowSkipButton(false);
		GUIEventHandler1.instance.ShowReviewPopup();
		
		// 슬로우 구역 켜기
		Constants.instance._slowAreaRoot.SetActiveRecursively(false);
		
		if(gm.curModeID == (int)GameManager.GameModeID.ARCADE)
		{	// 아케이드 게임
			FlurryLogger.OnAracdeEnd();
		}
	}
	
	public override void Update()
	{
	}
}
