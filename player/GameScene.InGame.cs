// The game scene's play side (issue 9): the field (ground, goal with its trigger, nets and posts, the
// valid area and the game bound), the ball's colliders, athlete and wall panel prefabs, situations
// and training levels, attacker shots, game mode and chance tuning, the in-game panels, the result
// panels, the kick controller, and the resources, sounds and time scale presets play reads.
// Field: the goal mouth lies on z = 0 between x -3.4 and 3.8 (the net columns Ball reads), 2.44 high;
// the kicks come from negative z.
using System;
using UnityEngine;

public static partial class GameScene
{
    /// <summary>
    /// x = 0.2 is the middle of the goal mouth: (-3.4 + 3.8) / 2. Wall aims its panels along the
    /// line to this point, and BuildField stores it as the goal post position.
    /// </summary>
    public static readonly Vector3 goalCenter = new Vector3(0.2f, 0f, 0f);
    /// <summary>
    /// Filled by BuildInGamePanels and BuildResultPanels, which also hand them to gui.
    /// </summary>
    public static UIPanel arcadePanel, timeAttackPanel, trainingPanel, trainingSelectPanel, resultPanel, trainingResultPanel;
    /// <summary>
    /// Filled by BuildAthletes; BuildSituations reads them, so it must run after.
    /// </summary>
    public static GameObject keeperPrefab, defenderPrefab, attackerPrefab, attackerWPrefab;

    // the clips the athlete states and attacker shots play
    static readonly string[] athleteClips =
    {
        "Idle", "Run", "Kick", "Show", "Fail", "Blow", "ShakeHand", "Dance01", "Dance02", "Dance03",
        "GKIdle", "GKMoveL", "GKMoveR", "Punching", "JumpPunchingL", "JumpPunchingR", "Frustrating0", "Frustrating1",
        "Shoot", "Volley", "SideVolley", "OverheadKick", "Heading", "DivingHeader",
    };

    /// <summary>
    /// Returns any active component of type T already in the scene and makes a new object only when
    /// none exists, so a builder works whether or not BuildCore already created it.
    /// </summary>
    static T One<T>(string name) where T : Component
    {
        T c = UnityEngine.Object.FindObjectOfType<T>();
        return c != null ? c : Add<T>(name);
    }

    /// <summary>
    /// The position is local to the parent. A tag, when given, must already exist in the project's
    /// tag list, or Unity throws when it is set; GoalPostCollider, GK and Panel are the tags used
    /// here.
    /// </summary>
    static BoxCollider Box(Transform parent, string name, Vector3 pos, Vector3 size, bool trigger = false, string tag = null)
    {
        BoxCollider b = Add<BoxCollider>(name, parent);
        b.transform.localPosition = pos;
        b.size = size;
        b.isTrigger = trigger;
        if (tag != null) b.gameObject.tag = tag;
        return b;
    }

    // a blank effect prefab showing a text; it removes itself after life seconds (0: stays)
    static GameObject Effect(string name, string text, float life = 0f)
    {
        // A null text adds no SpriteText, and a life of 0 adds no animator, so nothing removes
        // that prefab on a timer.
        GameObject go = Prefab(name);
        if (text != null) go.AddComponent<SpriteText>().Text = text;
        if (life > 0f) go.AddComponent<GameObjAnimator1>()._gameObjDestroyTime = life;
        return go;
    }

    static partial void BuildInGame()
    {
        // The order matters. BuildField and BuildModes use constants and the game modes from
        // BuildCore. BuildAthletes makes the prefabs BuildSituations places, and the level select
        // loops over the training levels BuildSituations sets. BuildResultPanels needs the
        // level-up prefab, and BuildPlayResources uses the GUI camera BuildField ensures.
        BuildField();
        BuildAthletes();
        BuildSituations();
        BuildModes();
        BuildInGamePanels();
        BuildResultPanels();
        BuildKickController();
        BuildPlayResources();
    }

