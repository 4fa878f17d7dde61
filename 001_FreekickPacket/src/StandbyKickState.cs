/*
 * Prepares a kick. On entering, the field of view is pushed, the selected situation is laid out,
 * the set-play tutorial is shown if it has not been watched and attackers exist, and the main
 * athlete is idled, grounded and given ball UI and input. Laying out clears the athletes, places
 * the ball with variation, turns the arrow and camera to the goal, and sets the main athlete
 * beside the ball. Defenders and attackers are then grabbed from the factory, with pass markers
 * above the attackers. Leaving destroys the markers and pops the field of view.
 */
using UnityEngine;
using System.Collections;

public class StandbyKickState : GameState
{
	/// <summary>
	/// These are the pass markers made for attackers; they stay until OnLeaveState destroys them
	/// and clears the list.
	/// </summary>
	protected ArrayList  _passMeObjs = new ArrayList();
	
	public StandbyKickState(int ID) : base(ID) {}
	
	// 셋트플레이 튜토리얼
	protected void ShowSetPlayTutorial()
	{
		GameObject res = (GameObject)ResourceManager.instance.GetResource(4, 1);
		if(res != null)
		{
			// UI 인스턴스 생성
			CommonAction.CreateGameObjectAndAttach(res, Constants.instance._guiCamera);
		
			// The watched flag is set only when the tutorial resource loaded, so a missing
			// resource leaves the tutorial to be tried on a later entry.
			SaveData.SetSetPlayTutorialWatched(1);
		}
	}
	
	public override void OnEnterState()
	{
		GameCamera.instance.followToBall = false;
		
		GameCamera.instance.PushFov(this, 30);

		SelectSituation(GameManager.instance.selectedSituation);
		
		// 튜토리얼 체크
		if(AthleteManager.instance.IsAthleteTypeExist(Athlete.Type.ATTACKER) &&
			SaveData.GetSetPlayTutorialWatched() == 0)
		{		
			ShowSetPlayTutorial();
		}
		
		// STATE
		
		Athlete athlete = AthleteManager.instance.mainAthlete;
		athlete.StateInput(Athlete.StateID.IDLE);
		AthleteManager.instance.ActivateAI(Athlete.Type.ATTACKER, false);
		
		Vector3 newPos = athlete.transform.position;
		newPos.y = 0;
		athlete.transform.position = newPos;
		
		GUIEventHandler1.instance.ShowBallUI(true);
		InputManager.instance.inputEnabled = true;
		
		GameManager gm = GameManager.instance;
		
		if(gm.curChance != null)
		{
			gm.curChance.OnNewTurn();
		}
		
		GameManager.eventHandler.OnNewTurn();
		
		GUIEventHandler1.instance.ShowSkipButton(false);
	}
	
	public override void OnLeaveState()
	{		
		foreach(GameObject go in _passMeObjs)
		{
			CommonAction.SafeDestroy(go);
		}
		_passMeObjs.Clear();
		
		GameCamera.instance.PopFov(this);
	}
	
	public override void Update()
	{
	}
	
