/*
 * Routes the game's UI button, tab and popup callbacks to the game, save data, shop and network
 * singletons, and updates in-game score, ball and gauge widgets. Awake publishes this component as
 * the static instance and as the default callback target for UI controls, so most handlers run on
 * this one object. Handlers that can be confirmed or cancelled pass delegates to PopupWindow,
 * which calls them later; a leading-underscore method is usually the confirmed half of a public
 * one. The cash-to-X screens share one pattern: remember the current panel on open, bring it back
 * on cancel, then clear it. Purchases change SaveData first and only then refresh displays and
 * raise events.
 */
using UnityEngine;

public class GUIEventHandler1 : MonoBehaviour
{
    /// <summary>
    /// Panel references set in the Unity inspector; handlers bring them in through this manager or
    /// through UIPanelManager.instance, so a panel left unassigned here turns the matching BringIn
    /// into a call with null.
    /// </summary>
    public UIPanelManager			_uiPanelManager = null;
	public UIPanel					_resultPanel = null;
	public UIPanel					_trainingResultPanel = null;
	public UIPanel					_playPanel = null;
	public UIPanel					_arcadeModePanel = null;
	public UIPanel					_timeAtkModePanel = null;
	public UIPanel					_trainingModePanel = null;
    public UIPanel                  _statRecordPanel = null;
	public UIPanel					_gachaponPanel = null;
    public UIPanel                  _eventServicePanel = null;

	public bool						_isValidGuide = false;

	/// <summary>
	/// Cash-to-X screens; each is paired with a *LastUIPanel field below that records which panel
	/// to return to when the screen is cancelled.
	/// </summary>
	public UIPanelBase				_cashToCoinUIPanel = null;
	public UIPanelBase				_cashToCocoUIPanel = null;
	public UIPanelBase				_cashToEnergyUIPanel = null;
	public UIPanelBase				_cashToLevelUIPanel = null;
	public GameObject 				_shopListItemPrefab = null;

	/// <summary>
	/// Set in Awake; if more than one GUIEventHandler1 exists, the last one to wake wins.
	/// </summary>
	public static GUIEventHandler1	instance = null;

    public int selectedShopItemID
    {
        get { return(_selectedShopItemID); }
        set { _selectedShopItemID = value; }
    }

	public GameMoneyText			activeGameMoneyText
    {
        get { return(_activeGameMoneyText); }
        set { _activeGameMoneyText = value; }
    }

	/// <summary>
	/// -1 means no shop item is selected; OnShopBuyButton returns at once while it holds -1.
	/// </summary>
	protected int					_selectedShopItemID = -1;
	/// <summary>
	/// Refreshed after a successful purchase so the balance on screen matches SaveData; null is
	/// allowed and skipped.
	/// </summary>
	protected GameMoneyText			_activeGameMoneyText = null;

	/// <summary>
	/// One item ID per equip position, filled by WearItem and read by UpdateMainAthleteProperty;
	/// its length is ShopItemInfo.EquipPosCount.
	/// </summary>
	protected int[]					_wearedItems = new int[ShopItemInfo.EquipPosCount];

	/// <summary>
	/// Panel to restore when a back-button popup is dismissed through ResumeGame.
	/// </summary>
	protected UIPanelBase			_lastUIPanel = null;

	/// <summary>
	/// Each is set when its cash screen opens and reset to null on cancel; a cancel with no earlier
	/// open brings in null.
	/// </summary>
	protected UIPanelBase			_cashToCoinLastUIPanel = null;
	protected UIPanelBase			_cashToCocoLastUIPanel = null;
	protected UIPanelBase			_cashToEnergyLastUIPanel = null;
	protected UIPanelBase			_notEnoughEnergyLastUIPanel = null;
	protected UIPanelBase			_cashToLevelLastUIPanel = null;

	/// <summary>
	/// Counts chained calls of OnGachaponRebuy10000Button; it goes back to 0 after the tenth call.
	/// </summary>
	private int						_gachaponRebuy10000ButtonCounter = 0;
	/// <summary>
	/// Publishes the instance and makes this component the default target for buttons, radio
	/// buttons, scroll lists and toggles, so controls that name a method without their own script
	/// reach the handlers below.
	/// </summary>
	public void Awake()
	{
		instance = this;

		if(Application.platform == RuntimePlatform.Android) { }

		UIButton.scriptWithMethodToInvokeDefault = this;
		UIRadioBtn.scriptWithMethodToInvokeDefault = this;
		UIScrollList.scriptWithMethodToInvokeDefault = this;
		UIScrollList.scriptWithMethodToInvokeDefault = this;
		UIStateToggleBtn.scriptWithMethodToInvokeDefault = this;
	}

	// Use this for initialization
	public void Start()
	{
	}

	/// <summary>
	/// Shows or hides the shoot ball button and always hides the guide arrow; only the hide path
	/// checks that the arrow exists, so the show path needs GameManager.instance._guideArrowUI
	/// assigned.
	/// </summary>
	public void ShowBallUI(bool bShow)
	{
		int mode = GameManager.instance.curModeID;
		UIBallButton ball = KickControllerGroup._instance._shootButton;
		ball.HideBallButton(!bShow);

		if(bShow)
		{
			Situation situ = GameManager.instance.selectedSituation;
			GameObject arrow = GameManager.instance._guideArrowUI;
			arrow.SetActiveRecursively(false);
		}
		else
		{
			if(null != GameManager.instance._guideArrowUI)
			{
				GameManager.instance._guideArrowUI.SetActiveRecursively(false);
			}
		}
	}

	/// <summary>
	/// Hides the skip button by scaling it to zero rather than deactivating it. It returns quietly
	/// when the current mode has no skip button or its in-game group has not been created yet.
	/// </summary>
	public void ShowSkipButton(bool bShow)
	{
		int mode = GameManager.instance.curModeID;

		UIButton skipButton = null;
		switch(mode)
		{
		case (int)GameManager.GameModeID.ARCADE:
			if(null == InGameArcadeGroup._instance)
				return;
			skipButton = InGameArcadeGroup._instance._skipButton;
			break;
		case (int)GameManager.GameModeID.TRAINING:
			if(null == InGameTrainingGroup._instance)
				return;
			skipButton = InGameTrainingGroup._instance._skipButton;
			break;
		case (int)GameManager.GameModeID.TIME_ATTACK:
			if(null == InGameTimeAttackGroup._instance)
				return;
			skipButton = InGameTimeAttackGroup._instance._skipButton;
			break;
		default:
			return;
		}

        skipButton.transform.localScale = bShow ? Vector3.one : Vector3.zero;
	}

	/// <summary>
	/// Back key priority: an open popup first, then the three cash screens, then any online phase,
	/// then the game state. A popup that is showing takes the key and nothing else runs.
	/// </summary>
	public void OnBackButton()
	{
		if(PopupWindow._instance.isShow)
		{
			PopupWindow._instance.OnBackButton();
		}
		else
		{
			if(null != UIPanelManager.instance.CurrentPanel)
			{
				if(UIPanelManager.instance.CurrentPanel == instance._cashToCoinUIPanel)
				{
					instance.OnCashToCoinCancel();
					return;
				}
				else if(UIPanelManager.instance.CurrentPanel == instance._cashToCocoUIPanel)
				{
					instance.OnCashToCocoCancel();
					return;
				}
				else if(UIPanelManager.instance.CurrentPanel == instance._cashToEnergyUIPanel)
				{
					instance.OnCashToEnergyCancel();
					return;
				}
			}

			// Any active phase other than the offline one takes the key and the method stops, so
			// the game-state handling below runs only while offline.
			if(NetEventHandler.instance.curPhase != null &&
				NetEventHandler.instance.curPhase != NetEventHandler.instance._offlinePhase)
			{
				// CAUTION : 반드시 보정전에 BACK 처리!!
				NetEventHandler.instance.curPhase.OnBackButton();
				return;
			}

			int id = GameManager.instance.curStateID;
			Debug.Log("GameState " + id);
			// Outside the menu the game pauses and asks whether to leave for the title; confirming
			// ends the current mode and switches to MAIN, cancelling goes through ResumeGame.
			if(id != (int)GameManager.GameStateID.MENU)	// in game
			{
				GameManager.instance.Pause(true);
				// Saved before the popup so ResumeGame can bring back the same panel after the
				// popup replaces it.
				_lastUIPanel = _uiPanelManager.CurrentPanel;

				PopupWindow._instance.Begin(
					delegate(){
						GameManager.instance.curGameMode.OnGameOver();
						_OnBackToTitle();
					},
					ResumeGame,
					StringTable._instance.GetItem(StringTable.StringId.POP_GoTitle_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_GoTitle_Message)
				);
			}
			else if(_uiPanelManager.CurrentPanel == _playPanel ||
				GameManager.instance.appStateMachine.GetCurStateID() == (int)GameManager.AppStateID.TITLE)
			{
				_lastUIPanel = _uiPanelManager.CurrentPanel;
				PopupWindow._instance.Begin(
					QuitGame,
					ResumeGame,
					StringTable._instance.GetItem(StringTable.StringId.POP_Exit_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_Exit_Message)
				);
			}
			else
			{
				_OnPlayTabSelected();
			}
		}
	}