    static void BuildField()
    {
        Transform field = Go("Field").transform;
        Transform goal = Go("Goal", field).transform;
        Ball b = ball != null ? ball : One<Ball>("Ball");
        // The ball starts 18 m in front of the goal line, on the mouth's center x and 0.2 up.
        b.transform.position = new Vector3(0.2f, 0.2f, -18f);
        // The ground box is 1 high and centered at y -0.5, so its top face is y = 0, the height
        // the goal and posts stand on.
        b._groundCollider = Box(field, "Ground", new Vector3(0f, -0.5f, -20f), new Vector3(120f, 1f, 120f));
        // The goal trigger spans x -3.3 to 3.7, y 0.05 to 2.35 and z 0.3 to 1.9: inside the posts,
        // under the crossbar and behind the line, so a ball enters it only after crossing the
        // line.
        b._goalCollider = Box(goal, "GoalIn", new Vector3(0.2f, 1.2f, 1.1f), new Vector3(7.0f, 2.3f, 1.6f), true);
        // The back net stands at z 2.2. The side nets span z 0 to 2.2 at x -3.55 and 3.95, just
        // outside the posts, and the roof sits at y 2.55, above the crossbar's underside.
        b._goalBackCollider = Box(goal, "NetBack", new Vector3(0.2f, 1.25f, 2.2f), new Vector3(7.6f, 2.5f, 0.2f));
        b._goalLeftCollider = Box(goal, "NetLeft", new Vector3(-3.55f, 1.25f, 1.1f), new Vector3(0.1f, 2.5f, 2.2f));
        b._goalRightCollider = Box(goal, "NetRight", new Vector3(3.95f, 1.25f, 1.1f), new Vector3(0.1f, 2.5f, 2.2f));
        b._goalUpperCollider = Box(goal, "NetTop", new Vector3(0.2f, 2.55f, 1.1f), new Vector3(7.6f, 0.1f, 2.2f));
        // The posts are 0.12 wide and centered 0.06 outside the mouth, so their inner faces lie at
        // x -3.4 and 3.8; 2.44 high and centered on 1.22, they run from the ground to the bar.
        Box(goal, "PostLeft", new Vector3(-3.46f, 1.22f, 0f), new Vector3(0.12f, 2.44f, 0.12f), false, "GoalPostCollider");
        Box(goal, "PostRight", new Vector3(3.86f, 1.22f, 0f), new Vector3(0.12f, 2.44f, 0.12f), false, "GoalPostCollider");
        // The bar spans y 2.44 to 2.56 and x -3.52 to 3.92, covering the tops of both posts.
        Box(goal, "Crossbar", new Vector3(0.2f, 2.5f, 0f), new Vector3(7.44f, 0.12f, 0.12f), false, "GoalPostCollider");
        b._goalPostAnim = Anim(goal.gameObject, "1", "2", "3", "4", "5", "6", "7", "8");
        // leaving the area in front of the goal is a miss; the bound behind it is a backstop
        b._validAreaCollider = Box(field, "ValidArea", new Vector3(0f, 10f, -24f), new Vector3(80f, 22f, 53f), true);
        // The bound is a 1-thick wall across z 7.5 to 8.5 behind the goal, 120 wide and reaching
        // up to y 20.
        Box(field, "GameBound", new Vector3(0f, 5f, 8f), new Vector3(120f, 30f, 1f)).gameObject.AddComponent<GameBound>();
        b._spinForceLeverageOnBounce = 1f;
        b._spinForceDampingOnBounce = 0.5f;
        b._spinForceDampingOnStay = 0.9f;
        // These two effects remove themselves after 1 second; the ball and ground power-shot
        // objects carry no timer.
        b._powerShootKickEffectPrefab = Effect("PowerShootKickEffect", null, 1f);
        b._powerShootCrashEffectPrefab = Effect("PowerShootCrashEffect", null, 1f);
        b._powerShootBallEffect = Go("PowerShootBallEffect", b.transform);
        b._powerShootGroundEffect = Go("PowerShootGroundEffect");

        constants._goalPostPosition = goalCenter;
        // Rects are (x, y, width, height) in the goal plane. The upper band covers x -3.4 to 3.8
        // and y 1.7 to 2.7, and the side bands cover x -3.4 to -2.0 and 2.4 to 3.8 at full height:
        // the strips along the bar and posts.
        constants._scoreBonusRectUpper = new Rect(-3.4f, 1.7f, 7.2f, 1f);
        constants._scoreBonusRectLeft = new Rect(-3.4f, 0f, 1.4f, 2.7f);
        constants._scoreBonusRectRight = new Rect(2.4f, 0f, 1.4f, 2.7f);
        constants._slowAreaRoot = Go("SlowArea", field);
        constants._distanceFloorRoot = Go("DistanceFloor").transform;
        constants._distanceFloorSTH = Label(constants._distanceFloorRoot, "Distance", StringTable.StringId.Ingame_Distance_Data);
        constants._distanceFloorRoot.localScale = Vector3.zero;   // shown from the first kick on (RefreshDistanceFloor)
        GameObject arrow = Go("Arrow", field);
        constants._arrowAni = Anim(arrow, "Take 001");
        gm._arrowUI = arrow;
        gm._directionGuideLineGO = Go("GuideLine", field);
        gm._guideArrowUI = Go("GuideArrow", field);
        // A GUI camera set elsewhere is kept and only repositioned; the UI roots in this builder
        // sit far below the field, at -5000, -6000 and -7000, apart from it and from each other.
        if (constants._guiCamera == null) constants._guiCamera = Go("GUICamera");
        constants._guiCamera.transform.position = new Vector3(0f, -5000f, 0f);
        GameCamera cam = One<GameCamera>("Main Camera");
        // The distances are set only while still zero, so values already on the camera are kept.
        if (cam._distFromBall == 0f) { cam._distFromBall = 5f; cam._heightFromBall = 1.8f; }
    }

