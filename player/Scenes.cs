// The scenes Unity would load, built in code: the splash (CI), the game scene and the T-Store
// licence check scene (CheckARM). Art is left out; missing art is a blank placeholder.
using UnityEngine;

public static partial class Scenes
{
    public const string Splash = "CI";
    public const string Game = "Game";
    public const string LicenceCheck = "CheckARM";

    public static void Register()
    {
        Application.RegisterScene(Splash, BuildSplash);
        Application.RegisterScene(Game, GameScene.Build);
        Application.RegisterScene(LicenceCheck, BuildLicenceCheck);
    }

    // the logo fades in, its animation plays, then the game scene loads
    static void BuildSplash()
    {
        CI ci = GameScene.Add<CI>("CI");
        ci.fadeInCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        ci.SceneNameToLoad = Game;
        GameObject logo = GameScene.Go("Logo", ci.transform);
        Animation anim = logo.AddComponent<Animation>();
        anim.clip = new AnimationClip("Logo", 1f);
        anim.clips = new[] { anim.clip };
        anim.playAutomatically = false;
        logo.AddComponent<AudioSource>().clip = AudioClip.Create("Logo", 44100, 1, 44100, false, false);
    }

    // CheckARM with an ARM parameter selected: the licence service decides
    static void BuildLicenceCheck()
    {
        CheckARM check = GameScene.Add<CheckARM>("CheckARM");
        check._loadingScene = Splash;
        check._messageGUIText = GameScene.Add<GUIText>("Message", check.transform);
        check._armParams = new[] { new ARMUtil.ARMParam { appId = "freekick" } };
        check._selectedArmIndex = 0;
    }
}