	public void QuitGame()
	{
		Application.Quit();
	}

    /// <summary>
    /// Used as the cancel action of back-button popups; it relies on _lastUIPanel having been saved
    /// when the popup opened.
    /// </summary>
    public void ResumeGame()
	{
		GameManager.instance.Pause(false);
		_uiPanelManager.BringIn(_lastUIPanel);
	}

	public void OnOptionSoundButton()
	{
		// StateNum 0 counts as on; any other state turns the option off. Music starts or stops at
		// once to match.
		Option.instance.soundON = (0 == OptionGroup._instance._optionSoundButton.StateNum);
		if(Option.instance.soundON == true)
		{
			SoundManager.instance.PlayNextBGM();
		}
		else
		{
			SoundManager.instance.StopBGM();
		}
	}

	public void OnOptionVibrationButton()
	{
		Option.instance.vibrationON = (0 == OptionGroup._instance._optionVibrationButton.StateNum);
	}

	public void OnOptionNotificationButton()
	{
		Option.instance.notificationON = (0 == OptionGroup._instance._optionNotificationButton.StateNum);
	}

	/// <summary>
	/// Counts the play and restarts the start sequence; no panel change or energy check happens
	/// here.
	/// </summary>
	public void OnTrainingModeUp()
	{
		SaveData.IncreaseTrainingPlayCount();

		GameManager.instance.EndCurSequence();
		GameManager.instance.BeginSequence(Constants.instance._startSequencePrefab);

        FlurryLogger.OnModeTraining();
	}

	/// <summary>
	/// The mode is selected before the energy check, so it stays selected even when the popup stops
	/// the launch.
	/// </summary>
	public void OnAracdeModeUp()
	{
		GameManager.instance.SelectMode((int)GameManager.GameModeID.ARCADE);

		// Energy gate: with no current energy and no drinks, a popup offers the energy shop and
		// nothing is spent. Otherwise current energy is spent first, and a drink only when current
		// energy is 0; e.g. energy 0 and drinks 3 leaves drinks 2.
		if(0 == SaveData.GetEnergyCurr() && 0 == SaveData.GetEnergyDrink())
		{
			PopupWindow._instance.Begin(
				delegate(){
					instance.BeginCashToEnergy();
				},
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Message)
			);
			return;
		}
		else
		{
			if(0 == SaveData.GetEnergyCurr())
			{
				SaveData.DecreaseEnergyDrink(1);
			}
			else
			{
				SaveData.DecreaseEnergyCurr(1);
			}
		}

		UIPanelManager.instance.BringIn("Panel5_InGame_Arcade");

        SaveData.IncreaseArcadePlayCount();

		// The old sequence ends before StartGame, and the tutorial is attached before the start
		// sequence begins.
		GameManager.instance.EndCurSequence();
		GameManager.instance.StartGame();
		ShowTutorial();
		GameManager.instance.BeginSequence(Constants.instance._startSequencePrefab);