    // a player: the clips it plays, the ball dummy, a body collider with the tag the ball reads and,
    // for those in costume, the bones and Multiparts the costume code builds on
    static GameObject Player(GameObject go, Athlete.Type type, string tag, bool costume)
    {
        // Player can run on a prefab AthletePrefab already built: it makes Dmy_Ball and Athlete
        // only when missing, and adds the costume parts only when there is no Multiparts yet.
        Anim(go, athleteClips);
        if (go.transform.Find("Dmy_Ball") == null) Go("Dmy_Ball", go.transform);
        Athlete a = go.GetComponent<Athlete>();
        if (a == null) a = go.AddComponent<Athlete>();
        a._type = type;
        // The body box stands 1.8 high from the feet (centered at 0.9), 0.7 wide and 0.4 deep;
        // with a null tag no body box is made, as for the kickers and attackers.
        if (tag != null) Box(go.transform, "Body", new Vector3(0f, 0.9f, 0f), new Vector3(0.7f, 1.8f, 0.4f), false, tag);
        if (costume && go.GetComponent<Multiparts>() == null)
        {
            Go("Bip01 Head", Go("Bip01 Spine", go.transform).transform);
            go.AddComponent<SkinnedMeshRenderer>();
            // Multiparts gets a new Diffuse material as its default; the Multiparts check above
            // keeps a second call from adding another.
            go.AddComponent<Multiparts>().defaultMaterial = new Material(Shader.Find("Diffuse"));
        }
        return go;
    }

    /// <summary>
    /// Every panel gets _moveDist 1 and _moveDuration 2, so only _moveType differs; its body box
    /// carries the same Panel tag as the defender's, at 0.6 by 0.3 against a player's 0.7 by 0.4.
    /// </summary>
    static GameObject WallPanel(string name, AthletePanel.MoveType move)
    {
        GameObject go = Prefab(name);
        AthletePanel p = go.AddComponent<AthletePanel>();
        p._moveType = move;
        p._moveDist = 1f;
        p._moveDuration = 2f;
        Box(go.transform, "Body", new Vector3(0f, 0.9f, 0f), new Vector3(0.6f, 1.8f, 0.3f), false, "Panel");
        return go;
    }

    static void BuildAthletes()
    {
        Player(constants._mainAthletePrefab, Athlete.Type.KICKER, null, true);
        // The women's kicker goes through the same builder and is then given _gender 1.
        Player(constants._mainWAthletePrefab, Athlete.Type.KICKER, null, true).GetComponent<Athlete>()._gender = 1;
        keeperPrefab = Player(Prefab("Keeper"), Athlete.Type.GOAL_KEEPER, "GK", false);
        defenderPrefab = Player(Prefab("Defender"), Athlete.Type.DEFENDER, "Panel", false);
        attackerPrefab = Player(Prefab("Attacker"), Athlete.Type.ATTACKER, null, true);
        attackerWPrefab = Player(Prefab("AttackerW"), Athlete.Type.ATTACKER, null, true);
        attackerWPrefab.GetComponent<Athlete>()._gender = 1;
        // Two still panels and one of MoveType SIDE.
        constants._panelPrefabs = new[] { WallPanel("WallPanel0", AthletePanel.MoveType.NONE), WallPanel("WallPanel1", AthletePanel.MoveType.NONE), WallPanel("WallPanel2", AthletePanel.MoveType.SIDE) };
        constants._mainAthleteDistFromBall = 1.5f;
        constants._kickChargeTime = 1f;
    }

    static AthleteInfo Who(GameObject prefab, float x, float z, float vx = 0f, GameObject woman = null)
    {
        // Without a woman prefab, the same prefab serves both; the athlete stands at y 0 and
        // varies only along x, by vx.
        return new AthleteInfo { _prefab = prefab, _womanPrefab = woman ?? prefab, _pos = new Vector3(x, 0f, z), _posVariation = new Vector3(vx, 0f, 0f) };
    }

