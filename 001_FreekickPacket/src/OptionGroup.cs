/*
 * Sets the option toggles from Option.instance on Start, where toggle state 0 means on and 1 means
 * off, and registers itself as _instance.
 */
using UnityEngine;

public class OptionGroup : MonoBehaviour 
{
	public static OptionGroup _instance = null;

    public UIStateToggleBtn _optionBGMButton = null;
    public UIStateToggleBtn _optionSoundButton = null;
    public UIStateToggleBtn _optionVibrationButton = null;
	
	public UIStateToggleBtn _optionNotificationButton = null;
	
	void	Awake()
	{
		_instance = this;
	}
	
	void	Start()
	{
		// IsSuppotedVibrate returns true, so the vibration toggle is shown.
		_optionVibrationButton.transform.localScale = IsSuppotedVibrate() ? Vector3.one:Vector3.zero;
		
	    _optionSoundButton.SetToggleState(Option.instance.soundON ? 0 : 1);
	    _optionVibrationButton.SetToggleState(Option.instance.vibrationON ? 0 : 1);
		
		_optionNotificationButton.SetToggleState(Option.instance.notificationON ? 0 : 1);
	}
	
	void	OnDestroy()
	{
		_instance = null;
	}
	
	private bool	IsSuppotedVibrate()
	{
		return true;
	}
}
