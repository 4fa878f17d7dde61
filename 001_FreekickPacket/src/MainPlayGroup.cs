/*
 * On Start, shows the bundle version from Setting with a "v" in front, and shows the daily event
 * button only when the event service setting is true.
 */
using UnityEngine;

public class MainPlayGroup : MonoBehaviour
{
    public SpriteTextHelper _versionSTH = null;
	public UIButton _dailyEventButton = null;
	
	void    Start()
    {
        string o_bundle_str = string.Format("v{0}", Setting.instance.GetStringValue("/setting/build/version/bundle"));
        _versionSTH.Refresh(o_bundle_str);
		
		_dailyEventButton.transform.localScale = 
			Setting.instance.GetBoolValue("/setting/event_service/enabled")?
				Vector3.one:
				Vector3.zero;
    }
}