    // a wall of n panels 9 m in front of the ball on its line to the goal (null prefab: a panel)
    static AthleteInfo[] Wall(Vector3 ballPos, int n, params AthleteInfo[] more)
    {
        // side is up × dir, the horizontal at right angles to the line. For b1 = (-2, -20), dir ≈
        // (0.11, -0.01, 0.99), so the middle of three panels lands near (-1.0, -11.0); Who keeps
        // only x and z.
        Vector3 dir = (goalCenter - ballPos).normalized, side = Vector3.Cross(Vector3.up, dir);
        AthleteInfo[] list = new AthleteInfo[n + more.Length];
        for (int i = 0; i < n; i++)
        {
            // Offsets are 0.65 · (i − (n − 1) / 2), centering the wall on the line: with n = 4
            // they are −0.975, −0.325, 0.325 and 0.975.
            Vector3 p = ballPos + dir * 9f + side * (0.65f * (i - (n - 1) * 0.5f));
            list[i] = Who(null, p.x, p.z);
        }
        // Extra athletes, such as the keeper, follow the panels in the array.
        Array.Copy(more, 0, list, n, more.Length);
        return list;
    }

    static Situation Sit(int min, int max, float x, float z, AthleteInfo[] defenders, params AthleteInfo[] attackers)
    {
        // The ball sits 0.2 above the ground like the initial ball, with a variation of 0.5 in x
        // and z; attackers are the params tail and stay empty unless given.
        return new Situation { _scoreMin = min, _scoreMax = max, _ballPos = new Vector3(x, 0.2f, z), _ballPosVariation = new Vector3(0.5f, 0f, 0.5f), _defenders = defenders, _attackers = attackers };
    }

    static void BuildSituations()
    {
        // The keeper stands on the goal's center x, 0.6 in front of the line.
        AthleteInfo gk = Who(keeperPrefab, 0.2f, -0.6f);
        Vector3 b1 = new Vector3(-2f, 0.2f, -20f), b3 = new Vector3(3f, 0.2f, -22f);
        // Score ranges overlap: below 300 only the plain kick fits, a score of 500 fits the second
        // and third, and 1000 or more fits the last three.
        constants._situations = new[]
        {
            Sit(0, 299, 0.2f, -18f, new AthleteInfo[0]),
            Sit(300, 999999, b1.x, b1.z, Wall(b1, 3, gk)),
            // a cross: the attacker waits on the line from the ball to the goal
            Sit(300, 999999, 6f, -20f, new[] { gk }, Who(attackerPrefab, 3.1f, -10f, 0f, attackerWPrefab)),
            Sit(1000, 999999, b3.x, b3.z, Wall(b3, 4, gk, Who(defenderPrefab, 0f, -6f, 1f))),
        };
        constants._trainingLevelInfos = new[]
        {
            new TrainingLevelInfo { _situation = new[] { Sit(0, 0, 0.2f, -16f, new AthleteInfo[0]), Sit(0, 0, -3f, -18f, new AthleteInfo[0]), Sit(0, 0, 3f, -20f, new AthleteInfo[0]) } },
            new TrainingLevelInfo { _situation = new[] { Sit(0, 0, 0.2f, -18f, new[] { gk }), Sit(0, 0, b1.x, b1.z, Wall(b1, 3)), Sit(0, 0, b1.x, b1.z, Wall(b1, 3, gk)) } },
            new TrainingLevelInfo { _situation = new[] { Sit(0, 0, 6f, -20f, new AthleteInfo[0], Who(attackerPrefab, 3.1f, -10f, 0f, attackerWPrefab)), Sit(0, 0, 6f, -20f, new[] { gk }, Who(attackerPrefab, 3.1f, -10f, 0f, attackerWPrefab)), Sit(0, 0, b3.x, b3.z, Wall(b3, 4, gk)) } },
        };

        // the attacker's shots by type (TrappingState: 0 fail/bad, 1 good, 4 wonderful, 2/3/5 incredible)
        Transform areas = Go("ShootAreas").transform;
        // The corner areas sit at x -2.6 and 3 and at y 1.9 and 0.5; being 1 wide, they stay
        // inside the mouth (-3.1 to 3.5), and every area lies at z 0.6, behind the line.
        CubeArea[] corners = { Cube(areas, "TopLeft", -2.6f, 1.9f), Cube(areas, "TopRight", 3f, 1.9f), Cube(areas, "LowLeft", -2.6f, 0.5f), Cube(areas, "LowRight", 3f, 0.5f) };
        CubeArea[] middle = { Cube(areas, "Middle", 0.2f, 1.2f) };
        string[] clips = { "Shoot", "Volley", "SideVolley", "OverheadKick", "Heading", "DivingHeader" };
        constants._attackerShoots = new AttackerShootInfo[clips.Length];
        // Only index 0, Shoot, aims at the middle area, with force 800, no gravity-free time and
        // no attached ball. The other five aim at the corners with 1200, 0.3 gravity-free and the
        // ball attached, and only index 3, OverheadKick, sets _overHead.
        for (int i = 0; i < clips.Length; i++)
            constants._attackerShoots[i] = new AttackerShootInfo
            {
                _shootAreas = i == 0 ? middle : corners, _overHead = i == 3, _animName = clips[i], _animSpeed = 0.1f,
                _kickTiming = 0.3f, _stateTime = 1.2f, _gravityFreeDuration = i == 0 ? 0f : 0.3f,
                _shootForce = i == 0 ? 800f : 1200f, _attachBall = i != 0,
            };
    }

