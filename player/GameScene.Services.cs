// The services around the game (issue 12): the daily event panel (its button on the main panel is the core's),
// and the sequences (cut-scenes) the code begins, with the helpers other parts may use to build
// theirs: a Sequence prefab holds bundles (SeqBundleEx children, each acting on one target), a
// bundle a chain of units (SeqUnit components run one after another for their durations).
using UnityEngine;

public static partial class GameScene
{
    static partial void BuildServices()
    {
        BuildDailyEvent();
        BuildSequences();
        BuildSounds();
    }

    //--- sounds: BGM tracks and the effect and voice clips the code plays by index (silent here) ---

    static void BuildSounds()
    {
        SoundManager sm = Object.FindObjectOfType(typeof(SoundManager)) as SoundManager;
        sm._bgmAudioObj = sm.gameObject.AddComponent<AudioSource>();
        sm._bgmArray = new[] { Clip("BGM_Main1", 60f), Clip("BGM_Main2", 60f) };
        sm._specialBGMArray = new[] { Clip("BGM_Special", 30f) };
        sm._audioObjs = new AudioSource[(int)SoundManager.SET1.AUDIO_COLLIDE_OBJECT + 1];
        for (int i = 0; i < sm._audioObjs.Length; i++) sm._audioObjs[i] = Add<AudioSource>("Channel" + i, sm.transform);
        sm._soundArray = new AudioClip[(int)SoundManager.SET4.VOICE_BUY_TICKET_FAIL + 1];
        for (int i = 0; i < sm._soundArray.Length; i++) sm._soundArray[i] = Clip("Sound" + i, 1f);
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 22050), 1, 22050, false, false);
    }

    //--- daily event (EventService): the button on the main panel, the event panel ---

    static void BuildDailyEvent()
    {
        UIPanel p = Panel("Panel_DailyEvent");
        gui._eventServicePanel = p;
        EventServiceHistoryGroup g = Add<EventServiceHistoryGroup>("EventHistory", p.transform);
        g._titleSTH = Label(g.transform, "EventTitle", StringTable.StringId.Common_Text);
        g._termSTH = Label(g.transform, "EventTerm", StringTable.StringId.Common_Text);
        g._nextTimeSTH = Label(g.transform, "NextAttendTime", StringTable.StringId.Menu_TXT_NextEventTime);
        g._attendButton = Button(g.transform, "AttendButton", "OnEventAttendButton");
        Button(p.transform, "EventCloseButton", "OnEventCloseButton");
    }

    //--- sequences ---

    // a sequence prefab lasting duration real seconds (loop: it starts again at the end)
    public static Sequence SequencePrefab(string name, float duration, bool loop = false)
    {
        Sequence s = Prefab(name).AddComponent<Sequence>();
        s._duration = duration;
        s._loop = loop;
        return s;
    }

    // a bundle of the sequence acting on target (hidden: on an inactive GameObject)
    public static SeqBundleEx Bundle(Sequence seq, string name, SeqBundleEx.TargetType target, bool hidden = false)
    {
        SeqBundleEx b = Add<SeqBundleEx>(name, seq.transform);
        b._targetType = target;
        if (hidden) b.gameObject.SetActive(false);
        return b;
    }

    // a unit added at the end of the bundle's chain, lasting duration real seconds
    public static T Unit<T>(SeqBundle b, float duration) where T : SeqUnit
    {
        T u = b.gameObject.AddComponent<T>();
        u._duration = duration;
        if (b._startSeqUnit == null) b._startSeqUnit = u;
        else
        {
            SeqUnit last = b._startSeqUnit;
            while (last._nextSeqUnit != null) last = last._nextSeqUnit;
            last._nextSeqUnit = u;
        }
        return u;
    }

    // a tween of the bundle target's local transform (animType POSITION, ROTATION or SCALE)
    public static SeqUnitMotionTween Tween(SeqBundle b, float duration, AnimParam.AnimType type, Vector3 delta, bool fromDelta = false)
    {
        SeqUnitMotionTween u = Unit<SeqUnitMotionTween>(b, duration);
        u._animParam = new AnimParam { _animType = type, _duration = duration, _deltaValue1 = delta, _tweenType = 0,
            _animType1 = fromDelta ? AnimParam.AnimType1.ANIM_FROM_DELTAVALUE1 : AnimParam.AnimType1.ANIM_TO_DELTAVALUE1 };
        return u;
    }

    public static SeqUnitAnim AnimUnit(SeqBundle b, float duration, string clip, bool loop)
    {
        SeqUnitAnim u = Unit<SeqUnitAnim>(b, duration);
        u._animName = clip;
        u._animLoop = loop;
        return u;
    }

    // an effect prefab: scales up, then shrinks away and is destroyed after life seconds
    public static GameObject EffectPrefab(string name, float life)
    {
        GameObjAnimator a = Prefab(name).AddComponent<GameObjAnimator>();
        a._startAnim = new AnimParam { _animType = AnimParam.AnimType.SCALE, _duration = life / 3f, _deltaValue1 = -Vector3.one * 0.9f, _animType1 = AnimParam.AnimType1.ANIM_FROM_DELTAVALUE1 };
        a._endAnim = new AnimParam { _animType = AnimParam.AnimType.SCALE, _duration = life / 3f, _deltaValue1 = -Vector3.one * 0.9f };
        a._endAnimStartTime = life * 2f / 3f;
        a._gameObjDestroyTime = life;
        return a.gameObject;
    }

    // a unit that makes an object from prefab on the bundle's target, gone at the unit's end
    public static SeqUnitCreateGameObject CreateUnit(SeqBundle b, float duration, GameObject prefab)
    {
        SeqUnitCreateGameObject u = Unit<SeqUnitCreateGameObject>(b, duration);
        u._prefab = prefab;
        u._attachToBundleTarget = true;
        u._destroyOnUnitEnd = true;
        return u;
    }

    // a slow motion: the time scale drops at once and comes back to 1 over half the seconds of game
    // time (TimeScaleManager preset 0), the camera following the ball and zooming in
    public static Sequence SlowMotionSequence(string name, float seconds, bool followBall)
    {
        Sequence s = SequencePrefab(name, seconds);
        SeqUnitTimeScale1 slow = Unit<SeqUnitTimeScale1>(Bundle(s, "TimeScale", SeqBundleEx.TargetType.NONE), seconds);
        slow._timeScalePresetIndex = 0;
        slow._timeScaleDuration = seconds / 2f;
        SeqBundleEx cam = Bundle(s, "Camera", SeqBundleEx.TargetType.MAIN_CAMERA);
        Unit<SeqUnitCameraFollowBall>(cam, seconds)._follow = followBall;
        Unit<SeqUnitFOV>(Bundle(s, "Zoom", SeqBundleEx.TargetType.MAIN_CAMERA), seconds)._destFOV = 40f;
        return s;
    }

    static GameObject[] Sequences(int count, System.Func<int, Sequence> make)
    {
        GameObject[] list = new GameObject[count];
        for (int i = 0; i < count; i++) list[i] = make(i).gameObject;
        return list;
    }

    // the sequences the code begins
    static void BuildSequences()
    {
        Constants c = constants;
        GameObject flash = EffectPrefab("Effect_Flash", 0.9f);

        // title: the camera sweeps round the field with the logo on it, over and over
        Sequence logo = SequencePrefab("Seq_Logo", 4f, true);
        CreateUnit(Bundle(logo, "Camera", SeqBundleEx.TargetType.MAIN_CAMERA), 3.9f, Prefab("TitleLogo"));
        Tween(Bundle(logo, "CameraSweep", SeqBundleEx.TargetType.MAIN_CAMERA), 3.5f, AnimParam.AnimType.ROTATION, new Vector3(0f, 40f, 0f), true);
        c._logoSequencePrefab = logo.gameObject;
        // menus: the camera comes to the athlete, who stands idle; a flash on the way
        c._startSequencePrefab = MenuSequence("Seq_Start", flash, 1.5f).gameObject;
        c._profileSequencePrefab = MenuSequence("Seq_Profile", flash, 2f).gameObject;
        c._optionSequencePrefab = MenuSequence("Seq_Option", flash, 2f).gameObject;

        // shop: one per item type (ShopItemInfo.ItemType), for each gender; the camera zooms in
        int types = (int)ShopItemInfo.ItemType.GACHAPON + 1;
        c._shopSeqPrefabs = Sequences(types, i => ShopSequence("Seq_Shop_" + (ShopItemInfo.ItemType)i, flash));
        c._womanShopSeqPrefabs = Sequences(types, i => ShopSequence("Seq_ShopWoman_" + (ShopItemInfo.ItemType)i, flash));

        // play side (slots of the in-game part): slow motions after a goal, a miss, a power shot
        c._goalSucceedSequences = Sequences(1, i => SlowMotionSequence("Seq_GoalSucceed", 2f, true));
        c._goalWonderfulSequences = Sequences(1, i => SlowMotionSequence("Seq_GoalWonderful", 2f, true));
        c._goalIncredibleSequences = Sequences(1, i => SlowMotionSequence("Seq_GoalIncredible", 2.5f, true));
        c._goalFailSequences = Sequences(1, i => SlowMotionSequence("Seq_GoalFail", 1.5f, false));
        c._powerShootSequences = Sequences(1, i => SlowMotionSequence("Seq_PowerShoot", 1f, false));
        c._slowAreaSequence = SlowMotionSequence("Seq_SlowArea", 1f, true).gameObject;
        c._matchMainSequence = MenuSequence("Seq_MatchMain", flash, 1.5f).gameObject;
        c._matchReadySequence = MenuSequence("Seq_MatchReady", flash, 1.5f).gameObject;
    }

    static Sequence MenuSequence(string name, GameObject flash, float seconds)
    {
        Sequence s = SequencePrefab(name, seconds);
        SeqBundleEx athlete = Bundle(s, "Athlete", SeqBundleEx.TargetType.MAIN_ATHLETE);
        AnimUnit(athlete, seconds, "Idle", true);
        SeqBundleEx cam = Bundle(s, "Camera", SeqBundleEx.TargetType.MAIN_CAMERA);
        SeqUnitMoveFollowTarget follow = Unit<SeqUnitMoveFollowTarget>(cam, seconds);
        follow._target = athlete;
        follow._distanceFromTarget = 6f;
        follow._targetOffsetPos = new Vector3(0f, 1.5f, 0f);
        follow._keepFollow = false;
        // a hidden bundle: its first unit runs when the sequence begins
        CreateUnit(Bundle(s, "Flash", SeqBundleEx.TargetType.MAIN_CAMERA, true), seconds, flash)._destroyOnUnitEnd = false;
        return s;
    }

    static Sequence ShopSequence(string name, GameObject flash)
    {
        Sequence s = MenuSequence(name, flash, 2f);
        SeqUnitFOV zoom = Unit<SeqUnitFOV>(Bundle(s, "Zoom", SeqBundleEx.TargetType.MAIN_CAMERA), 2f);
        zoom._destFOV = 30f;
        zoom._interpolationTime = 1f;
        return s;
    }
}
