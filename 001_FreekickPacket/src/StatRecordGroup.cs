/*
 * Fills the record panel each time it is enabled. It shows goal and cross successes with their
 * attempt counts and rates, the best combo, and the best scores stored under indexes 0 and 1, then
 * passes the main athlete to the GUI handler. It does nothing while no AthleteManager exists.
 */
using UnityEngine;

public class StatRecordGroup : MonoBehaviour {
	public SpriteTextHelper _goalSTH = null;
	public SpriteTextHelper _crossSTH = null;
	public SpriteTextHelper _maxComboSTH = null;
	public SpriteTextHelper _arcadeSTH = null;
	public SpriteTextHelper _timeAttackSTH = null;
	
	void OnEnable() {
		if (AthleteManager.instance == null) {
			return;
		}

		Transform panelTM = this.transform;
		
		int goal = SaveData.GetRecord_GoalCount();
		int shoot = SaveData.GetRecord_ShootCount();
		float goalPercent = 0f;
		if (shoot > 0) {
			// The rate is cut to a whole percent before it is stored as a float, so 2 goals from 3
			// shots gives 66, not 66.7. With no shots it stays 0.
			goalPercent = (int)((float)goal/(float)shoot*100f);
		}
		int cross = SaveData.GetRecord_CrossSucceeds();
		int crossShoot = SaveData.GetRecord_CrossShoots();
		float crossPercent = 0f;
		if (crossShoot > 0) {
			crossPercent = (int)((float)cross / (float)crossShoot * 100f);
		}

		_goalSTH.Refresh(new object[] { goal, shoot, goalPercent });
		_crossSTH.Refresh(new object[] { cross, crossShoot, crossPercent});
		_maxComboSTH.Refresh(new object[] { SaveData.GetRecord_Combo() });
		_arcadeSTH.Refresh(new object[] { SaveData.GetBestScore(0) });
		_timeAttackSTH.Refresh(new object[] { SaveData.GetBestScore(1) });

		Athlete athlete = AthleteManager.instance.mainAthlete;
		GUIEventHandler1.instance.UpdateOriginalProperty(athlete);
	}

	protected void SetPanelTextValue(Transform panelTM, string uiName, string txt)
	{
		// Sets a TextMesh on the named child; a missing child or component is ignored.
		Transform tm = panelTM.Find(uiName);
		if (tm != null) {
			TextMesh tguiText = tm.GetComponent(typeof(TextMesh)) as TextMesh;
			if (tguiText != null) {
				tguiText.text = txt;
			}
		}
	}
}