	protected void SelectSituation(Situation st)
	{
		// Every factory instance is returned before new ones are placed, so Grab below may hand
		// back a reused object, and the created flag tells the two cases apart.
		AthleteManager.instance.Clear();
		AthleteFactory._instance.ReleaseAll();
		
		Constants consts = Constants.instance;
			
		// 2. 공 위치 (가변 위치)
		Vector3 pos = CommonAction.GetVariedPos(st._ballPos, st._ballPosVariation);
		Ball.instance.Reset( pos );
		
		GameCamera.instance.Reset();
		Constants.instance.RefreshDistanceFloor();
		
		// 방향표시기 활성화
		GameObject arrow = GameManager.instance._arrowUI;
		arrow.SetActiveRecursively(true);
		arrow.transform.position = new Vector3(pos.x, arrow.transform.position.y, pos.z);
		CommonAction.SetRotationByPos(pos, consts._goalPostPosition, arrow.transform);
		
		CommonAction.SetRotationByPos(pos, consts._goalPostPosition, GameCamera.instance.TM);
		
		InputManager.instance.ResetAimDir();
		
		// 3. 주인공 위치 (공에서 일정 거리 떨어짐)
		Athlete athlete = AthleteManager.instance.mainAthlete;
		athlete.Reset();
				
		// The main athlete stands _mainAthleteDistFromBall back from the ball along the flat
		// ball-to-goal direction turned 30 degrees about y. E.g. with the goal straight ahead on
		// +z the direction is (0.5, 0, 0.87); the athlete faces and runs along it.
		Vector3 mainPos = consts._goalPostPosition - pos;
		mainPos.y = 0;
		mainPos.Normalize();
		Quaternion rot = Quaternion.Euler(0, 30, 0);
		mainPos = rot * mainPos;
		Vector3 mainPos2 = pos - (mainPos * consts._mainAthleteDistFromBall);
		mainPos2.y = athlete.TM.position.y;
		athlete.TM.position = mainPos2;
		athlete.TM.rotation = Quaternion.FromToRotation(new Vector3(0, 0, 1), mainPos);
		athlete.vDir = mainPos;
		
		
		GameObject[] panels = GetRandomPanelPrefabArray(consts._panelPrefabs);
		int panelUseIndex = 0;
		
		// 4. 조연1... 수비수 위치
        foreach(AthleteInfo ai in st._defenders)
		{
			GameObject prefab = null;
			
			// Defender prefabs follow the goalkeeper's gender; a girl uses the woman's prefab when
			// one is set.
			if(GameManager.instance._gkGender == ShopItemData.GENDER_BOY)
			{
				prefab = ai._prefab;
			}
			else
			{
				prefab = (ai._womanPrefab != null)? ai._womanPrefab : ai._prefab;
			}
			
			// An entry with no man's prefab takes the next panel from the shuffled array, cycling
			// back after the last; e.g. with 3 panels, four such entries use panels 0, 1, 2, 0.
			if(ai._prefab == null)
			{
				if(panelUseIndex < panels.Length)
				{
					prefab = panels[panelUseIndex];
				}
				
				panelUseIndex++;
				panelUseIndex %= panels.Length;
			}
			
			if( prefab == null )
				continue;
			
			Vector3 refPos = CommonAction.GetVariedPos(ai._pos, ai._posVariation); 
			
			bool created;
			GameObject newPlayer = AthleteFactory._instance.Grab(prefab, out created);
			Transform tm = newPlayer.transform;
			tm.position = refPos;
			tm.rotation = Quaternion.identity;
			CommonAction.SetRotationByPos(refPos, pos, newPlayer.transform);
			
			Athlete at = newPlayer.GetComponent<Athlete>();
			if(at != null)
			{
				// Only a new instance gets the defender stats, applied before Reset.
				if(created)
				{
					at.statSpeed = at._defenderSpeed;
					at.statTrapping = at._defenderTrapping;
					at.RefreshMultiparts();
					GameManager.eventHandler.OnApplyStats(at);
				}
				
				at.Reset();
			}
			
			// An object may carry an Athlete, an AthletePanel or both; each one present is reset.
			AthletePanel athletePanel = newPlayer.GetComponent<AthletePanel>();
			if(athletePanel != null)
			{
				athletePanel.Reset();
			}
		}
		
		// 5. 조연2... 공격수 위치
        foreach(AthleteInfo ai in st._attackers)
		{
			// Entries with no prefab are skipped entirely, including their pass marker.
			if(ai._prefab != null)
			{
				Vector3 refPos = CommonAction.GetVariedPos(ai._pos, ai._posVariation); 
			
				bool created;
            	// The attacker's prefab follows the player's saved gender, not the goalkeeper's; with no
            	// woman's prefab set, the girl gets the man's one.
            	GameObject newPlayer = AthleteFactory._instance.Grab((((int)SaveData.GetGender()) == ShopItemData.GENDER_BOY || ai._womanPrefab == null)? ai._prefab : ai._womanPrefab, out created);
				Transform tm = newPlayer.transform;
				tm.position = refPos;
				tm.rotation = Quaternion.identity;	// 이건 에디터에서 기본회전잡아줄때 체크하지 말고 나가자.
				CommonAction.SetRotationByPos(refPos, pos, newPlayer.transform);

				// 스탯세팅
				Athlete at = (Athlete)newPlayer.GetComponent(typeof(Athlete));
				if(at != null)
				{
					// Attackers copy the main athlete's stats and then wear the player's items
					// from slots 3 to 6 for the saved gender, skipping slots that return -1; the
					// parts are refreshed before the reset.
					at.CopyStatFromMainAthlete();
					for( int j = 3; j <= 6; ++j )
					{
						int itemID = SaveData.GetWearedItemID( SaveData.GetGender(), j );
						if( itemID != -1 )
						{
							at.ReplaceMultipartsElement(itemID);
						}
					}
					at.RefreshMultiparts();
					at.Reset();
				}
				// 패스 메이커는 나중에 제거하자. 합성을 시킨 상황에서 파괴시키는 것은 에러.
			
				GameObject passMePrefab = (GameObject)ResourceManager.instance.GetResource(8);
				if(passMePrefab != null)
				{
					GameObject passMeObj = (GameObject)Object.Instantiate(passMePrefab);
					
					// The marker floats 3 units above the attacker and is turned by
					// SetRotationByPos using the ball and marker positions.
					Vector3 passMePos = refPos;
					passMePos.y += 3;
					passMeObj.transform.position = passMePos;
					_passMeObjs.Add(passMeObj);
					CommonAction.SetRotationByPos(pos, passMePos, passMeObj.transform);
				}
			}
		}
	}

	protected GameObject[] GetRandomPanelPrefabArray( GameObject[] srcArray )
	{
		// The source array is copied, so the shuffle leaves the configured panel list as it is.
		GameObject[] array = new GameObject[srcArray.Length];
		for( int i = 0; i < array.Length; ++i )
		{
			array[i] = srcArray[i];
		}
		for( int i = 0; i < array.Length; ++i )
		{
			int index = CommonAction.RandomValue(0, array.Length-1);
			int index2 = CommonAction.RandomValue(1, array.Length-1);

			GameObject temp = array[index];
			array[index] = array[index2];
			array[index2] = temp;
		}

		return array;
	}
}
