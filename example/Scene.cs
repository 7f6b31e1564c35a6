// Builds in code what the game's scene and prefabs would hold, as a scene load does: every object
// exists before the first Awake.
using System.Linq;
using System.Reflection;
using Belnolio.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static SkinColorSetterBehaviour;

public static class Scene
{
    /// <summary>
    /// Used for the pieces' distance from the axis, the ball's start, the trigger and finish sizes,
    /// and the segment's cylinder radius.
    /// </summary>
    public const float RingRadius = 1.5f;
    /// <summary>
    /// Eight pieces put the pieces 45 degrees apart.
    /// </summary>
    public const int PiecesPerRing = 8;

    public static void Build()
    {
        EngineHost.LoadScene(Create);
    }

    private static void Create()
    {
        // The price looked up under "noads".
        VoodooSauce.Prices["noads"] = "$2.99";

        var camera = Make("Main Camera", null, new Vector3(0, 3, -12));
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        // Prefabs: a ring of pieces, the holder with its segment, the finish, a decal.
        var ring = EngineHost.Prefab(Make("Ring"));
        for (int i = 0; i < PiecesPerRing; i++)
        {
            // Piece i is turned 45·i degrees about y and its offset (0, 0, -1.5) is turned with
            // it. For i = 2 that is 90 degrees, giving (-1.5, 0, 0).
            var rotation = Quaternion.Euler(0, 360f / PiecesPerRing * i, 0);
            var piece = Make("Piece " + i, ring.transform, rotation * new Vector3(0, 0, -RingRadius));
            // The piece gets the same turn as its offset, so its 1.2-long box runs along the ring
            // rather than across it.
            piece.transform.localRotation = rotation;
            piece.tag = "Jump Platform";
            // A solid 1.2 × 0.4 × 1 box.
            Box(piece, new Vector3(1.2f, 0.4f, 1f), false);
            piece.AddComponent<MeshRenderer>();
            piece.AddComponent<SkinColorSetterBehaviour>();
            piece.AddComponent<PercussionBehaviour>();
        }

        var holder = EngineHost.Prefab(Make("Holder"));
        // The holder spins at speed 30; its child Segment carries the trigger, the cylinder and
        // the SegmentBehaviour.
        holder.AddComponent<RotateBySpeedBehaviour>().Speed = 30f;
        var segment = Make("Segment", holder.transform);
        var trigger = Make("Jump Trigger", segment.transform);
        trigger.tag = "Jump Trigger";
        // The trigger is on the Ignore Raycast layer. Its box is 2 × 1.5 + 1.2 = 4.2 wide,
        // spanning the whole ring including the pieces' outer edges.
        trigger.layer = LayerMask.NameToLayer("Ignore Raycast");
        Box(trigger, new Vector3(2 * RingRadius + 1.2f, 0.4f, 2 * RingRadius + 1.2f), true);
        var cylinder = Make("Cylinder", segment.transform);
        // The centre cylinder is tagged DontClear.
        cylinder.tag = "DontClear";
        cylinder.AddComponent<MeshRenderer>();
        cylinder.AddComponent<CentreCylinderBehaviour>();
        // The SegmentBehaviour gets its cylinder through a field.
        segment.AddComponent<SegmentBehaviour>().Cylinder = cylinder.transform;

        var finish = EngineHost.Prefab(Make("Finish"));
        finish.tag = "finish";
        // A solid box 2 × 1.5 + 2 = 5 wide and deep, tagged "finish", wider than a ring.
        Box(finish, new Vector3(2 * RingRadius + 2, 0.4f, 2 * RingRadius + 2), false);
        finish.AddComponent<MeshRenderer>();
        Make("Confetti", finish.transform).AddComponent<ParticleSystem>();

        var decal = EngineHost.Prefab(Make("Decal"));
        // The decal is turned 90 degrees about x and shrunk to half size.
        decal.transform.localRotation = Quaternion.Euler(90, 0, 0);
        decal.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        decal.AddComponent<MeshRenderer>();
        decal.AddComponent<DecalBehaviour>();

        // The ball, standing over the first piece of the top ring.
        var ball = Make("Ball", null, new Vector3(0, 2.5f, -RingRadius));
        ball.tag = "Player";
        ball.transform.localScale = Vector3.one * 0.6f;
        ball.AddComponent<MeshRenderer>();
        ball.AddComponent<TrailRenderer>();
        // The ball takes the Hole_Center colour of the active skin.
        ball.AddComponent<SkinColorSetterBehaviour>().MeshCT = SkinColorType.Hole_Center;
        ball.AddComponent<SphereBehaviour>().TrailParticleSystems = new[] { Make("Trail Particles", ball.transform).AddComponent<ParticleSystem>() };
        var breaker = ball.AddComponent<SegmentBreakerBehaviour>();
        breaker.Cutter = Make("Cutter", ball.transform).AddComponent<ExampleUseof_MeshCut>();
        breaker.NearMissParticles = Make("Near Miss Particles", ball.transform).AddComponent<ParticleSystem>();
        breaker.NearMissSound = new AudioClip { name = "near_miss" };
        breaker.ShouldLeaveDecalsAndSplashes = true;
        // The splash is a top-level object, not a child of the ball, so it does not move with it.
        var splash = Make("Little Splash");
        splash.AddComponent<MeshRenderer>();
        breaker.LittleSplash = splash.AddComponent<ParticleSystem>();
        breaker.Decal = decal;
        ball.AddComponent<UpdateProgressBehaviour>();
        ball.AddComponent<UpdatePerfectBehaviour>();

        var tower = Make("Tower");
        tower.AddComponent<MainRotationBehaviour>();

        // A block floating behind the tower, coloured and placed at random, swinging.
        var block = Make("Floating Block", null, new Vector3(0, 4, 4));
        block.AddComponent<MeshRenderer>();
        block.AddComponent<SkinColorSetterBehaviour>();
        block.AddComponent<RandomizeSkinColorBehaviour>();
        var randomPosition = block.AddComponent<RandomizePositionBehaviour>();
        // Its x is randomised between -1 and 1.
        randomPosition.MinRandomPositionX = -1f;
        randomPosition.MaxRandomPositionX = 1f;
        var swing = block.AddComponent<RotateAnimationBehaviour>();
        swing.Amplitude = 40f;
        swing.Speed = 1f;

        Make("LocalizationManager").AddComponent<LocalizationManager>();
        BuildCanvas(ball.transform);

        Make("GameManager").AddComponent<GameManager>();
        var levels = Make("LevelManager").AddComponent<LevelManager>();
        // Levels 1, 2 and 3 need 20, 25 and 30. Because LevelManager repeats the last entry, level
        // 5 takes index min(5, 3) - 1 = 2, which is 30.
        foreach (float required in new[] { 20f, 25f, 30f })
            levels.ProgressRequirements.Add(new LevelProgressRequirement { RequiredProgress = required });
        Make("ScoreManager").AddComponent<ScoreManager>();
        Make("PerfectManager").AddComponent<PerfectManager>();
        var skins = Make("SkinsManager").AddComponent<SkinsManager>().Skins;
        skins.Add(Skin("Sunset", 0xFF9933, 0x1A1A1A, 0xFFE61A, 0xE63366, 0xFFB21A, 0xCC1A4D));
        skins.Add(Skin("Ocean", 0x3399FF, 0x0D0D26, 0x99FFFF, 0x1AE699, 0x4DCCFF, 0x1A33B2));
        skins.Add(Skin("Forest", 0x4DCC4D, 0x261A0D, 0xFFFF80, 0xE6801A, 0x99E64D, 0x1A6633));
        var segments = Make("SegmentsManager").AddComponent<SegmentsManager>();
        // Every point of the tower uses this one ring; the cylinder radius is 1.5 - 0.5 = 1.
        segments.Segments.Add(new SegmentsSettings { Segment = ring, CylinderRadius = RingRadius - 0.5f });
        // The scale curve rises from 0 at the top to 0.4 halfway down and back to 0 at the bottom.
        segments.ScaleCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 0.4f), new Keyframe(1, 0));
        var difficulty = Make("DifficultyManager").AddComponent<DifficultyManager>();
        // Tunnels grow from 1 to 4 and stop increasing at level 50.
        difficulty.StartNumberOfTunnels = 1;
        difficulty.EndNumberOfNumberOfTunnels = 4;
        difficulty.LevelWhenDifficultyStopsIncreasing = 50;
        // Two curves: a straight rise from 0.3 to 1, and one from 0.5 up to 1 at the middle then
        // down to 0.6.
        difficulty.Curves = new[] { AnimationCurve.Linear(0, 0.3f, 1, 1), new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(0.5f, 1), new Keyframe(1, 0.6f)) };
        var audio = Make("AudioManager").AddComponent<AudioManager>();
        audio.MusicSource = Make("Music", audio.transform).AddComponent<AudioSource>();
        audio.SoundSource = Make("Sound", audio.transform).AddComponent<AudioSource>();
        Make("HapticManager").AddComponent<HapticManager>();
        Make("AdsManager").AddComponent<AdsManager>();
        Make("LeaderboardManager").AddComponent<LeaderboardManager>();
        Make("GamePurchase").AddComponent<GamePurchase>();
        Make("InstallTimeUtility").AddComponent<InstallTimeUtility>();
        // StackFallManager is wired to the tower root, the holder and finish prefabs and the ball.
        var game = Make("StackFallManager").AddComponent<StackFallManager>();
        game.TowerRoot = tower.transform;
        game.HolderPrefab = holder;
        game.FinishPrefab = finish;
        game.Ball = ball.transform;
    }

    private static void BuildCanvas(Transform ball)
    {
        var canvas = Ui("Canvas", null).transform;
        // The bool decides whether the panel starts active (open) or inactive (closed).
        Panel<InputPanel>(canvas, true);

        var score = Panel<ScorePanel>(canvas, true);
        score.ScoreText = Text("Score", score.transform, "0");
        score.BestScoreText = Text("Best Score", score.transform);
        score.Content = (RectTransform)Ui("Content", score.transform).transform;
        // The popups are prefab objects with no parent in the canvas.
        score.ScorePopupTextPrefab = Popup("Score Popup");
        score.PerfectPopupTextPrefab = Popup("Perfect Popup");

        var perfect = Panel<PerfectPanel>(canvas, true);
        perfect.BackgroundImage = Image("Background", perfect.transform);
        perfect.FillImage = Image("Fill", perfect.transform);
        perfect.PerfectText = Text("Perfect", perfect.transform, "PERFECT");
        perfect.HitCountText = Text("Hit Count", perfect.transform);
        perfect.ball = ball;

        var progress = Panel<LevelProgressPanel>(canvas, true);
        var stage = Ui("Stage Slider", progress.transform).AddComponent<StageProgressSlider>();
        // These fields are private, so Set writes them by reflection the way serialized inspector
        // values would be.
        Set(stage, "indicatorsContainer", Ui("Indicators", stage.transform).transform);
        // The indicator has no parent and becomes a prefab.
        Set(stage, "indicatorPrefab", EngineHost.Prefab(Ui("Indicator", null).AddComponent<Image>()));
        LevelTexts(stage);
        var fill = Ui("Fill Slider", progress.transform).AddComponent<FillProgressSlider>();
        Set(fill, "slider", Ui("Slider", fill.transform).AddComponent<Slider>());
        LevelTexts(fill);
        Set(progress, "stageProgressSlider", stage);
        Set(progress, "fillProgressSlider", fill);

        var ui = Panel<UIPanel>(canvas, true);
        var settings = Ui("Settings Button", ui.transform).AddComponent<ButtonSettingAnimationBehaviour>();
        settings.SettingIcon = Image("Settings Icon", settings.transform).transform;
        var sound = Ui("Sound Button", settings.transform);
        ui.AudioButton = sound.AddComponent<ToggleButtonBehaviour>();
        ui.AudioButton.SriteOn = Image("Sound On", sound.transform);
        ui.AudioButton.SriteOff = Image("Sound Off", sound.transform);
        // The sound button is a child of the settings button and also its first sub-button; the
        // other three sub-buttons are plain images.
        settings.SubButtoms.Add(sound.transform);
        foreach (var button in new[] { "Game Center Button", "No Ads Button", "Restore Button" })
            settings.SubButtoms.Add(Image(button, settings.transform).transform);

        var start = Panel<StartPanel>(canvas, true);
        start.LevelCompleteText = Text("Level Complete", start.transform, "LEVEL COMPLETE!");
        // The text exists but is hidden until enabled, and Program.Show lists only enabled texts.
        start.LevelCompleteText.enabled = false;
        start.CrossPromoGameObject = Ui("Cross Promo", start.transform);
        // These texts get their strings through the localization keys "hold_to_smash" and
        // "leaderboard".
        Text("Hold To Smash", start.transform).gameObject.AddComponent<LocalizationTextSetterBehaviour>().TextField = "hold_to_smash";
        Text("Leaderboard", start.transform).gameObject.AddComponent<LocalizationTextSetterBehaviour>().TextField = "leaderboard";

        // The panels from here on start closed.
        var complete = Panel<LevelCompletePanel>(canvas, false);
        complete.CompleteText = Text("Complete", complete.transform);
        var passed = Panel<LevelPassedPanel>(canvas, false);
        passed.LevelText = Text("Level", passed.transform);
        passed.ScoreText = Text("Score", passed.transform);
        passed.BestScoreText = Text("Best Score", passed.transform);
        passed.CompleteAmountText = Text("Complete Amount", passed.transform);

        Text("Title", Panel<NearMissPanel>(canvas, false).transform, "NEAR MISS!");
        Text("Title", Panel<SettingsPanel>(canvas, false).transform, "SETTINGS");
        Text("Title", Panel<NoAdsPanel>(canvas, false).transform, "NO ADS");
        Text("Title", Panel<MenuPanel>(canvas, false).transform, "MENU");
        Panel<GamePanel>(canvas, false);
        Panel<TestButtonsPanel>(canvas, false);
    }

    private static GameObject Make(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        // With worldPositionStays false and a null parent, the position set next is a world
        // position.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = position;
        return go;
    }

    private static GameObject Ui(string name, Transform parent)
    {
        // The RectTransform is added at creation, so UI objects never have a plain Transform.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return go;
    }

    private static T Panel<T>(Transform canvas, bool open) where T : WooPanel
    {
        var panel = Ui(typeof(T).Name, canvas).AddComponent<T>();
        // An inactive panel is skipped by FindObjectsOfType without includeInactive, but
        // PanelManager.GetPanel still finds it.
        panel.gameObject.SetActive(open);
        return panel;
    }

    private static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var field = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        field.text = text;
        return field;
    }

    private static Image Image(string name, Transform parent)
    {
        return Ui(name, parent).AddComponent<Image>();
    }

    private static TextPopUp Popup(string name)
    {
        var popup = EngineHost.Prefab(Ui(name, null));
        popup.AddComponent<TextMeshProUGUI>();
        var textPopUp = popup.AddComponent<TextPopUp>();
        // Each popup gets its own new Settings object in its private "settings" field.
        Set(textPopUp, "settings", new TextPopUp.Settings());
        return textPopUp;
    }

    private static void LevelTexts(ProgressSlider slider)
    {
        Set(slider, "currentLevelIndicator", Text("Current Level", slider.transform));
        Set(slider, "nextLevelIndicator", Text("Next Level", slider.transform));
    }

    private static void Box(GameObject go, Vector3 size, bool isTrigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
    }

    // Colours by SkinColorType (Segment, Bad, Hole_Perfect, Hole_Center), then the pieces' gradient from top to bottom.
    private static Skin Skin(string name, params int[] rgb)
    {
        // Each int is read as 0xRRGGBB: 0x336699 gives red 0x33/255 = 0.2, green 0x66/255 = 0.4
        // and blue 0x99/255 = 0.6.
        var colors = rgb.Select(c => new Color((c >> 16) / 255f, (c >> 8 & 255) / 255f, (c & 255) / 255f)).ToArray();
        // The gradient runs from the fifth colour at 0 to the sixth at 1.
        var gradient = new Gradient { colorKeys = new[] { new GradientColorKey(colors[4], 0), new GradientColorKey(colors[5], 1) } };
        // Only the first five colours are kept as colours; a gradient is set only at index 4, and
        // the other slots are null.
        return new Skin { Name = name, Colors = colors.Take(5).ToArray(), Gradients = new[] { null, null, null, null, gradient } };
    }

    // What the inspector sets: serialized private fields, declared here or in a base class.
    private static void Set(object target, string fieldName, object value)
    {
        var type = target.GetType();
        // Base types are searched until one declares the field. The name must exist somewhere in
        // the chain, or type becomes null and the next GetField call throws.
        while (type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
            type = type.BaseType;
        type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }
}