    static CubeArea Cube(Transform parent, string name, float x, float y)
    {
        CubeArea c = Add<CubeArea>(name, parent);
        c.transform.position = new Vector3(x, y, 0.6f);
        c._size = new Vector3(1f, 0.6f, 0.2f);
        return c;
    }

    static void BuildModes()
    {
        ((ArcadeMode)gm._gameModes[0])._life = 5;
        // This cast and the two around it depend on the mode order BuildCore sets; reordering that
        // array makes them throw InvalidCastException. Arcade's _life of 5 and training's 3 match
        // the lost ball marks built for each panel.
        TimeAttackMode ta = (TimeAttackMode)gm._gameModes[1];
        ta._timeOnStart = 100f;
        ta._rewardTimeOnGoal = 5f;
        ((TrainingMode)gm._gameModes[2])._life = 3;

        // selection rates per mode: arcade, time attack, training, matchup
        constants._gameMoneyChance = constants._gameMoneyChance ?? new GameMoneyChance();
        constants._gameMoneyChance._rewardGameMoney = 50;
        // The ?? here and on the neighbouring lines keeps a chance object already in constants and
        // only sets its values.
        constants._revivalChance = constants._revivalChance ?? new RevivalChance();
        constants._revivalChance._rewardLife = 1;
        constants._revivalChance._rewardTime = 10;
        constants._extraScoreChance2 = constants._extraScoreChance2 ?? new ExtraScoreChance();
        constants._extraScoreChance2._bonusScore = 2;
        constants._extraScoreChance3 = constants._extraScoreChance3 ?? new ExtraScoreChance();
        constants._extraScoreChance3._bonusScore = 3;
        constants._nonGravityChance = constants._nonGravityChance ?? new NonGravityChance();
        constants._powerShootChance = constants._powerShootChance ?? new PowerShootChance();
        constants._killingPassChance = constants._killingPassChance ?? new KillingPassChance();
        // Each array holds four rates in mode order. Training is 0 for every chance, and revival,
        // no-gravity and killing pass are also 0 in matchup.
        constants._gameMoneyChance._selectionPercentages = new[] { 0.08f, 0.08f, 0f, 0.05f };
        constants._revivalChance._selectionPercentages = new[] { 0.3f, 0.3f, 0f, 0f };
        constants._extraScoreChance2._selectionPercentages = new[] { 0.06f, 0.06f, 0f, 0.05f };
        constants._extraScoreChance3._selectionPercentages = new[] { 0.04f, 0.04f, 0f, 0.03f };
        constants._nonGravityChance._selectionPercentages = new[] { 0.04f, 0.04f, 0f, 0f };
        constants._powerShootChance._selectionPercentages = new[] { 0.04f, 0.04f, 0f, 0.03f };
        constants._killingPassChance._selectionPercentages = new[] { 0.02f, 0.02f, 0f, 0f };

        // All three effect arrays are built from this one list, so they share its index order.
        string[] chance = { "Golden Ball Chance", "Revival Chance", "Score x2 Chance", "Score x3 Chance", "No Gravity Chance", "Power Shot Chance", "Killing Pass Chance" };
        // Spaces are dropped from prefab names: "Score x2 Chance" becomes ChanceScorex2Chance,
        // showing "Score x2 Chance!". Its won and lost effects remove themselves after 2 seconds,
        // while this one has no timer.
        constants._chanceEffectPrefabs = Array.ConvertAll(chance, c => Effect("Chance" + c.Replace(" ", ""), c + "!"));
        constants._chanceSucceedEffectPrefabs = Array.ConvertAll(chance, c => Effect("ChanceWon" + c.Replace(" ", ""), c + " won", 2f));
        constants._chanceFailEffectPrefabs = Array.ConvertAll(chance, c => Effect("ChanceLost" + c.Replace(" ", ""), c + " lost", 2f));
    }

    static SpriteTextHelper ScoreLabel(UIPanel panel, string name)
    {
        return Label(panel.transform, name, StringTable.StringId.StringData_Common);
    }

