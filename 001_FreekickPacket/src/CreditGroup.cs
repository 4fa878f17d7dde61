/*
 * Fills the credits screen in Start with the bundle version prefixed by "v", the build number, and
 * a device identifier text that is shown only when the show_cs_code setting is true.
 */
using UnityEngine;

public class CreditGroup : MonoBehaviour
{
    public SpriteTextHelper _versionSTH;
    public SpriteTextHelper _csSTH;
    public SpriteTextHelper _buildSTH;

	void Start () {
		string versionStr = string.Format("v{0}", Setting.instance.GetStringValue("/setting/build/version/bundle"));
        _versionSTH.Refresh( versionStr );

        // The identifier text is filled even when hidden; Android uses the Android ID and every
        // other platform uses the UUID.
        _csSTH.transform.localScale = Setting.instance.GetBoolValue("/setting/game/show_cs_code") ? Vector3.one : Vector3.zero;
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                _csSTH.Refresh(RalratiaBindingHelper.GetAndroidID());
                break;
            default:
                _csSTH.Refresh(RalratiaBindingHelper.GetUUID());
                break;
        }
        
        string buildStr = string.Format("Build {0}", Setting.instance.GetStringValue("/setting/build/version/build"));
        _buildSTH.Refresh( buildStr );
	}
}
