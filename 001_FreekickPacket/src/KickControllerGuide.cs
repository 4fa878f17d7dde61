/*
 * Inspector references for the kick guide: min and max markers for kick point and power, the guide
 * objects and a view button.
 */
using UnityEngine;
using System;

[Serializable]
public class KickControllerGuide
{
	public Transform	_guideKickPointMin;
	public Transform	_guideKickPointMax;
	public Transform	_guideKickPowerMin;
	public Transform	_guideKickPowerMax;
	
	public GameObject	_guideKickPoint;
	public GameObject	_guideKickPower;

	public UIButton		_viewGuideButton;
}
