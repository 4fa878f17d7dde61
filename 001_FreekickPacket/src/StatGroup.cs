/*
 * Fills the player stat panel each time it is enabled. It refreshes the main athlete's stats and
 * shows the level, the experience within that level and the progress bar toward the next. It then
 * shows the ranking ID in upper case, sets the country flag, and passes the athlete to the GUI
 * handler. The protected helpers find a child by name and either schedule a progress bar from 0 or
 * set a text.
 */
using UnityEngine;

public class StatGroup : MonoBehaviour {

	public SpriteTextHelper _levelSTH = null;
	public SpriteTextHelper _expSTH = null;
	public UIProgressBar _expPB = null;

	public SpriteTextHelper _nameSTH = null;
	
	public PackedSprite _flagPS = null;
	
	//------------------------------------------------------------
	void OnEnable() {
		if (AthleteManager.instance == null) {
			return;
		}

		Transform panelTM = this.transform;

		// 먼저 로컬 스탯을 갱신시킨다.
		Athlete athlete = AthleteManager.instance.mainAthlete;
		athlete.RefreshStatAsMainAthlete();

		// 레벨은 실시간으로 갱신되어야 하는 값이니 따로 듣는다.
		int level = SaveData.GetLevel();
		int exp = SaveData.GetExp();
		// The level-up table is indexed by level, and its _exp is taken off the total. A total of
		// 350 with an entry of 300 shows 50.
		LevelupInfo info = Constants.instance._levelupInfoRoot._levelupInfos[level];
		exp -= info._exp;
		float expProgress = 0f;
		// Progress is the share of the gap to the next entry, so 50 within a 300 to 500 gap gives
		// 0.25. At the last table entry there is no next entry and the bar stays at 0.
		if (level + 1 < Constants.instance._levelupInfoRoot._levelupInfos.Length) {
			LevelupInfo nextInfo = Constants.instance._levelupInfoRoot._levelupInfos[level + 1];
			expProgress = (float)exp / (float)(nextInfo._exp - info._exp);
		}

		string rankingID = SaveData.GetRankingID();
		Debug.Log("StatPanel, ID: " + rankingID);

		_levelSTH.Refresh(new object[] { level });
		_expSTH.Refresh(new object[] { exp });
		_expPB.Value = expProgress;
		// An empty ranking ID shows UNKNOWN.
		_nameSTH.Refresh(new object[] { rankingID == string.Empty ? "UNKNOWN" : rankingID.ToUpper() });

		Debug.Log(SaveData.GetCountry());
		SetPanelChangeTextureAnimation(SaveData.GetCountry());
		
		GUIEventHandler1.instance.UpdateOriginalProperty(athlete);
	}
	
	protected void SetPanelProgressValue(Transform panelTM, string uiName, float value)
	{
		Transform tm = panelTM.Find(uiName);
		if (tm != null) {
			// A missing child or component is skipped. Otherwise the bar is scheduled from 0 to
			// the value with a 0.5 s period.
			UIProgressBar pb = tm.GetComponent(typeof(UIProgressBar)) as UIProgressBar;
			if (pb != null)
				Scheduler.instance.AddPeriodOperation(new SetProgressBarValue(pb, 0f, value, 0, -1), 0f, 0.5f);
		}
	}

	protected void SetPanelTextValue(Transform panelTM, string uiName, string txt) {
		Transform tm = panelTM.Find(uiName);
		if (tm != null) {
			SpriteTextHelper sth = tm.GetComponent(typeof(SpriteTextHelper)) as SpriteTextHelper;
			if (sth != null) {
				sth.Refresh( new object[] { txt } );
			}
		}
	}
	
	protected void SetPanelChangeTextureAnimation( string animationName ) {
		// An empty country hides the flag by zero scale. Any other string is used as the flag
		// animation name.
		if (animationName.Length > 0) {
			_flagPS.transform.localScale = Vector3.one;
			_flagPS.DoAnim(animationName);
		} else {
			_flagPS.transform.localScale = Vector3.zero;
		}
	}
}