    // the lost ball marks (shown as balls are lost) and the skip button (shown after a kick)
    static UIButton[] LostBalls(UIPanel panel, int n)
    {
        // Marks are named LostBall1 to LostBalln and start at scale zero; the arcade panel gets 5
        // and the training panel 3.
        UIButton[] lost = new UIButton[n];
        for (int i = 0; i < n; i++)
        {
            lost[i] = Button(panel.transform, "LostBall" + (i + 1), null);
            lost[i].transform.localScale = Vector3.zero;
        }
        return lost;
    }

    static UIButton Skip(UIPanel panel)
    {
        UIButton skip = Button(panel.transform, "Skip", "OnResetUp");
        // Scale zero hides the skip button while leaving it active.
        skip.transform.localScale = Vector3.zero;
        return skip;
    }

    static void BuildInGamePanels()
    {
        // the groups sit on their own object, awake from the start (the code sets a time attack's gauge
        // before it brings in the panel)
        GameObject groups = Go("InGameGroups");
        // Each mode's group component goes on InGameGroups rather than on its panel, while the
        // group's labels and buttons are built under the panel.
        arcadePanel = Panel("Panel5_InGame_Arcade");
        InGameArcadeGroup ag = groups.AddComponent<InGameArcadeGroup>();
        ag._bestScoreText = ScoreLabel(arcadePanel, "BestScore");
        ag._modeScoreText = ScoreLabel(arcadePanel, "Score");
        ag._lostBallButtons = LostBalls(arcadePanel, 5);
        ag._skipButton = Skip(arcadePanel);
        timeAttackPanel = Panel("Panel5_InGame_TimeAttack");
        InGameTimeAttackGroup tg = groups.AddComponent<InGameTimeAttackGroup>();
        tg._bestScoreText = ScoreLabel(timeAttackPanel, "BestScore");
        tg._modeScoreText = ScoreLabel(timeAttackPanel, "Score");
        tg._timeGuageGUI = Bar(timeAttackPanel.transform, "Time");
        tg._skipButton = Skip(timeAttackPanel);
        trainingPanel = Panel("Panel5_InGame_Training");
        InGameTrainingGroup rg = groups.AddComponent<InGameTrainingGroup>();
        rg._bestScoreText = ScoreLabel(trainingPanel, "BestScore");
        rg._modeScoreText = ScoreLabel(trainingPanel, "Score");
        rg._lostBallButtons = LostBalls(trainingPanel, 3);
        rg._skipButton = Skip(trainingPanel);
        gui._arcadeModePanel = arcadePanel;
        gui._timeAtkModePanel = timeAttackPanel;
        gui._trainingModePanel = trainingPanel;

        // the level select: a button per level with its three stars
        trainingSelectPanel = Panel("Panel5_Training_Select");
        // One button per training level, so the count follows BuildSituations; names are one-based
        // while _levelNumber is zero-based, so TrainingLevel1 carries level 0.
        for (int i = 0; i < constants._trainingLevelInfos.Length; i++)
        {
            TrainingLevelButton lb = Button<TrainingLevelButton>(trainingSelectPanel.transform, "TrainingLevel" + (i + 1), "OnTab");
            lb._levelNumber = i;
            for (int s = 1; s <= 3; s++) Button(lb.transform, "Star" + s, null);
        }
        Button(trainingSelectPanel.transform, "Back", "OnMenuButton");

        // the mode buttons on the main play panel
        Transform play = panels.transform.Find("Panel1_Main_Play");
        if (play == null) play = Panel("Panel1_Main_Play").transform;
        Button(play, "Arcade", "OnAracdeModeUp");
        Button(play, "TimeAttack", "OnTimeAttackModeUp");
        // Training is a tab rather than a button: it is pointed at the level select panel and
        // given OnTrainingModeUp as its method.
        UIPanelTab training = Add<UIPanelTab>("Training", play);
        training.methodToInvoke = "OnTrainingModeUp";
        training.panel = trainingSelectPanel;
        Add<SpriteText>("Text", training.transform).Text = "Training";
    }