        FlurryLogger.OnModeAracde();
        FlurryLogger.OnAracdeStart();
	}

	/// <summary>
	/// Returns early when this screen is already current; without that, the screen would record
	/// itself as the panel to go back to and cancel could never leave it.
	/// </summary>
	public void OnCashToCoinButton()
	{
		if(_cashToCoinUIPanel == _uiPanelManager.CurrentPanel) return;

		_cashToCoinLastUIPanel = _uiPanelManager.CurrentPanel;
		UIPanelManager.instance.BringIn(_cashToCoinUIPanel);
	}

	public void OnCashToCocoButton()
	{
		if(_cashToCocoUIPanel == _uiPanelManager.CurrentPanel) return;

		_cashToCocoLastUIPanel = _uiPanelManager.CurrentPanel;
		UIPanelManager.instance.BringIn(_cashToCocoUIPanel);
	}

	public void OnCashToLevelButton()
	{
		if(_cashToLevelUIPanel == _uiPanelManager.CurrentPanel) return;

		_cashToLevelLastUIPanel = _uiPanelManager.CurrentPanel;
		UIPanelManager.instance.BringIn(_cashToLevelUIPanel);

		if(null != CashToLevelGroup._instance)
		{
			CashToLevelGroup._instance.Refresh();
		}
	}

	/// <summary>
	/// Buys the next level with coco. The last entry of _levelupInfos is the top level: with 10
	/// entries a player at level 9 is already at the top and the method returns.
	/// </summary>
	public void OnCashToLevelOK()
	{
		int level = SaveData.GetLevel();
		if(level >= Constants.instance._levelupInfoRoot._levelupInfos.Length-1)	return;

		int coco = SaveData.GetCoco();
		// The price and the new experience both come from the entry for the target level; e.g. at
		// level 3 both are read from _levelupInfos[4].
		int todo = Constants.instance._levelupInfoRoot._levelupInfos[level+1]._trainingPriceCoco;
		if(coco < todo)
		{
			PopupWindow._instance.Begin(
				delegate(){
					instance.OnCashToCocoButton();
				},
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoco_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoco_Message)
			);
			return;
		}

		if(null != CashToLevelGroup._instance)
		{
			CashToLevelGroup._instance.BeginEffect();
		}

		FlurryLogger.OnBuyLevel();

		// Experience, level and coco are written only after the coco check passed, so a failed
		// check changes nothing.
		SaveData.SetExp(Constants.instance._levelupInfoRoot._levelupInfos[level+1]._exp);
		SaveData.SetLevel(level+1);
		SaveData.SetCoco(coco-todo);

        // The tag holds the level before the purchase, since level is not updated after SetLevel.
        CologBinding.OnBuyItem("L" + level.ToString());
		CologBinding.OnLevelup();

		// 에너지 충전
		SaveData.FillEnergyCurr();
	}

	public void OnCashToLevelCancel()
	{
		UIPanelManager.instance.BringIn(_cashToLevelLastUIPanel);
		_cashToLevelLastUIPanel = null;
	}

	public void OnMatchupButton()
	{
		NetEventHandler.instance.OnMatchupButton();
	}

	public void OnSelectServerOK()
	{
		NetEventHandler.instance.OnSelectServerOK();
	}

	public void OnNoticeOK()
	{
		NetEventHandler.instance.OnNoticeOK();
	}

	/// <summary>
	/// The watched flag is set only after the tutorial resource was found and attached, so a
	/// missing resource leaves the tutorial due on the next start.
	/// </summary>
	public void ShowTutorial()
	{
		if(SaveData.GetTutorialWatched() == 0)
		{
			GameObject tutorial = (GameObject)ResourceManager.instance.GetResource(4, 0);
			if(null != tutorial)
			{
				CommonAction.CreateGameObjectAndAttach(tutorial, Constants.instance._guiCamera);
				SaveData.SetTutorialWatched(1);
			}
		}
	}

	/// <summary>
	/// Finds the best score text of the given mode and either shows the new score at once or counts
	/// it up. The per-tick step is diff/200: going from 100 to 500 gives diff 400 and step 2.0,
	/// passed to the scheduler with a period of 2.
	/// </summary>
	public void SetBestScore(int modeID, int oldScore, int newScore, bool bAnim)
	{
		SpriteTextHelper textHelper;
		switch(modeID)
		{
		case (int)GameManager.GameModeID.ARCADE:
			if(null == InGameArcadeGroup._instance)
				return;
			textHelper = InGameArcadeGroup._instance._bestScoreText;
			break;
		case (int)GameManager.GameModeID.TRAINING:
			if(null == InGameTrainingGroup._instance)
				return;
			textHelper = InGameTrainingGroup._instance._bestScoreText;
			break;
		case (int)GameManager.GameModeID.TIME_ATTACK:
			if(null == InGameTimeAttackGroup._instance)
				return;
			textHelper = InGameTimeAttackGroup._instance._bestScoreText;
			break;
		default:
			return;
		}

		// A drop in score with bAnim set still takes this path and gives a negative diff and step.
		if(bAnim)
		{
			int diff = newScore - oldScore;
			float step = ((float)diff)/200.0f;
			Scheduler.instance.AddPeriodOperation(new SetSpriteTextHelperValue(textHelper, oldScore, diff, -1, -1), 2f, step);
		}
		else
		{
			textHelper.Refresh(new object[]{newScore});
		}
	}

	public void SetModeScore(int modeID, int oldScore, int newScore)
	{
		SpriteTextHelper textHelper;
		switch(modeID)
		{
		case (int)GameManager.GameModeID.ARCADE:
			if(null == InGameArcadeGroup._instance)
				return;
			textHelper = InGameArcadeGroup._instance._modeScoreText;
			break;
		case (int)GameManager.GameModeID.TRAINING:
			if(null == InGameTrainingGroup._instance)
				return;
			textHelper = InGameTrainingGroup._instance._modeScoreText;
			break;
		case (int)GameManager.GameModeID.TIME_ATTACK:
			if(null == InGameTimeAttackGroup._instance)
				return;
			textHelper = InGameTimeAttackGroup._instance._modeScoreText;
			break;
		default:
			return;
		}

		// Counts up only when the score rises; an equal or lower score is written at once, so a
		// reset to 0 shows without animation.
		if(newScore <= oldScore)
		{
			textHelper.Refresh(new object[]{newScore});
		}
		else
		{
			int diff = newScore - oldScore;
			float step = ((float)diff)/200.0f;
			Scheduler.instance.AddPeriodOperation(new SetSpriteTextHelperValue(textHelper, oldScore, diff, 2, 8), 2f, step);
		}
	}

	/// <summary>
	/// Same energy gate and spending order as arcade mode, but here the in-game panel is brought in
	/// after StartGame and the tutorial, not before them.
	/// </summary>
	public void OnTimeAttackModeUp()
	{
		GameManager.instance.SelectMode((int)GameManager.GameModeID.TIME_ATTACK);

		if(0 == SaveData.GetEnergyCurr() && 0 == SaveData.GetEnergyDrink())
		{
			PopupWindow._instance.Begin(
				delegate(){
					instance.BeginCashToEnergy();
				},
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Message)
			);
			return;
		}
		else
		{
			if(0 == SaveData.GetEnergyCurr())
			{
				SaveData.DecreaseEnergyDrink(1);
			}
			else
			{
				SaveData.DecreaseEnergyCurr(1);
			}
		}

        SaveData.IncreaseTimeAttackPlayCount();

		GameManager.instance.EndCurSequence();
		GameManager.instance.StartGame();
		ShowTutorial();
		UIPanelManager.instance.BringIn("Panel5_InGame_TimeAttack");
		GameManager.instance.BeginSequence(Constants.instance._startSequencePrefab);
	}

	public void StartTrainingMode()
	{
		_uiPanelManager.BringIn(_trainingModePanel);
	}

	public void SetTimeGuageValue(float value)
	{
		InGameTimeAttackGroup._instance._timeGuageGUI.Value = value;
	}

	public void ShowTrainingResultPanel()
	{
		if(null != _uiPanelManager && null != _trainingResultPanel)
		{
			_uiPanelManager.BringIn(_trainingResultPanel);
		}
	}

	/// <summary>
	/// Restarts the current mode. Arcade and time attack charge energy like a fresh start; training
	/// is free. Matchup only checks energy and hands control to NetEventHandler.
	/// </summary>
	public void OnRetryButton()
	{
		int modeID = GameManager.instance.curGameMode.modeID;
		Debug.Log("OnRetryButton - " + modeID);
		if((int)GameManager.GameModeID.ARCADE == modeID)
		{
			if(0 == SaveData.GetEnergyCurr() && 0 == SaveData.GetEnergyDrink())
			{
				PopupWindow._instance.Begin(
					delegate(){
						instance.BeginCashToEnergy();
					},
					delegate(){},
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Message)
				);
				return;
			}
			else
			{
				if(0 == SaveData.GetEnergyCurr())
				{
					SaveData.DecreaseEnergyDrink(1);
				}
				else
				{
					SaveData.DecreaseEnergyCurr(1);
				}
			}

			// Clearing the scheduler first drops operations still pending from the last round,
			// such as the result panel queued by ReservedResult, so they cannot fire over the
			// restarted game.
			Scheduler.instance.Clear();
			_uiPanelManager.BringIn(_arcadeModePanel);

			GameManager.instance.RestartGame();

			instance.ShowBallUI(true);

            FlurryLogger.OnAracdeRetry();
		}
		else if((int)GameManager.GameModeID.TIME_ATTACK == modeID)
		{
			if(0 == SaveData.GetEnergyCurr() && 0 == SaveData.GetEnergyDrink())
			{
				PopupWindow._instance.Begin(
					delegate(){
						instance.BeginCashToEnergy();
					},
					delegate(){},
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Message)
				);
				return;
			}
			else
			{
				if(0 == SaveData.GetEnergyCurr())
				{
					SaveData.DecreaseEnergyDrink(1);
				}
				else
				{
					SaveData.DecreaseEnergyCurr(1);
				}
			}

			Scheduler.instance.Clear();
			_uiPanelManager.BringIn(_timeAtkModePanel);

			GameManager.instance.RestartGame();

			instance.ShowBallUI(true);
		}
		else if((int)GameManager.GameModeID.TRAINING == modeID)
		{
			Scheduler.instance.Clear();
			_uiPanelManager.BringIn(_trainingModePanel);

			GameManager.instance.RestartGame();

			instance.ShowBallUI(true);
		}
		else if(modeID == (int)GameManager.GameModeID.MATCHUP)
		{
			if(0 == SaveData.GetEnergyCurr() && 0 == SaveData.GetEnergyDrink())
			{
				PopupWindow._instance.Begin(
					delegate(){
						instance.BeginCashToEnergy();
					},
					delegate(){},
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughEnergyDrink_Message)
				);
				return;
			}

			// With a match already prepared it starts that match; otherwise it searches for a new
			// quick match.
			if(NetEventHandler.instance.curPhase == NetEventHandler.instance._matchReadyPhase)
			{
				NetEventHandler.instance.OnMatchStart();
			}
			else
			{
				NetEventHandler.instance.OnQuickMatch();
			}
		}
	}

	/// <summary>
	/// After the last training level the player goes back to the menu; e.g. with 10 levels, a
	/// selected level of 9 gives 10 &gt;= 10 and calls OnMenuButton.
	/// </summary>
	public void OnTrainingNextLevelButton()
	{
		GameManager gm = GameManager.instance;
		if(gm.selectedTrainingLevel + 1 >= Constants.instance._trainingLevelInfos.Length)
		{
			OnMenuButton();
		}
		else
		{
			_uiPanelManager.BringIn(_trainingModePanel);
			gm.StartTrainingMode(gm.selectedTrainingLevel + 1);
		}

		if(gm.curModeID == (int)GameManager.GameModeID.ARCADE)
        {
			FlurryLogger.OnAracdeMenu();
        }
	}

	/// <summary>
	/// Pending scheduled operations are cleared before the state change so nothing queued during
	/// play fires in the menu.
	/// </summary>
	public void OnMenuButton()
	{
		Scheduler.instance.Clear();
		GameManager.instance.MenuState();
		GameManager.instance.BeginSequence(Constants.instance._startSequencePrefab);
		_uiPanelManager.BringIn(_playPanel);
	}

	/// <summary>
	/// Shows the first count lost-ball icons and hides the rest by scaling; e.g. count 2 with 5
	/// icons shows indices 0 and 1. A count at or above the array length shows all of them.
	/// </summary>
	public void SetArcadeLostBallCount(int count)
	{
		for(int i=0; i<InGameArcadeGroup._instance._lostBallButtons.Length; ++i)
		{
			InGameArcadeGroup._instance._lostBallButtons[i].transform.localScale = (i < count) ? Vector3.one : Vector3.zero;
		}
	}

	public void SetTrainingLostBallCount(int count)
	{
		for(int i=0; i<InGameTrainingGroup._instance._lostBallButtons.Length; ++i)
		{
			InGameTrainingGroup._instance._lostBallButtons[i].transform.localScale = (i < count) ? Vector3.one : Vector3.zero;
		}
	}

	public void OnResetUp()
	{
		GameManager.instance.NewTurn();
	}

	/// <summary>
	/// The prefab array is chosen by the saved gender and indexed by the item type's numeric value,
	/// so both arrays need an entry for every ItemType used.
	/// </summary>
	public void BeginShopTabSequence(ShopItemInfo.ItemType itemType, bool reset)
	{
		// 100910([2.0.0]남자,여자별 상점과 선수대기실 연출 / 의상코드 변경)
		GameManager.instance.BeginSequence(
			SaveData.GetGender() == ShopItemInfo.Gender.Man ?
			Constants.instance._shopSeqPrefabs[(int)itemType] : Constants.instance._womanShopSeqPrefabs[(int)itemType],
			reset
		);
	}

	/// <summary>
	/// Every category tab resets the selection, the scroll position and the selected index, then
	/// sets the static category before switching to the detail state; the tabs differ only in
	/// ItemType.
	/// </summary>
	public void OnShopFaceTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.FACE;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopSkinTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.SKIN;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopHairTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.HAIR;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopJerseyTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.SHIRT;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopPantsTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.PANTS;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopShoesTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.SHOES;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopGlovesTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.GLOVES;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopAccTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.ACC;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopComboTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.COMBO;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnShopGachaponTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.GACHAPON;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

    // 100910([2.0.0]남자,여자별 상점과 선수대기실 연출 / 의상코드 변경)
    public void OnShopMaleTab()
    {
		// Gender is saved before the athlete is rebuilt and before BeginShopTabSequence, which
		// chooses its prefab by the saved gender.
		SaveData.SetGender(ShopItemInfo.Gender.Man);
		AthleteManager.instance.DestroyMainAthlete();
		AthleteManager.instance.CreateMainAthlete();
		BeginShopTabSequence(ShopItemInfo.ItemType.FACE, true);
		ShopCategoryPanelHelper._instance.Refresh();
    }

    public void OnShopFemaleTab()
    {
		SaveData.SetGender(ShopItemInfo.Gender.Woman);
		AthleteManager.instance.DestroyMainAthlete();
		AthleteManager.instance.CreateMainAthlete();
		BeginShopTabSequence(ShopItemInfo.ItemType.FACE, true);
		ShopCategoryPanelHelper._instance.Refresh();
    }

	public void OnShopExpressionTab()
	{
		instance.selectedShopItemID = -1;
		ShopItemPanelHelper._scrollPos = 0f;
		ShopItemPanelHelper._selectedItemIndex = -1;
		ShopDetailState._itemType = ShopItemInfo.ItemType.EXPRESSION;
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	/// <summary>
	/// Goes back to the detail state and buys again with the same _selectedShopItemID, so a
	/// gachapon stays selected between purchases.
	/// </summary>
	public void OnGachaponRebuyButton()
	{
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
		OnShopBuyButton();
	}

	/// <summary>
	/// Runs 1000 draws per call and re-invokes itself through Invoke instead of looping further.
	/// The counter ends the chain: calls 1 to 9 see 1..9 and reschedule, call 10 sees 10, resets to
	/// 0 and stops, which gives 10 000 draws in total.
	/// </summary>
	public void OnGachaponRebuy10000Button()
	{
		_gachaponRebuy10000ButtonCounter++;
        // Events are sent before and after each batch of draws.
        CologEventHandler.instance.SendEvents();
		for(int i=0; i<1000; i++)
		{
			GachaponGroup._instance.ElectSubItem();
			GachaponGroup._instance.RecieveGachapon();
		}
        CologEventHandler.instance.SendEvents();
		if(_gachaponRebuy10000ButtonCounter > 9)
		{
			_gachaponRebuy10000ButtonCounter = 0;
			return;
		}
		Invoke("OnGachaponRebuy10000Button", 0f);
	}

	/// <summary>
	/// Checks whether the selected item can be bought and may show a warning before the purchase.
	/// Owned items are skipped silently, items sold only in a combo or gachapon are refused, and
	/// confirmed popups go on to _OnShopBuyButton.
	/// </summary>
	public void OnShopBuyButton()
	{
		if(_selectedShopItemID == -1) return;

		int shopItemID = _selectedShopItemID;
		ShopItemInfo itemInfo = Constants.instance.GetShopItem(shopItemID);

		int subItemCount = 0;
		// subItemCount comes out of IsPurchased and is used below as the number of combo parts the
		// player already owns.
		if(itemInfo.IsPurchased(out subItemCount))
		{
			return;
		}

		if(itemInfo._saleStatus == ShopItemInfo.SaleStatus.IncludedInCombo)
		{
			NetEventHandler.instance.BeginPopup(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.POP_CannotBuy_Combo_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_CannotBuy_Combo_Message)
			);
			return;
		}
		else if(itemInfo._saleStatus == ShopItemInfo.SaleStatus.IncludedInGachapon)
		{
			NetEventHandler.instance.BeginPopup(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.POP_CannotBuy_Gachapon_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_CannotBuy_Gachapon_Message)
			);
			return;
		}
		else
		{
			// A single item that also belongs to a combo offers three choices: buy it, cancel, or
			// a custom button that jumps to its parent combo.
			if(itemInfo._saleStatus == ShopItemInfo.SaleStatus.Single && itemInfo.parentComboItemId != -1)
			{
				NetEventHandler.instance.BeginPopup(
					_OnShopBuyButton,
					delegate() { },
					StringTable._instance.GetItem(StringTable.StringId.POP_CanBuy_Combo_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_CanBuy_Combo_Message)
				);
				PopupWindow._instance.SetCustomButton(
					delegate() {
						// The property resets the selection to -1 and the next line sets the same
						// field to the combo ID, so the combo ends up selected; the category is
						// then switched to COMBO before the list is refreshed.
						instance.selectedShopItemID = -1;
						ShopItemPanelHelper._scrollPos = 0f;
						ShopItemPanelHelper._selectedItemIndex = -1;
						_selectedShopItemID = itemInfo.parentComboItemId;
						ShopDetailState._itemType = ShopItemInfo.ItemType.COMBO;
						GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
						ShopItemPanelHelper._instance.Refresh(); //리프레쉬로 스크롤리스트 항목의 위치를 계산해준다.
						ShopItemPanelHelper._instance.SelectItem(itemInfo.parentComboItemId);//리스트항목을 선택하고
						SelectShopItem(itemInfo.parentComboItemId);//옷을 입혀준다.
					},
					StringTable._instance.GetItem(StringTable.StringId.POP_CanBuy_Combo_Button)
				);
			}
			else if(itemInfo._comboSubItemIDs.Length > 0 && subItemCount > 0)
			{
				NetEventHandler.instance.BeginPopup(
					_OnShopBuyButton,
					delegate() { },
					StringTable._instance.GetItem(StringTable.StringId.POP_ComboWarning_Title),
					string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_ComboWarning_Message), subItemCount)
				);
			}
			else _OnShopBuyButton();
		}
	}

	/// <summary>
	/// Completes a purchase for _selectedShopItemID, with no further checks for ownership or sale
	/// status. Order is level check, then payment, then granting and equipping, then events and
	/// popups, and finally the energy slots are recalculated.
	/// </summary>
	public void _OnShopBuyButton()
	{
		int shopItemID = _selectedShopItemID;
		ShopItemInfo itemInfo = Constants.instance.GetShopItem(shopItemID);

		// Under the minimum level the failure event fires and a popup offers the level shop; this
		// return also skips RecalcEnergySlot at the end.
		if(SaveData.GetLevel() < itemInfo._minLevel)
		{
			GameManager.eventHandler.OnShopItemPurchaseFailed(shopItemID);

			NetEventHandler.instance.BeginPopup(
				instance.OnCashToLevelButton,
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_LevelIsLow_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_LevelIsLow_Message)
			);
			return;
		}

		bool insufficientWarning = false;
		bool succeeded = false;
		// Only the coin branch sets insufficientWarning. A coco shortage, or any other price type,
		// leaves it false, which selects the coco popup in the failure branch below.
		if(itemInfo._priceType == ShopItemInfo.PriceType.COIN)
		{
			int money = SaveData.GetGameMoney();
			if(money >= itemInfo._price)
			{
				money -= itemInfo._price;
				SaveData.SetGameMoney(money);
				succeeded = true;
			}
			else
			{
				insufficientWarning = true;
			}
		}
		else if(itemInfo._priceType == ShopItemInfo.PriceType.COCO)
		{
			int money = SaveData.GetCoco();
			if(money >= itemInfo._price)
			{
				money -= itemInfo._price;
				SaveData.SetCoco(money);
				succeeded = true;
			}
		}

		if(succeeded)
		{
			CologBinding.OnBuyItem(itemInfo.itemID.ToString());
			// A gachapon only switches to the gachapon state with its ID stored in
			// ShopGachaponState; granting and equipping are left to that state, and the success
			// popup is skipped.
			if(itemInfo._itemType == ShopItemInfo.ItemType.GACHAPON)
			{
				FlurryLogger.OnBuyGachapon(itemInfo.itemID);

				ShopGachaponState._shopItemId = shopItemID;
				GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_GACHAPON);
			}
			else if(itemInfo._itemType == ShopItemInfo.ItemType.COMBO)
			{
				FlurryLogger.OnBuyCombo(itemInfo.itemID);

				// Each part of a combo is marked purchased and worn in the slot given by its own
				// item type, replacing whatever that slot held.
				foreach(int id in itemInfo._comboSubItemIDs)
				{
					ShopItemInfo info = Constants.instance.GetShopItem(id);
					SaveData.SetItemPurchased(info.itemID, true);

                    FlurryLogger.OnBuyItem(info.itemID);
                    CologBinding.OnBuyItem(info.itemID.ToString());

					SaveData.SetWearedItemID(SaveData.GetGender(), (int)(info._itemType), id);
				}
			}
			else
			{
				FlurryLogger.OnBuyItem(itemInfo.itemID);

				SaveData.SetItemPurchased(shopItemID, true);
				SaveData.SetWearedItemID(SaveData.GetGender(), (int)(itemInfo._itemType), shopItemID);
			}

			if(_activeGameMoneyText)
			{
                _activeGameMoneyText.Refresh();
			}

			GameObject panel = _uiPanelManager.CurrentPanel.gameObject;

			GameManager.eventHandler.OnShopItemPurchased(shopItemID);

			if(itemInfo._itemType != ShopItemInfo.ItemType.GACHAPON)
			{
				PopupWindow._instance.Begin(
					delegate() { },
					null,
					StringTable._instance.GetItem(StringTable.StringId.POP_Shop_BuySuccess_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_Shop_BuySuccess_Message)
				);
			}
		}
		else
		{
			GameManager.eventHandler.OnShopItemPurchaseFailed(shopItemID);

			if(insufficientWarning)
			{
				PopupWindow._instance.Begin(
					delegate(){
						instance.OnCashToCoinButton();
					},
					delegate(){},
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoin_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoin_Message)
				);
			}
			else
			{
				PopupWindow._instance.Begin(
					delegate(){
						instance.OnCashToCocoButton();
					},
					delegate(){},
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoco_Title),
					StringTable._instance.GetItem(StringTable.StringId.POP_NotEnoughCoco_Message)
				);
			}
		}

		// 100827 : 아이템 구입시 에너지 슬롯을 계산하는 함수를 호출해서 에너지 슬롯을 계산한다.
		Constants.instance.RecalcEnergySlot();
	}

	/// <summary>
	/// While a socket is connected, leaving for the play tab needs confirmation and the confirm
	/// action goes to MAIN; without a connection it switches directly.
	/// </summary>
	public void OnPlayTabSelected()
	{
		if(NetEventHandler.instance.socketConnected == true)
		{
			PopupWindow._instance.Begin(
				_OnBackToTitle,
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Message)
			);
		}
		else
		{
			_OnPlayTabSelected();
		}
    }
    /// <summary>
    /// Returns when MAIN is already current, so a repeated tap does not re-enter the state.
    /// </summary>
    public void _OnPlayTabSelected()
    {
        if(GameManager.instance.appStateMachine.GetCurStateID() == (int)GameManager.AppStateID.MAIN)   return;

        GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.MAIN);
    }

	public void OnBackToTitle()
	{
		if(NetEventHandler.instance.socketConnected == true)
		{
			PopupWindow._instance.Begin(
				_OnBackToTitle,
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Message)
			);
		}
		else
		{
			_OnBackToTitle();
		}
	}
	/// <summary>
	/// Unlike _OnPlayTabSelected this always changes to MAIN, even when MAIN is already current.
	/// </summary>
	public void _OnBackToTitle()
	{
        GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.MAIN);
	}
    
    /// <summary>
    /// Same confirm-if-connected pattern as the play tab; the shop, stats and option tabs each skip
    /// the change when their state is already current.
    /// </summary>
    public void OnItemTabSelected()
    {
		if(NetEventHandler.instance.socketConnected == true)
		{
			PopupWindow._instance.Begin(
				_OnItemTabSelected,
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Message)
			);
		}
		else
		{
			_OnItemTabSelected();
		}
    }
    protected void _OnItemTabSelected()
    {
        if(GameManager.instance.appStateMachine.GetCurStateID() == (int)GameManager.AppStateID.SHOP_CATEGORY) return;

        GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_CATEGORY);
    }

	public void OnStatTabSelected()
	{
		if(NetEventHandler.instance.socketConnected == true)
		{
			PopupWindow._instance.Begin(
				_OnStatTabSelected,
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Message)
			);
		}
		else
		{
			_OnStatTabSelected();
		}
	}
	protected void _OnStatTabSelected()
	{
        if(GameManager.instance.appStateMachine.GetCurStateID() == (int)GameManager.AppStateID.PROFILE)     return;

        GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.PROFILE);
	}

	public void OnOptionTabSelected()
	{
		if(NetEventHandler.instance.socketConnected == true)
		{
			PopupWindow._instance.Begin(
				_OnOptionTabSelected,
				delegate(){},
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Title),
				StringTable._instance.GetItem(StringTable.StringId.POP_DisconnectWarning_Message)
			);
		}
		else
		{
			_OnOptionTabSelected();
		}
	}
	protected void _OnOptionTabSelected()
	{
		if(GameManager.instance.appStateMachine.GetCurStateID() == (int)GameManager.AppStateID.OPTION)	return;

		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.OPTION);
	}

	protected void OnCreditButton()
	{
		UIPanelManager.instance.BringIn("Panel9_POP_Credit");
	}

	// 코인구입 취소
	public void OnCashToCoinCancel()
	{
		UIPanelManager.instance.BringIn(_cashToCoinLastUIPanel);
		_cashToCoinLastUIPanel = null;
	}
	// 코코구입 취소
	public void OnCashToCocoCancel()
	{
		UIPanelManager.instance.BringIn(_cashToCocoLastUIPanel);
		_cashToCocoLastUIPanel = null;
	}

	protected void OnGachaponOkButton()
	{
		GameManager.instance.appStateMachine.ChangeStateByID((int)GameManager.AppStateID.SHOP_DETAIL);
	}

	public void OnEnergyFill()
	{
		SaveData.FillEnergyCurr();
	}

	public void OnEnergyDec()
	{
		SaveData.DecreaseEnergyCurr(1);
	}

	public void OnEnergyInc()
	{
		SaveData.IncreaseEnergyCurr(1);
	}

	public void OnEnergyBoost()
	{
		SaveData.SetEnergyBoost(true);
	}

	/// <summary>
	/// Leaves ranking mode before returning to the base phase, then restarts the start sequence.
	/// </summary>
	public void OnEnergyPopOK()
	{
		NetEventHandler mgr = NetEventHandler.instance;
		mgr.rankingMode = false;
		mgr.ReturnToBase();
		GameManager.instance.BeginSequence(Constants.instance._startSequencePrefab);
	}

	/// <summary>
	/// Like the other cash screens it does nothing if already showing, so the recorded return panel
	/// is never the energy screen itself.
	/// </summary>
	public void BeginCashToEnergy()
	{
		if(_cashToEnergyUIPanel == _uiPanelManager.CurrentPanel) return;

		_cashToEnergyLastUIPanel = _uiPanelManager.CurrentPanel;
		UIPanelManager.instance.BringIn(_cashToEnergyUIPanel);
	}

	// 에너지 구입 취소
	public void OnCashToEnergyCancel()
	{
		UIPanelManager.instance.BringIn(_cashToEnergyLastUIPanel);
		_cashToEnergyLastUIPanel = null;
	}

	/// <summary>
	/// Rebuilds the main athlete's parts from the saved worn items of the current gender, which
	/// undoes any unsaved preview. Slots holding -1 are empty and add nothing; nothing happens if
	/// no main athlete exists.
	/// </summary>
	public void RollbackMainAthleteClothes()
	{
		Athlete athlete = AthleteManager.instance.mainAthlete;
		
        if (athlete)
        {
			athlete.equipedItemIDs.Clear();
			
			for(int i=0; i<ShopItemInfo.EquipPosCount; i++)
			{
				// 10.11.08 코드수정([2.0.2]남녀 의상별 저장..., 의상종류별 순서 일치, GachaponKey 삭제)
				int iItemID = SaveData.GetWearedItemID(SaveData.GetGender(), i);
				if(iItemID != -1)
				{
	                athlete.ReplaceMultipartsElement(iItemID);
				}
			}
			
			athlete.RefreshMultiparts();
			athlete.RefreshStatAsMainAthlete();
		}
    }

	/// <summary>
	/// wearPos must lie in 0..EquipPosCount-1, or the array write throws IndexOutOfRangeException.
	/// </summary>
	public void WearItem(int wearPos, int itemID)
	{
		_wearedItems[wearPos] = itemID;
	}

	public void UpdateMainAthleteProperty()
	{
		Athlete athlete = AthleteManager.instance.mainAthlete;
		
		athlete.ApplyStatByWearedItemList(_wearedItems);
	}

	/// <summary>
	/// Shows the athlete's own stats as the base bars with the bonus bars at zero, and blanks the
	/// item name, effect and price texts.
	/// </summary>
	public void UpdateOriginalProperty(Athlete athlete)
	{
		int level = SaveData.GetLevel();
		// Read for the current level but not used further in this method; an out-of-range level
		// still throws here.
		LevelupInfo info = Constants.instance._levelupInfoRoot._levelupInfos[level];

		AthletePropertyPanel.SetPBPlusValue(0f, 0f, 0f, 0f);
		AthletePropertyPanel.SetPBOrigValue(athlete.statCurve, athlete.statPower, athlete.statSpeed, athlete.statTrapping);
		AthletePropertyPanel.SetTextValue(athlete.statCurve, athlete.statPower, athlete.statSpeed, athlete.statTrapping);
		AthletePropertyPanel.Refresh();

		ItemPropertyPanel ipp = ItemPropertyPanel._instance;
		if(ipp)
		{
			ipp._itemName.Refresh(new object[]{string.Empty});
			ipp._itemEffect.Refresh(new object[]{string.Empty});
			ipp._itemPrice.Refresh(new object[]{string.Empty});
		}
	}

	/// <summary>
	/// The athlete's stats go into the bonus bars and text while the base bars set by
	/// UpdateOriginalProperty stay as they were, so the gap between them shows the item's effect.
	/// </summary>
	public void UpdateProperty(Athlete athlete, ShopItemInfo itemInfo)
	{
		AthletePropertyPanel.SetPBPlusValue(athlete.statCurve, athlete.statPower, athlete.statSpeed, athlete.statTrapping);
		AthletePropertyPanel.SetTextValue(athlete.statCurve, athlete.statPower, athlete.statSpeed, athlete.statTrapping);
		AthletePropertyPanel.Refresh();

		// Dynamic contents
		ItemPropertyPanel ipp = ItemPropertyPanel._instance;
		if(ipp)
		{
			ipp._itemName.Refresh(new object[]{itemInfo.GetItemName()});
			ipp._itemEffect.Refresh(new object[]{itemInfo.GetItemEffectString()});
			// Only the marker for the item's sale status is shown; this method never hides a
			// marker, so one left visible by an earlier item stays visible.
			switch(itemInfo._saleStatus)
			{
			case ShopItemInfo.SaleStatus.IncludedInCombo:
				ipp._includedInComboTrans.localScale = Vector3.one;
				break;
			case ShopItemInfo.SaleStatus.IncludedInGachapon:
				ipp._includedInGachaponTrans.localScale = Vector3.one;
				break;
			case ShopItemInfo.SaleStatus.Single:
				ipp._itemPrice.Refresh(new object[]{itemInfo._price});
				ipp._itemPrice.transform.localScale = Vector3.one;
				break;
			}
			// A minimum level of 0 means there is no requirement, and the requirement text is
			// hidden.
			if(itemInfo._minLevel == 0)
			{
				ipp._itemRequired.transform.localScale = Vector3.zero;
			}
			else
			{
				ipp._itemRequired.transform.localScale = Vector3.one;
				ipp._itemRequired.Refresh(new object[]{itemInfo._minLevel});
			}
			if(null != ipp._itemPriceTypePS)
			{
				ipp._itemPriceTypePS.transform.localScale = Vector3.one;
				ipp._itemPriceTypePS.DoAnim((itemInfo._priceType == ShopItemInfo.PriceType.COIN) ? "coin" : "coco");
			}

			// 지역화
			string key = "ItemDesc_" + itemInfo.itemID.ToString();
			if(System.Enum.IsDefined(typeof(StringTable.StringId), key))
			{
				StringTable.StringId desc = (StringTable.StringId)System.Enum.Parse(typeof(StringTable.StringId), key);
				ipp._itemDesc.Refresh(new object[]{StringTable._instance.GetItem(desc)});
				ipp._itemDesc.transform.localScale = Vector3.one;
			}
			else
			{
				ipp._itemDesc.transform.localScale = Vector3.zero;
			}
		}
	}

	/// <summary>
	/// Gold and coco amounts are read from settings under IAPItemButtonHelper._curIapID, not from
	/// productID; a setting of 0 or below adds nothing of that currency.
	/// </summary>
	public void OnPurchasedProduct(string productID)
	{
		int gold = Setting.instance.GetIntValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/gold");
		int coco = Setting.instance.GetIntValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/coco");
		if(gold > 0)
		{
			SaveData.SetGameMoney(SaveData.GetGameMoney() + gold);

			FlurryLogger.OnBuyGold(gold);

            CologBinding.OnBuyItem("G" + gold.ToString());
		}
		if(coco > 0)
		{
			SaveData.SetCoco(SaveData.GetCoco() + coco);

			FlurryLogger.OnBuyCoco(coco);

			CologBinding.OnBuyItem("C" + coco.ToString());
		}

		if(null != CashToEnergyGroup._instance)
		{
			CashToEnergyGroup._instance.Refresh();
		}
		PopupWindow._instance.End();

		string brirarenIp = Setting.instance.GetStringValue("/setting/ralratia/briraren_server");
		int brirarenPort = Setting.instance.GetIntValue("/setting/ralratia/briraren_port");

		// After crediting, a new BrirarenSocket is registered with NetEventHandler and started
		// with the host, port and purchase ID from settings.
		BrirarenSocket newSocket = new BrirarenSocket(NetEventHandler.instance);
		NetEventHandler.instance.AddBrirarenSocket(newSocket);
		newSocket.Start(brirarenIp, brirarenPort, IAPItemButtonHelper._curIapID);
	}

	/// <summary>
	/// Takes back what OnPurchasedProduct granted for the same _curIapID and clamps each balance at
	/// 0; e.g. 300 gold minus 500 gives -200, which is then set to 0.
	/// </summary>
	public void OnWithdrawProduct(string productID)
	{
		int gold = Setting.instance.GetIntValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/gold");
		int coco = Setting.instance.GetIntValue("/setting/game/iap/" + IAPItemButtonHelper._curIapID + "/coco");
		if(gold > 0)
		{
			SaveData.SetGameMoney(SaveData.GetGameMoney() - gold);

			if(SaveData.GetGameMoney() < 0)
				SaveData.SetGameMoney(0);
		}
		if(coco > 0)
		{
			SaveData.SetCoco(SaveData.GetCoco() - coco);

			if(SaveData.GetCoco() < 0)
				SaveData.SetCoco(0);
		}

		if(null != CashToEnergyGroup._instance)
		{
			CashToEnergyGroup._instance.Refresh();
		}
		PopupWindow._instance.End();
	}

	public void OnChatButton()
	{
		NetEventHandler.instance._matchReadyPhase.OnChatButton();
	}

	public void OnChatItemClick(StringTable.StringId stringID)
	{
		NetEventHandler.instance._matchReadyPhase.OnChatItemClick(stringID);
	}

	public void OnSelectCountryOK()
	{
		NetEventHandler.instance.OnSelectCountryOK();
	}

	public void OnSelectCountryCancel()
	{
		NetEventHandler.instance.OnSelectCountryCancel();
	}

	public void OnMatchupRank()
	{
		NetEventHandler.instance.OnMatchupRank();
	}

	public void OnQuickMatch()
	{
		NetEventHandler.instance.OnQuickMatch();
	}

	public void BeginAddRivalPhase()
	{
		NetEventHandler.instance.BeginAddRivalPhase();
	}

	public void OnRivalSelect()
	{
		NetEventHandler.instance.OnRivalSelect();
	}

	public void OnArcadeRankButton()
	{
		if(null != ArcadeRankingGroup._instance)
		{
			ArcadeRankingGroup._instance.RequestRanking();
		}
	}

	public void OnTimeAtkRankButton()
	{
		if(null != TimeAttackRankingGroup._instance)
		{
			TimeAttackRankingGroup._instance.RequestRanking();
		}
	}

	public void OnRankingButtonInStatsPanel()
	{
		NetEventHandler.instance.OnRankingButtonInStatsPanel();
	}

	/// <summary>
	/// Any open socket is forcibly disconnected before the record panel is shown.
	/// </summary>
	public void OnRecordButton()
	{
		if(NetEventHandler.instance.socket != null)
		{
			NetEventHandler.instance.socket.ForceDisconnect();
		}

		_uiPanelManager.BringIn(_statRecordPanel);
	}

	/// <summary>
	/// Returns true only when the review popup was shown. Every other path calls ReservedResult at
	/// once; on the popup path ReservedResult runs when either button is pressed, so results are
	/// scheduled exactly once.
	/// </summary>
	public bool ShowReviewPopup()
	{
		SaveData.IncreaseReviewGamePlayCount();
		// Only every fifth counted play qualifies: a count of 10 goes on to the checks below, 11
		// does not.
		if(0 != (SaveData.GetReviewGamePlayCount() % 5))
		{
			// 리뷰팝업 보여줄 타이밍이 아니면 리턴
			ReservedResult();
			return(false);
		}
		if(SaveData.GetReviewPermitCount() > 0)
		{
			// 리뷰 이벤트에 이미 참가했다면 리턴
			ReservedResult();
			return(false);
		}
		if(SaveData.GetReviewDenyCount() >= 5)
		{
			// 리뷰 요청 팝업을 5번 거절했다면 리턴
			ReservedResult();
			return(false);
		}

		PopupWindow._instance.Begin(
			delegate(){
				string url = Setting.instance.GetStringValue("/setting/review_url");
				Application.OpenURL(url);
				SaveData.IncreaseReviewPermitCount();
				ReservedResult();
			},
			delegate(){
				SaveData.IncreaseReviewDenyCount();
				ReservedResult();
			},
			StringTable._instance.GetItem(StringTable.StringId.ReviewPopupTitle),
			StringTable._instance.GetItem(StringTable.StringId.ReviewPopupMessage)
		);
		return(true);
	}

	/// <summary>
	/// Schedules the end-of-round result screen for the current mode. Training brings its result
	/// panel at 0.6 + 1.0 = 1.6; arcade and time attack start a random finish sequence at 1.1 when
	/// one is found and bring the result panel at 0.6 + 1.1 = 1.7, after the finish sequence. Other
	/// modes schedule nothing.
	/// </summary>
	private void ReservedResult()
	{
		if(GameManager.instance.curGameMode.modeID == (int)GameManager.GameModeID.TRAINING)
		{
			float delayToBringTrainingResultPanel = 0.6f;
			Scheduler.instance.AddOperation(new BringTrainingResultPanel(), delayToBringTrainingResultPanel+1.0f);
		}
		else if(GameManager.instance.curGameMode.modeID == (int)GameManager.GameModeID.ARCADE || GameManager.instance.curGameMode.modeID == (int)GameManager.GameModeID.TIME_ATTACK)
        {
			float delayToBringResultPanel = 0.6f;
			GameObject finishSeq = (GameObject)ResourceManager.instance.GetRandomResource(0);
			if(null != finishSeq)
			{
				Scheduler.instance.AddOperation(new BeginSequence(finishSeq), 1.1f);
			}
			Scheduler.instance.AddOperation(new BringResultPanel(), delayToBringResultPanel+1.1f);
        }
	}

	/// <summary>
	/// A false return from RequestEventStatus means the request was not started, and only a retry
	/// message is shown; on true a wait popup is shown whose cancel button aborts the request.
	/// </summary>
	public void OnRequestEventStatusButton()
	{
		bool success = EventService.instance.RequestEventStatus(OnRequestEventStatusResult);
		if(success)
		{
			PopupWindow._instance.Begin(
				null,
				delegate() {
					EventService.instance.CancelRequestEventStatus();
				},
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Wait_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Wait_Message)
			);
		}
		else
		{
			PopupWindow._instance.Begin(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Retry_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Retry_Message)
			);
		}
	}

	/// <summary>
	/// A non-null wwwError is handled before result is looked at. On OK, the confirm button of the
	/// success popup starts the history request, using the same wait and retry popups as the status
	/// request.
	/// </summary>
	private void OnRequestEventStatusResult(EventService.EventStatusResult result, string wwwError)
	{
		if(wwwError != null)
		{
			PopupWindow._instance.Begin(
				delegate() {
					EventService.instance.CancelRequestEventStatus();
				},
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Connect_Message)
			);
		}
		else if(result.resultCode == EventServiceConsts.EventStatusResultCode.OK)
		{
			PopupWindow._instance.Begin(
				delegate() {
					bool success = EventService.instance.RequestEventHistory(OnEventHistroyResult);
					if(success)
					{
						PopupWindow._instance.Begin(
							null,
							delegate() {
								EventService.instance.CancelRequestEventHistory();
							},
							StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Wait_Title),
							StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Wait_Message)
						);
					}
					else
					{
						PopupWindow._instance.Begin(
							delegate() { },
							null,
							StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Retry_Title),
							StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Retry_Message)
						);
					}
				},
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Success_Title),
				string.Format(StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Success_Message), result.eventMsg)
			);
		}
		else if(result.resultCode == EventServiceConsts.EventStatusResultCode.EMPTY_EVENT)
		{
			PopupWindow._instance.Begin(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_EmptyEvent_Message)
			);
		}
		else if(result.resultCode == EventServiceConsts.EventStatusResultCode.INVALID_VERSION)
		{
			PopupWindow._instance.Begin(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_OldVersion_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_OldVersion_Message)
			);
		}
		else
		{
			PopupWindow._instance.Begin(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Title),
				string.Format("ERROR CODE : {0}", (int)result.resultCode)
			);
		}
	}

	/// <summary>
	/// On OK the wait popup is closed and the event panel is brought in before its history group is
	/// refreshed with the result.
	/// </summary>
	private void OnEventHistroyResult(EventService.EventHistoryResult result, string wwwError)
	{
		if(wwwError != null)
		{
			PopupWindow._instance.Begin(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Connect_Message)
			);
		}
		else if(result._resultCode == EventServiceConsts.EventHistoryResultCode.OK)
		{
			PopupWindow._instance.End();
			UIPanelManager.instance.BringIn(_eventServicePanel);
			EventServiceHistoryGroup._instance.Refresh(result);
		}
		else if(result._resultCode == EventServiceConsts.EventHistoryResultCode.INVALID_EVENT)
		{
			PopupWindow._instance.Begin(
				delegate() {
					OnEventCloseButton();
				},
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_InvalidEventCode_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_InvalidEventCode_Message)
			);
		}
		else
		{
			PopupWindow._instance.Begin(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Title),
				string.Format("ERROR CODE : {0}", result._resultCode)
			);
		}
	}

	public void OnEventAttendButton()
	{
		bool success = EventService.instance.RequestEventAttend(OnEventAttendResult);
		if(success)
		{
			PopupWindow._instance.Begin(
				null,
				delegate() {
					EventService.instance.CancelRequestEventAttend();
				},
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Wait_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Wait_Message)
			);
		}
		else
		{
			PopupWindow._instance.Begin(
				delegate() { },
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Retry_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_RequestEvent_Retry_Message)
			);
		}
	}

	/// <summary>
	/// validItemCode is set false first and becomes true only when a reward code resolves to a
	/// known shop item; every error path leaves it false.
	/// </summary>
	private void OnEventAttendResult(EventService.EventAttendResult result, string wwwError, out bool validItemCode)
	{
		validItemCode = false;

		if(wwwError != null)
		{
			PopupWindow._instance.Begin(
				delegate() {
					OnEventCloseButton();
				},
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_Common_Failed_Connect_Message)
			);
		}
		else if(result._resultCode == EventServiceConsts.EventAttendResultCode.OK)
		{
			EventServiceHistoryGroup._instance.Refresh(result);
			if(result._itemCode.Length == 0)
			{
				// 리워드가 없는 경우
				PopupWindow._instance.Begin(
					delegate() { },
					null,
					StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_NoItem_Title),
					string.Format(StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_NoItem_Message), result._itemCode)
				);
			}
			else
			{
				// A reward code is one prefix letter followed by a number; e.g. "I1234" gives
				// prefix "I" and id "1234". Only "I" is handled, and any other prefix counts as
				// failed.
				string prefix = result._itemCode.Substring(0, 1);
				string id = result._itemCode.Substring(1);

				bool failed = false;
				// Every granted reward is reported with a quantity of 1.
				int cnt = 1;
				int itemId = 0;
				// If id does not parse, TryParse leaves itemId at 0, which is then looked up like
				// any other shop ID.
				int.TryParse(id, out itemId);
				string rewardString = string.Empty;
				switch(prefix)
				{
				case "I":
					ShopItemInfo item = Constants.instance.GetShopItem(itemId);
					if(null == item)
					{
						failed = true;
					}
					else
					{
						rewardString = item.GetItemName();
					}
					break;
				default:
					failed = true;
					break;
				}

				if(failed)
				{
					PopupWindow._instance.Begin(
						delegate() {
							OnEventCloseButton();
						},
						null,
						StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_Failed_Title),
						string.Format(StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_Failed_Message), result._resultCode, result._itemCode)
					);
				}
				else
				{
					validItemCode = true;
					PopupWindow._instance.Begin(
						delegate() {
							// 아이템 획득하면 무리하게 팝업을 닫지 않는다.
						},
						null,
						StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_GetItem_Title),
						string.Format(StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_GetItem_Message), rewardString, cnt)
					);
				}
			}
		}
		else if(result._resultCode == EventServiceConsts.EventAttendResultCode.NOT_YET)
		{
			PopupWindow._instance.Begin(
				delegate() {
					OnEventCloseButton();
				},
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_NotYet_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_NotYet_Message)
			);
		}
		else if(result._resultCode == EventServiceConsts.EventAttendResultCode.INVALID_EVENT)
		{
			PopupWindow._instance.Begin(
				delegate() {
					OnEventCloseButton();
				},
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_InvalidEventCode_Title),
				StringTable._instance.GetItem(StringTable.StringId.EventService_InvalidEventCode_Message)
			);
		}
		else
		{
			PopupWindow._instance.Begin(
				delegate() {
					OnEventCloseButton();
				},
				null,
				StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_Failed_Title),
				string.Format(StringTable._instance.GetItem(StringTable.StringId.EventService_EventAttend_Failed_Message), (int)result._resultCode, 0)
			);
		}
	}

	public void OnEventCloseButton()
	{
		UIPanelManager.instance.BringIn(_playPanel);
	}

	// 특정 UI Action Script를 갖는 오브젝트의 값을 설정
	protected void SetPanelProgressValue(Transform panelTM, string uiName, float value)
	{
		// Searches only the direct children of panelTM by name; a missing child or a child without
		// a UIProgressBar is ignored.
		Transform ui = panelTM.Find(uiName);
		if(null != ui)
		{
			UIProgressBar UIItem = (UIProgressBar)ui.GetComponent(typeof(UIProgressBar));
			if(null != UIItem)
			{
				UIItem.Value = value;
			}
		}
	}
	
	// 특정 UI Action Script를 갖는 오브젝트의 문자열 설정
	protected void SetPanelText(Transform panelTM, string uiName, string strText)
	{
		Transform ui = panelTM.Find(uiName);
		if(null != ui)
		{
			TextMesh UIItem = (TextMesh)ui.GetComponent(typeof(TextMesh));
			if(null != UIItem)
			{
				UIItem.text = strText;
			}
		}
	}
	
	/// <summary>
	/// Any exception while reading the list item, such as a missing ShopListItemGroup, is caught
	/// and turned into null, like an unknown shop ID; callers must handle a null result.
	/// </summary>
	protected ShopItemInfo GetShopItemInfo(UIListItem selectedItem)
	{
		try {
			ShopListItemGroup listItemGroup = selectedItem.GetComponent<ShopListItemGroup>();
			ShopItemInfo info = Constants.instance.GetShopItem(listItemGroup.shopItemID);
			if(null == info)
			{
				Debug.Log("Invalid ShopItemID !! - " + selectedItem.name);
				return(null);
			}
			return(info);
		}
		catch {
			Debug.Log("The item you selected is not a shop item!!! - " + selectedItem.name);
			return(null);
		}
	}

	/// <summary>
	/// Takes the next stored gift: type 1 adds gold and type 2 adds coco. Any other type is pushed
	/// back into storage so it is kept, and an error popup shows its type and amount.
	/// </summary>
	public void OnGiftButtonTab()
	{
		int type = 0;
        int amount = 0;
		SaveData.PopGiftItem(ref type, ref amount);
		switch(type)
		{
			case 1:	// gold
				SaveData.SetGameMoney(SaveData.GetGameMoney() + amount);
				PopupWindow._instance.Begin(
					delegate() { },
					null,
					StringTable._instance.GetItem(StringTable.StringId.POP_GiftGold_Title),
					string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_GiftGold_Message), amount)
				);
				break;
			case 2:	// coco
				SaveData.SetCoco(SaveData.GetCoco() + amount);
				PopupWindow._instance.Begin(
					delegate() { },
					null,
					StringTable._instance.GetItem(StringTable.StringId.POP_GiftCoco_Title),
					string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_GiftCoco_Message), amount)
				);
				break;
			default:
				SaveData.PushGiftItem(type, amount);
				PopupWindow._instance.Begin(
					delegate() { },
					null,
					StringTable._instance.GetItem(StringTable.StringId.POP_GiftError_Title),
					string.Format(StringTable._instance.GetItem(StringTable.StringId.POP_GiftError_Message), type, amount)
				);
				break;
		}

		if(null != GetGiftButton._instance)
		{
			GetGiftButton._instance.Refresh();
		}
	}

	/// <summary>
	/// Selects a shop item for preview: starts its shop sequence, updates the property panel,
	/// dresses the main athlete, and saves it as worn only if it is already purchased. itemInfo is
	/// dereferenced after the null check, so the ID must exist.
	/// </summary>
	public void SelectShopItem(int shopItemID)
	{
		_selectedShopItemID = shopItemID;

		ShopItemInfo itemInfo = Constants.instance.GetShopItem(_selectedShopItemID);

		if(null != itemInfo)
		{
			// An item without its own sequence prefab uses the category sequence for the current
			// gender; otherwise its own prefab for that gender is used.
			if(null == itemInfo._customShopSeqPrefab)
				// 100910([2.0.0]남자,여자별 상점과 선수대기실 연출 / 의상코드 변경)
				instance.BeginShopTabSequence(itemInfo._itemType, false);

			else
				// 100910([2.0.0]남자,여자별 상점과 선수대기실 연출 / 의상코드 변경)
				GameManager.instance.BeginSequence(SaveData.GetGender() == ShopItemInfo.Gender.Man ? itemInfo._customShopSeqPrefab : itemInfo._womanCustomShopSeqPrefab, false);
		}

		// Dynamic Prop Update
		ItemPropertyPanel._instance.Refresh();

		Athlete athlete = AthleteManager.instance.mainAthlete;

		if(itemInfo._itemType == ShopItemInfo.ItemType.GACHAPON)
		{
			// do nothing
		}
		else if(itemInfo._itemType == ShopItemInfo.ItemType.COMBO)
		{
			// A combo preview first restores the saved outfit for every slot and then lays the
			// combo's parts over it, so slots the combo does not cover show what the player
			// already wears.
			athlete.equipedItemIDs.Clear();
			
			for(int i=0; i<ShopItemInfo.EquipPosCount; i++)
			{
				int equipedId = SaveData.GetWearedItemID(SaveData.GetGender(), i);

				if(-1 != equipedId)
				{
					athlete.ReplaceMultipartsElement(equipedId);
				}
			}

			int iLen = itemInfo._comboSubItemIDs.Length;
			for (int i = 0; i < iLen; ++i)
			{
				int ssubItemID = itemInfo._comboSubItemIDs[i];
				ShopItemInfo subItem = Constants.instance.GetShopItem(ssubItemID);
				athlete.ReplaceMultipartsElement(ssubItemID);
				// A part is saved as worn only when the player owns it; unowned parts are
				// previewed on the athlete and not saved, so RollbackMainAthleteClothes can remove
				// them.
				if(SaveData.IsItemPurchased(subItem.itemID))
                {
                    // 아이템 착용
                    SaveData.SetWearedItemID(SaveData.GetGender(), (int)(subItem._itemType), ssubItemID);
                }
			}

			athlete.RefreshMultiparts();
		}
		else
		{
			athlete.ReplaceMultipartsElement(itemInfo.itemID);
			athlete.RefreshMultiparts();

			if(SaveData.IsItemPurchased(itemInfo.itemID))
            {
                // 아이템 착용
                SaveData.SetWearedItemID(SaveData.GetGender(), (int)(itemInfo._itemType), itemInfo.itemID);
            }
		}

		// The athlete is put into the SHOW_OFF state after each selection, gachapon included.
		athlete.StateInput(Athlete.StateID.SHOW_OFF);

		UIPanelManager panelManager = instance._uiPanelManager;
		GameObject panel = panelManager.CurrentPanel.gameObject;
	}

	/// <summary>
	/// Opens the URL stored under /setting/privacy_policy_url in the system browser.
	/// </summary>
	public void OnPrivacyPolicyTab()
	{
		string url = Setting.instance.GetStringValue("/setting/privacy_policy_url");
		Application.OpenURL(url);
	}
}
