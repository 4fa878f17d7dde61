/*
 * Shows the end-of-game result screen from static fields that other code sets before enabling it.
 * OnEnable either animates the values in through timed Scheduler operations or, when played is
 * already true, writes the final values at once. The Scheduler times are chained: each count
 * starts half a second after the previous one ends, and the button group is scheduled last.
 */
using UnityEngine;

public class ResultGroup : MonoBehaviour 
{
	public static ResultGroup _instance = null;
	
	/// <summary>
	/// Statics are filled in before the result screen shows and are read in OnEnable, each time it shows.
	/// </summary>
	public static int		score	= 0;		
	public static int		goalSucceed		= 0;
	public static int		shotCount		= 0;
	public static int		money	= 0;
	public static int		exp		= 0;
	
	public static float		expPercent1	= 0.0f;
	public static float		expPercent2	= 0.0f;
	
	public static bool		bLevelUp		= false;
	public static bool		best			= false;
	
	/// <summary>
	/// When false, OnEnable plays the animation and then sets it to true, so returning from a submenu
	/// only shows final values.
	/// </summary>
	public static bool		played	= true;		// 게임에서 플레이 했는지, 2depth 메뉴 이동에서 돌아온 건지 체크
	
	
	public	SpriteTextHelper	_resultScoreText		= null;		
	public	SpriteTextHelper	_resultGoalRateText		= null;		
	public	SpriteTextHelper	_resultMoneyText		= null;		
	public	SpriteTextHelper	_resultExpText			= null;		
	
	public	UIProgressBar		_resultExpBar			= null;		
	
	public	GameObject			_resultButtonGroup		= null;

	public	GameObject			_bestScoreGO			= null;		
	public	GameObject			_levelUpUnlockItemGO	= null;		
	
	void	Awake()
	{
		_instance = this;
	}
	
	void	OnDestroy()
	{
		_instance = null;
	}
	
	void	OnEnable()
	{
		// Because played starts true, enabling the screen before any game has set it to false
		// shows the stored values without animation.
		if(true == played)
		{
			SetData();
		}
		else
		{
			Play();
			
			played = true;
		}
	}
	
	private void	Play()
	{
		_bestScoreGO.transform.localScale = Vector3.zero;
		_levelUpUnlockItemGO.transform.localScale = Vector3.zero;
		
		
		Scheduler	scheduler = Scheduler.instance;
		
		_resultScoreText.Refresh(0);
		
		// Zero shots give a rate of 0 instead of dividing by zero; the rate is truncated, e.g. 2
		// goals from 3 shots give 66.
		int	goalSucceedRate	= shotCount > 0 ? (int)(goalSucceed * 100.0f / shotCount) : 0;
		_resultGoalRateText.Refresh(new object[]{goalSucceed,	shotCount,	goalSucceedRate});
		
		_resultMoneyText.Refresh(0);
		
		_resultExpText.Refresh(0);
		
		_resultExpBar.Value = 0.0f;
		
		
		// 스코어
		int	minValue	= 0; 
		int	maxValue	= 8; 
		float	time		= 0.5f;
		float	startTime	= 0.1f;
		// Count-up lengths scale with the value: a score of 3000 takes 1.5 s, and money or exp of
		// 400 takes 2 s.
		float	duration	= score / 2000.0f;
		scheduler.AddPeriodOperation(new SetSpriteTextHelperValue(_resultScoreText, 0, score, minValue, maxValue), startTime, duration);
		
		// 베스트
		if(true == best)
		{
			// With a score of 3000 and best set, best appears at 0.1 + 1.5 + 0.5 = 2.1 s and money
			// starts at 2.1 + 0.25 + 0.5 = 2.85 s.
			startTime += (duration + time);	duration = 0.25f;
			scheduler.AddPeriodOperation(new SetLocalScaleValue(_bestScoreGO.transform, Vector3.zero, Vector3.one, Vector3.one), startTime, duration);
		}
		
		// 획득금액
		startTime += (duration + time);	duration = money / 200.0f;
		scheduler.AddPeriodOperation(new SetSpriteTextHelperValue(_resultMoneyText, 0, money, minValue, maxValue), startTime, duration);
		
		// 획득 경험치
		startTime += (duration + time);	duration = exp / 200.0f;
		scheduler.AddPeriodOperation(new SetSpriteTextHelperValue(_resultExpText, 0, exp, minValue, maxValue), startTime, duration);
		
		// 경험치바
		scheduler.AddPeriodOperation(new SetProgressBarValue(_resultExpBar, expPercent1, 0.0f, 0, -1), 0.1f, 0.1f);
		if(true == bLevelUp)
		{
			// The bar's time is split by distance travelled: expPercent1 0.8 and expPercent2 0.3
			// give totalRate 0.5, so 40% of the time fills the bar to full and 60% refills it from
			// 0 to 0.3.
			float	totalRate = (1.0f - expPercent1) + expPercent2;
			float	duration1 = duration * ((1.0f - expPercent1) / totalRate);
			float	duration2 = duration - duration1;
			
			scheduler.AddPeriodOperation(new SetProgressBarValue(_resultExpBar, expPercent1, 1.0f - expPercent1, minValue, maxValue), startTime, duration1);
			scheduler.AddPeriodOperation(new SetProgressBarValue(_resultExpBar, 0.0f, expPercent2, minValue, maxValue), startTime + duration1, duration2);
			
			// The level-up event and the unlock notice fire at the moment the bar reaches full.
			scheduler.AddOperation(new LevelUpEvent(), startTime + duration1);
			
			scheduler.AddPeriodOperation(new SetLocalScaleValue(_resultButtonGroup.transform, Vector3.zero, Vector3.zero, Vector3.one), 0, startTime + duration1 + duration2 + 0.5f);
			
			if(0 < Constants.instance.GetUnlockItemCount())
			{
				scheduler.AddPeriodOperation(new SetLocalScaleValue(_levelUpUnlockItemGO.transform, Vector3.zero, Vector3.zero, Vector3.one), startTime + duration1, 0.5f);
			}
		}
		else
		{
			scheduler.AddPeriodOperation(new SetProgressBarValue(_resultExpBar, expPercent1, expPercent2 - expPercent1, minValue, maxValue), startTime, duration);
			
			scheduler.AddPeriodOperation(new SetLocalScaleValue(_resultButtonGroup.transform, Vector3.zero, Vector3.zero, Vector3.one), 0, startTime + duration + 0.5f);
		}
	}
	
	private void	SetData()
	{
		int	goalSucceedRate = shotCount > 0 ? (int)(goalSucceed * 100.0f / shotCount) : 0;
		
		_resultScoreText.Refresh(score);
		_resultGoalRateText.Refresh(new object[]{goalSucceed,	shotCount,	goalSucceedRate});
		_resultMoneyText.Refresh(money);
		_resultExpText.Refresh(exp);

		_resultExpBar.Value = expPercent2;
		
		_resultButtonGroup.transform.localScale = Vector3.one;
		
		
		_bestScoreGO.transform.localScale = (true == best) ? Vector3.one : (Vector3.zero);
		
		// The unlock notice needs both a level-up and at least one unlock item, matching Play.
		_levelUpUnlockItemGO.transform.localScale = (true == bLevelUp && 0 < Constants.instance.GetUnlockItemCount()) ? Vector3.one : (Vector3.zero);
	}
}
