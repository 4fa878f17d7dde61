/*
 * Holds startup on an ARMUtil check. The check runs only on Android and only when an _armParams
 * entry is selected; otherwise the state goes straight to success. Update polls ARMUtil each frame
 * while waiting. On failure it shows ARMUtil's message and quits on the next touch. On success it
 * loads _loadingScene, or, when that name is empty, shows a success message and quits on touch.
 */
using UnityEngine;

public class CheckARM : MonoBehaviour
{
	public string _loadingScene;
	public GUIText _messageGUIText;
	public SpriteText _messageSpriteText;
	public ARMUtil.ARMParam[] _armParams;
	/// <summary>
	/// -1 skips the check; any other value indexes _armParams.
	/// </summary>
	public int _selectedArmIndex = -1;
	
	public enum StateEnum
	{
		NONE = 0,
		ARM_WAITING,
		ARM_FAILED,
		ARM_SUCCESS
	}
	protected StateEnum _curState = StateEnum.NONE;

	private void Start()
	{
		if(_messageGUIText != null)
		{
			_messageGUIText.text = "Check ARM...";
		}
		if(_messageSpriteText != null)
		{
			_messageSpriteText.Text = "ARM을 체크중...";
		}
		
		if(Application.platform == RuntimePlatform.Android)
		{
			if(_selectedArmIndex != -1)
			{
				ARMUtil.StartARM(_armParams[_selectedArmIndex]);
				_curState = StateEnum.ARM_WAITING;
			}
			else
			{
				_curState = StateEnum.ARM_SUCCESS;
			}
		}
		else
		{
			_curState = StateEnum.ARM_SUCCESS;
		}
	}
	
	private void CheckArm()
	{
		ARMUtil.StateEnum armState = ARMUtil.GetARMState();
		// Any state not listed leaves ARM_WAITING in place, so polling continues on the next
		// frame.
		switch(armState)
		{
		case ARMUtil.StateEnum.FAILED_WITH_TIMEOUT:
		case ARMUtil.StateEnum.FAILED_WITH_INVALID_API_KEY:
			{
				_curState = StateEnum.ARM_FAILED;
				if(_messageGUIText != null)
				{
					_messageGUIText.text = ARMUtil.GetARMResult();
				}
				if(_messageSpriteText != null)
				{
					// The sprite text gets the Korean result, while the GUIText gets the default
					// one.
					_messageSpriteText.Text = ARMUtil.GetARMResultKR();
				}
			}
			break;
		case ARMUtil.StateEnum.SUCCESS:
			{
				_curState = StateEnum.ARM_SUCCESS;
			}
			break;
		}
	}
	
	private void Update()
	{
		switch(_curState)
		{
		case StateEnum.ARM_WAITING:
			{
				CheckArm();
			}
			break;
		case StateEnum.ARM_FAILED:
			{
				if(Input.touchCount > 0)
				{
					// Only a touch that begins this frame counts, so a finger held down from
					// before does not quit.
					if(Input.touches[0].phase == TouchPhase.Began)
					{
						ARMUtil.Vibrate(100);
						ARMUtil.Finish();
						Application.Quit();
					}
				}
			}
			break;
		case StateEnum.ARM_SUCCESS:
			{
				if(0 < _loadingScene.Length)
				{
					Application.LoadLevel(_loadingScene);
				}
				else
				{
					if(_messageGUIText != null)
					{
						_messageGUIText.text = "ARM Success";
					}
					if(_messageSpriteText != null)
					{
						_messageSpriteText.Text = "ARM 성공";
					}
					if(Input.touchCount > 0)
					{
						if(Input.touches[0].phase == TouchPhase.Began)
						{
							ARMUtil.Finish();
							Application.Quit();
						}
					}
				}
			}
			break;
		}
	}
}
