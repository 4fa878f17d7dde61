/*
 * Shows the panel for buying a level: the current level, experience, progress bar and the coco
 * price of the next level. At the top level the price and the OK button are hidden. BeginEffect
 * hides both buttons and animates the experience text and bar over one second on the Scheduler.
 * After a short pause it calls Refresh to redraw from saved data and ShowLevelupMessage to open a
 * result popup. _instance is set in Awake and cleared in OnDestroy.
 */
using UnityEngine;

public class CashToLevelGroup : MonoBehaviour
{
    public static CashToLevelGroup _instance;
    public SpriteTextHelper _cocoSTH;
    public SpriteTextHelper _levelSTH;
    public SpriteTextHelper _expSTH;
	public UIProgressBar	_expPB;
	public UIButton			_okButton;
	public UIButton			_cancelButton;

	public void BeginEffect()
	{
		Scheduler scheduler = Scheduler.instance;
		
		// The animation starts at 0.1 s and lasts 1 s, so Refresh and the popup both fire at 0.1 +
		// 1 + 0.1 = 1.2 s.
		int startCurValue = 0;
		int endCurValue = 8;
		float startFillRate = 0;
		int startExp = Constants.instance.CalcLevelExp();
		int endExp = Constants.instance.CalcLevelUpNeedExp();

		float waitTime = 0 + 0.1f;
		float duringTime = 1f;
		float waitTime2 = waitTime + duringTime;
		float waitTime3 = 0.1f;
		float waitTime4 = waitTime2 + waitTime3;

		scheduler.AddPeriodOperation(new SetSpriteTextHelperValue(_expSTH, startExp, endExp, startCurValue, endCurValue), waitTime, duringTime);
		// The bar starts at startExp/(startExp+endExp) and fills to 1; for example, values of 30
		// and 70 start it at 0.3.
		scheduler.AddPeriodOperation(new SetProgressBarValue(_expPB, startFillRate + ( startExp/(float)(startExp + endExp) ), 1.0f), waitTime, duringTime);

		_okButton.transform.localScale = Vector3.zero;
		_cancelButton.transform.localScale = Vector3.zero;
		
		Invoke("Refresh", waitTime4);
		Invoke("ShowLevelupMessage", waitTime4);
	}

    public void Refresh()
    {
        int level = SaveData.GetLevel();
        float levelUpRate = Constants.instance.CalcLevelUpRate();
        int exp = Constants.instance.CalcLevelExp();

		// The last entry of _levelupInfos is the top level; only below it is there a next entry
		// whose price can be shown.
		if( level != Constants.instance._levelupInfoRoot._levelupInfos.Length - 1 )
		{
			int trainingPriceCoco = Constants.instance._levelupInfoRoot._levelupInfos[level + 1]._trainingPriceCoco;
			_cocoSTH.Refresh( trainingPriceCoco );
			_cocoSTH.transform.localScale = Vector3.one;
		}
		else
		{
			_cocoSTH.transform.localScale = Vector3.zero;
		}

        _levelSTH.Refresh( level );
        _expSTH.Refresh( exp );
        _expPB.Value = levelUpRate;

		_okButton.transform.localScale = ( level == Constants.instance._levelupInfoRoot._levelupInfos.Length - 1 ) ? Vector3.zero : Vector3.one;

		_cancelButton.transform.localScale = Vector3.one;
	}


	private void ShowLevelupMessage()
	{
		int level = SaveData.GetLevel();

		// Also reads the entry for the previous level, so this expects the level to be at least 1.
		LevelupInfo curLevelupInfo =	Constants.instance._levelupInfoRoot._levelupInfos[level];
		LevelupInfo prevLevelupInfo =	Constants.instance._levelupInfoRoot._levelupInfos[level-1];

		StringTable.StringId statusElementStrId = StringTable.StringId.Null;
		// The checks run in order and each match overwrites the last, so if several stats changed,
		// the message names the last changed one in the order power, speed, trapping, curve.
		if( curLevelupInfo._power != prevLevelupInfo._power )
		{
			statusElementStrId = StringTable.StringId.Menu_GUIText_Power;
		}
		if( curLevelupInfo._speed != prevLevelupInfo._speed )
		{
			statusElementStrId = StringTable.StringId.Menu_GUIText_Speed;
		}
		if( curLevelupInfo._trapping != prevLevelupInfo._trapping )
		{
			statusElementStrId = StringTable.StringId.Menu_GUIText_Trapping;
		}
		if( curLevelupInfo._curve != prevLevelupInfo._curve )
		{
			statusElementStrId = StringTable.StringId.Menu_GUIText_Curve;
		}

		string message = string.Format(
						StringTable._instance.GetItem( StringTable.StringId.POP_BuyLevel_Result_Des ),
						level,
						StringTable._instance.GetItem(statusElementStrId)
						);

		// The callback is empty, so the popup only informs the player.
		NetEventHandler.instance.BeginPopup( ()=>{}, null, StringTable._instance.GetItem(StringTable.StringId.POP_BuyLevel_Result_Title), message );
	}

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    // Use this for initialization
	void Start()
    {
        Refresh();
	}

}