    static void BuildResultPanels()
    {
        resultPanel = Panel("Panel6_Result");
        ResultGroup r = resultPanel.gameObject.AddComponent<ResultGroup>();
        r._resultScoreText = Label(resultPanel.transform, "Score", StringTable.StringId.StringData_Common);
        r._resultGoalRateText = Label(resultPanel.transform, "GoalRate", StringTable.StringId.StringData_Rate);
        r._resultMoneyText = Label(resultPanel.transform, "Coins", StringTable.StringId.StringData_Common);
        r._resultExpText = Label(resultPanel.transform, "Exp", StringTable.StringId.StringData_Common);
        r._resultExpBar = Bar(resultPanel.transform, "ExpBar");
        r._bestScoreGO = Text(resultPanel.transform, "NewBest", "New best score!").gameObject;
        r._levelUpUnlockItemGO = Text(resultPanel.transform, "NewItems", "New items unlocked!").gameObject;
        // Retry and Menu are built under _resultButtonGroup, which the result group holds as one
        // object.
        r._resultButtonGroup = Go("Buttons", resultPanel.transform);
        Button(r._resultButtonGroup.transform, "Retry", "OnRetryButton");
        Button(r._resultButtonGroup.transform, "Menu", "OnMenuButton");
        gui._resultPanel = resultPanel;

        trainingResultPanel = Panel("Panel6_Result_Training");
        ResultTrainingGroup t = trainingResultPanel.gameObject.AddComponent<ResultTrainingGroup>();
        t._trainingResultScoreText = Label(trainingResultPanel.transform, "Score", StringTable.StringId.StringData_Common);
        t._trainingResultCoinText = Label(trainingResultPanel.transform, "Coins", StringTable.StringId.StringData_Common);
        t._trainingResultStars = new UIButton[3];
        for (int i = 0; i < 3; i++) t._trainingResultStars[i] = Button(trainingResultPanel.transform, "Star" + (i + 1), null);
        t._trainingResultButtonGroup = Go("Buttons", trainingResultPanel.transform);
        Button(t._trainingResultButtonGroup.transform, "Retry", "OnRetryButton");
        Button(t._trainingResultButtonGroup.transform, "Menu", "OnMenuButton");
        // The training result adds a NextLevel button to the same group as Retry and Menu.
        t._trainingNextLevelButton = Button(t._trainingResultButtonGroup.transform, "NextLevel", "OnTrainingNextLevelButton");
        gui._trainingResultPanel = trainingResultPanel;

        // The level-up prefab made in BuildCore gets its group here and is removed 4 seconds after
        // it appears.
        LevelupGroup lv = constants._levelupPrefab.AddComponent<LevelupGroup>();
        lv._levelSTH = Label(lv.transform, "Level", StringTable.StringId.LowStats_Text_Level);
        lv._effectSTH = Label(lv.transform, "Stats", StringTable.StringId.Common_Text);
        lv.gameObject.AddComponent<GameObjAnimator1>()._gameObjDestroyTime = 4f;
    }

    // the ball button (press, drag for the kick point, release to kick), its power gauge and kick
    // point, the drag-to-aim pad and the aim buttons; kept off the field, hidden until a kick is due
    static void BuildKickController()
    {
        KickControllerGroup k = Add<KickControllerGroup>("KickController");
        UIButton button = Button(k.transform, "BallButton", null);
        // The 100 × 100 button gets a matching box collider, 0.01 deep, as its touch area.
        button.width = button.height = 100f;
        button.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 0.01f);
        UIBallButton ballButton = button.gameObject.AddComponent<UIBallButton>();
        ballButton._kickControllerGroup = k;
        ballButton._guageUI = Bar(k.transform, "Power");
        k._shootButton = ballButton;
        k._kickPointGO = Go("KickPoint", button.transform);
        // The drag pad is 400 × 200 and sits 300 above the controller's origin, with a
        // DragCameraButtonHelper.
        UIButton pad = Button(k.transform, "DragAim", null);
        pad.width = 400f; pad.height = 200f;
        pad.transform.localPosition = new Vector3(0f, 300f, 0f);
        pad.gameObject.AddComponent<DragCameraButtonHelper>();
        // (a parent set keeps the world pose, so the roots are moved and scaled once filled)
        k.transform.position = new Vector3(0f, -6000f, 0f);
        k.transform.localScale = Vector3.zero;

        Transform aim = Go("Aim").transform;
        // The two aim buttons differ only in their rotate direction.
        Button(aim, "AimLeft", null).gameObject.AddComponent<CameraRotateButton>()._cameraRotateDir = CameraRotateButton.CameraRotateDir.Left;
        Button(aim, "AimRight", null).gameObject.AddComponent<CameraRotateButton>()._cameraRotateDir = CameraRotateButton.CameraRotateDir.Right;
        aim.position = new Vector3(0f, -7000f, 0f);
    }

    static ResourceInfo Group(params string[] files)
    {
        // Every group built here loads on first use rather than up front.
        return new ResourceInfo { _loadType = ResourceInfo.LoadType.ON_FIRST_USE, _filenames = files };
    }

    static GameObject Tutorial(string name, string text)
    {
        GameObject go = Effect(name, text);
        // The tutorial is a text effect with no life, so nothing removes it on a timer; its close
        // button is handed to TutorialGroup.
        go.AddComponent<TutorialGroup>()._closeButton = Button(go.transform, "CloseTutorial", null);
        return go;
    }

    static void BuildPlayResources()
    {
        Tutorial("Tutorial", "Press the ball, drag to pick the kick point, release to kick");
        Tutorial("SetPlayTutorial", "Pass to your team mate, then tap in time to shoot");
        Tutorial("TrappingTutorial", "Tap when the ball meets the ring");
        // The stage banner lasts 2 seconds and labels its stage with StringData_StageNum_Training.
        Label(Effect("GUI_Level", null, 2f).transform, "Stage", StringTable.StringId.StringData_StageNum_Training);
        Effect("PassMe", "Pass me!");
        Effect("TimingBase", "Timing: tap now");
        Prefab("TimingBall").AddComponent<PackedSprite>();
        Prefab("DarkOverlay");
        ResourceManager rm = One<ResourceManager>("ResourceManager");
        rm._resources = new[]
        {
            Group(""), Group(""), Group(""), Group(""),
            Group("Prefabs/Tutorial", "Prefabs/SetPlayTutorial", "Prefabs/TrappingTutorial"),
            Group("Prefabs/GUI_Level"), Group(""), Group(""), Group("Prefabs/PassMe"),
            Group("Prefabs/TimingBase"), Group("Prefabs/TimingBall"), Group("Prefabs/DarkOverlay"),
            Group("", "", "", "", "", ""),
        };

        // Index 0 holds no prefab; indices 1 to 4 are Bad, Good, Wonderful and Incredible, each
        // removed after 1 second.
        constants._passShootTimingFeedbackPrefabs = new[] { null, Effect("TimingBad", "Bad", 1f), Effect("TimingGood", "Good", 1f), Effect("TimingWonderful", "Wonderful", 1f), Effect("TimingIncredible", "Incredible", 1f) };
        constants._goalSuccessEffectPrefab = GoalSuccessEffect();
        // Missed is given the GUI camera's transform, which BuildField ensures exists, and
        // SetActiveRecursively(false) starts it and its children inactive.
        GameObject missed = Go("Missed", constants._guiCamera.transform);
        missed.AddComponent<SpriteText>().Text = "Missed";
        missed.SetActiveRecursively(false);
        constants._goalFailEffectObjs = new[] { missed };
        constants._gkBlowEffect = Effect("KeeperBlow", null, 1f);
        // The assignment sits inside the call, so the prefab is stored in constants and given its
        // idle clip in one step.
        Anim(constants._panelDestroyEffectPrefab = Effect("PanelDestroy", null, 1f), "idle");
        constants._defenderShootEffectPrefab = Effect("DefenderShoot", null, 1f);

        TimeScaleManager ts = One<TimeScaleManager>("TimeScaleManager");
        // Preset 0 rises from 0.2 to 1 over one unit of curve time; preset 1 starts at 1, dips to
        // 0.3 at 0.5 and returns to 1.
        ts._presets = new[]
        {
            new TimeScaleCurve { _curve = new AnimationCurve(new Keyframe(0f, 0.2f), new Keyframe(1f, 1f)) },
            new TimeScaleCurve { _curve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0.3f), new Keyframe(1f, 1f)) },
        };
    }

    static GameObject GoalSuccessEffect()
    {
        GameObject go = Prefab("GoalSuccess");
        // The group holds the three rating sprites and a scroll list whose rows come from the row
        // prefab built below.
        GoalSuccessEffectGroup g = go.AddComponent<GoalSuccessEffectGroup>();
        g._goodSP = Sprite(go.transform, "Good", "Good");
        g._wonderfulSP = Sprite(go.transform, "Wonderful", "Wonderful");
        g._incredibleSP = Sprite(go.transform, "Incredible", "Incredible");
        g._scoreSL = Add<UIScrollList>("ScoreList", go.transform);
        GameObject row = Prefab("GoalScoreRow");
        // Each row is a list item 40 high.
        row.AddComponent<UIListItem>().height = 40f;
        GoalSuccessEffectScoreItemHelper h = row.AddComponent<GoalSuccessEffectScoreItemHelper>();
        // The icon's frames are the names of GoalSuccessEffectScoreItemHelper.Kind, so adding a
        // Kind adds a frame.
        h._iconPS = Sprite(row.transform, "Icon", Enum.GetNames(typeof(GoalSuccessEffectScoreItemHelper.Kind)));
        h._kindSTH = Label(row.transform, "Kind", StringTable.StringId.Common_Text);
        h._scoreSTH = Label(row.transform, "Points", StringTable.StringId.StringData_Common);
        g._scoreSLItemPrefab = row;
        return go;
    }
}
