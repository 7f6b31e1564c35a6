/*
 * Drives the game the way a player would and checks the results. Text commands go through
 * Program.Execute, frames advance through EngineHost.Frame, and state is read from the singleton
 * managers, the panels and the console output captured in log. The constructor clears saved prefs
 * and starts the program, so every test begins at level 1 with nothing saved. Tests that call
 * Program.Start again keep the prefs, which is how persistence is checked. Parallel runs are
 * disabled because Console output, PlayerPrefs, culture and the singletons are shared by the whole
 * process.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Belnolio.Panels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static SkinColorSetterBehaviour;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the example as the program does, with no saved state, and plays it with its commands.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this writer only holds output produced since
    /// this test's constructor ran.
    /// </summary>
    private readonly StringWriter log = new StringWriter();

    public GameTests()
    {
        // Redirected before Program.Start so that startup messages, such as the purchase delegate
        // registration, land in log.
        Console.SetOut(log);
        // Without this, the best score, mute choice, install time and level would carry over from
        // the previous test.
        PlayerPrefs.DeleteAll();
        Program.Start();
    }

    private static StackFallManager Game => StackFallManager.Instance;
    /// <summary>
    /// Looked up on each access rather than cached, so it follows whatever Game.Ball is after a
    /// restart.
    /// </summary>
    private static SegmentBreakerBehaviour Breaker => Game.Ball.GetComponent<SegmentBreakerBehaviour>();
    private static T Panel<T>() where T : WooPanel => PanelManager.GetPanel<T>();
    private static bool IsOpen<T>() where T : WooPanel => Panel<T>().gameObject.activeSelf;
    /// <summary>
    /// Returns the texts in GetComponentsInChildren order. Several tests compare whole arrays, so
    /// adding or reordering a text under a panel changes their expectations.
    /// </summary>
    private static string[] Texts<T>() where T : WooPanel => Panel<T>().GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();

    /// <summary>
    /// Commands run strictly in order. Examples are "press", "release", "wait 0.5", "move x y",
    /// "open Name", "close Name" and "click Type.Method args".
    /// </summary>
    private static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Program.Execute(command);
    }

    /// <summary>
    /// The frame budget is seconds / Time.deltaTime. If deltaTime is 0.02, the default 5 s allows
    /// up to 250 frames. The condition is tested before each frame and once more at the end, so a
    /// condition that already holds returns true without stepping.
    /// </summary>
    private static bool Until(Func<bool> condition, float seconds = 5f)
    {
        for (int frame = 0; frame < seconds / Time.deltaTime && !condition(); frame++)
            EngineHost.Frame();
        return condition();
    }

    // Sets every piece of a remaining ring, counted from the top, to one kind.
    private static void Paint(int ring, SkinColorType type)
    {
        // Rings are indexed from the current top of Game.Segments, so index 0 is always the next
        // ring the ball meets.
        foreach (var piece in Game.Segments[ring].GetComponentsInChildren<SkinColorSetterBehaviour>())
            piece.MeshCT = type;
    }

    /// <summary>
    /// Replaces any randomly generated bad pieces, so holding can smash all the way down without
    /// dying.
    /// </summary>
    private static void AllGood()
    {
        for (int ring = 0; ring < Game.Segments.Count; ring++)
            Paint(ring, SkinColorType.Segment);
    }

    [Fact]
    public void TheFirstTouchStartsPlayFromTheStartScreen()
    {
        Assert.True(IsOpen<StartPanel>());
        Assert.True(VoodooSauce.CrossPromoShown);
        Run("wait 0.5");
        // Before the first touch, the ball rests at height 2.5 and does not fall during the wait.
        Assert.Equal(2.5f, Game.Ball.position.y);
        Run("press");
        Assert.Equal(GameState.Running, GameManager.Instance.State);
        Assert.False(IsOpen<StartPanel>());
        Assert.False(VoodooSauce.CrossPromoShown);
    }

    [Fact]
    public void HoldingSmashesTheTopRingAgainAndAgain()
    {
        AllGood();
        Run("press", "wait 1");
        // Every level-1 tower starts with 20 rings, so the shrink in Segments is the number
        // broken.
        int broken = 20 - Game.Segments.Count;
        Assert.InRange(broken, 8, 10);
        // The nth ring broken in one hold scores n. For example, three rings give 1 + 2 + 3 = 6,
        // and the third shows "+3".
        Assert.Equal(Enumerable.Range(1, broken).Sum(), ScoreManager.Instance.Score);
        Assert.InRange(LevelManager.Instance.GetCurrentProgress(), 9f, 11f);
        Assert.Contains("+3", Texts<ScorePanel>());
        var pieces = UnityEngine.Object.FindObjectsOfType<ExtraGravityBehaviour>();
        // Each broken ring leaves PiecesPerRing falling pieces. They sit on Ignore Raycast, and
        // all of them are gone 2.1 s after release.
        Assert.Equal(broken * Scene.PiecesPerRing, pieces.Length);
        Assert.All(pieces, piece => Assert.Equal(LayerMask.NameToLayer("Ignore Raycast"), piece.gameObject.layer));
        Run("release", "wait 2.1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ExtraGravityBehaviour>());
    }

    [Fact]
    public void ReleasedTheBallBouncesOnTheTopRingLeavingDecals()
    {
        // A quick press and release breaks exactly one ring. After that the ball only bounces.
        Run("press", "release", "wait 1");
        Assert.Equal(19, Game.Segments.Count);
        float low = float.MaxValue, high = float.MinValue;
        for (int frame = 0; frame < 100; frame++)
        {
            EngineHost.Frame();
            low = Math.Min(low, Game.Ball.position.y);
            high = Math.Max(high, Game.Ball.position.y);
        }
        Assert.Equal(19, Game.Segments.Count);
        // Over 100 frames the ball must stay above 0 and swing more than one unit without breaking
        // anything.
        Assert.True(low > 0f && high - low > 1f, $"bounced between {low} and {high}");
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<DecalBehaviour>());
        // Turning decals off removes the decals already placed, not only future ones.
        Run("click SegmentBreakerBehaviour.SetDecalsEnabled false", "wait 1");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<DecalBehaviour>());
    }

    [Fact]
    public void SmashingIntoABadPieceKillsAndTheNextTouchRetriesTheLevel()
    {
        Run("press", "release", "wait 1");
        // The top ring is made bad only after the first break, so the next press hits it at once.
        Paint(0, SkinColorType.Bad);
        Run("press", "wait 0.5");
        Assert.True(Game.IsDead);
        Assert.False(Game.Ball.GetComponent<MeshRenderer>().enabled);
        Assert.True(IsOpen<StartPanel>());
        // While dead, the next press retries level 1 from scratch: score 0, 20 rings and the ball
        // back at 2.5.
        Run("release", "press");
        Assert.False(Game.IsDead);
        Assert.True(Game.Ball.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(GameState.Running, GameManager.Instance.State);
        Assert.Equal((1, 0, 20, 2.5f), (LevelManager.Instance.Level, ScoreManager.Instance.Score, Game.Segments.Count, Game.Ball.position.y));
    }

    [Fact]
    public void ABadPieceKillsAtOnceBeforeAnyRingBreaksAndAfterTheGraceDelayOtherwise()
    {
        AllGood();
        // Ring 0 is broken first, so the bad ring is met after a break. That starts the grace
        // delay instead of an immediate death.
        Paint(1, SkinColorType.Bad);
        Run("press");
        Assert.True(Until(() => Breaker.HasDelayedDeath));
        Assert.False(Game.IsDead);
        // The grace delay ends in death within 0.25 s if the player keeps holding.
        Assert.True(Until(() => Game.IsDead, 0.25f));

        // These commands retry the level and break one ring with a tap, so the next press starts
        // with no ring broken in that hold.
        Run("release", "press", "release", "wait 1");
        Paint(0, SkinColorType.Bad);
        Run("press");
        // Stopping on either outcome and then requiring IsDead shows the grace path was skipped.
        Assert.True(Until(() => Game.IsDead || Breaker.HasDelayedDeath));
        Assert.True(Game.IsDead);
    }

    [Fact]
    public void LettingGoDuringTheGraceDelaySurvivesAndIsANearMissOnlyAfterFiveRings()
    {
        AllGood();
        // The bad ring is reached after four broken rings. Letting go survives, but it does not
        // count as a near miss.
        Paint(4, SkinColorType.Bad);
        Run("press");
        Assert.True(Until(() => Breaker.HasDelayedDeath));
        Run("release", "wait 1");
        Assert.False(Game.IsDead || Breaker.HasDelayedDeath);
        Assert.False(IsOpen<NearMissPanel>());

        // The restart keeps prefs, but the new tower is repainted, so only ring 5 is bad.
        Program.Start();
        AllGood();
        Paint(5, SkinColorType.Bad);
        Run("press");
        Assert.True(Until(() => Breaker.HasDelayedDeath));
        float fill = Panel<PerfectPanel>().FillImage.fillAmount;
        Run("release");
        Assert.True(IsOpen<NearMissPanel>());
        // A near miss adds about 0.15 to the perfect meter. The 0.149 margin allows for float
        // error.
        Assert.True(Panel<PerfectPanel>().FillImage.fillAmount >= fill + 0.149f);
        Assert.True(Breaker.NearMissParticles.isPlaying);
        Assert.Contains("[audio] Sound plays near_miss", log.ToString());
        Assert.Contains("[device] vibrate", log.ToString());
        Run("wait 1");
        Assert.False(Game.IsDead);
    }

    [Fact]
    public void HoldingFillsThePerfectMeterAndPerfectMakesTheNextRingsGood()
    {
        AllGood();
        var perfect = Panel<PerfectPanel>();
        var ball = Game.Ball.GetComponent<SkinColorSetterBehaviour>();
        Run("press", "wait 0.5");
        // Half a second of holding leaves the meter between 0.3 and 0.7 full.
        Assert.InRange(perfect.FillImage.fillAmount, 0.3f, 0.7f);
        Assert.Equal(perfect.HitCount.ToString(), perfect.HitCountText.text);
        Assert.True(Until(() => PerfectManager.Instance.IsPerfect));
        Assert.Equal(SkinColorType.Hole_Perfect, ball.MeshCT);
        Assert.Contains("PERFECT!", Texts<ScorePanel>());
        Paint(1, SkinColorType.Bad);
        int rings = Game.Segments.Count;
        // In perfect mode, the bad ring 1 is smashed like any other. Three rings fall within 0.5 s
        // and the ball survives.
        Assert.True(Until(() => Game.Segments.Count == rings - 3, 0.5f));
        Assert.False(Game.IsDead);
        Run("release", "wait 1");
        // Perfect mode outlasts release plus one second, then ends within six more seconds. After
        // that the ball returns to Hole_Center and the meter is emptied.
        Assert.True(PerfectManager.Instance.IsPerfect);
        Assert.True(Until(() => !PerfectManager.Instance.IsPerfect, 6f));
        Assert.Equal(SkinColorType.Hole_Center, ball.MeshCT);
        Assert.Equal(0f, perfect.FillImage.fillAmount);
    }

    [Fact]
    public void ReachingTheBottomPassesTheLevelAndItsCloseButtonBuildsTheNext()
    {
        AllGood();
        Run("press");
        Assert.True(Until(() => IsOpen<LevelPassedPanel>()));
        // Reaching the bottom opens both the passed and complete panels. The complete panel closes
        // within 0.5 s of release, while the passed panel waits for its close button.
        Assert.True(IsOpen<LevelCompletePanel>());
        Assert.Equal("LEVEL 1 COMPLETE!", Panel<LevelCompletePanel>().CompleteText.text);
        int score = ScoreManager.Instance.Score;
        // On a first run, the best score equals this score. The fourth text is expected to be
        // empty.
        Assert.Equal(new[] { "Level 1 COMPLETED", score.ToString(), "Best: " + score, "" }, Texts<LevelPassedPanel>());
        Run("release", "wait 0.5");
        Assert.False(IsOpen<LevelCompletePanel>());
        Run("click LevelPassedPanel.OnCloseClick");
        Assert.Contains("[sdk] interstitial shown", log.ToString());
        // Closing the passed panel shows an interstitial and builds level 2 with 25 rings.
        Assert.Equal((2, 25), (LevelManager.Instance.Level, Game.Segments.Count));
        Assert.True(IsOpen<StartPanel>());
        // The first completion in a run does not log the initReward2 Android call.
        Assert.DoesNotContain("initReward2", log.ToString());

        // The skip moves from level 2 to level 3. The short wait lets the new tower exist before
        // AllGood repaints it. The second completion, at level 3, logs the call.
        Run("click LevelProgressPanel.GoToNextLevel", "wait 0.02");
        AllGood();
        Run("press");
        Assert.True(Until(() => IsOpen<LevelPassedPanel>()));
        Assert.Contains("[android] com.unity3d.player.UnityPlayer.currentActivity.initReward2(EveryThreeTime)", log.ToString());
    }

    [Fact]
    public void ScoreTextsFollowAndTheBestScoreIsKeptForTheNextRun()
    {
        AllGood();
        Run("press", "wait 0.5", "release");
        int score = ScoreManager.Instance.Score;
        Assert.True(score > 0);
        // The first two texts are the live score and the best score.
        Assert.Equal(new[] { score.ToString(), "Best: " + score }, Texts<ScorePanel>().Take(2));
        Program.Start();
        // A restart resets the score to 0, but the best score is read back from prefs.
        Assert.Equal(new[] { "0", "Best: " + score }, Texts<ScorePanel>().Take(2));
    }

    [Fact]
    public void TheLevelProgressPanelFollowsProgressAndItsButtonsChangeTheLevelNotBelowOne()
    {
        var indicators = Panel<LevelProgressPanel>().GetComponentsInChildren<Image>();
        Assert.Equal(new[] { "1", "2" }, Texts<LevelProgressPanel>());
        AllGood();
        Run("press", "wait 1", "release");
        float fill = LevelManager.Instance.GetCurrentProgress() / 20f;
        // One indicator is lit per whole unit of progress. For example, progress 9.6 gives fill
        // 0.48 and (int)(20 × 0.48) = 9 lit.
        Assert.Equal((int)(20 * fill), indicators.Count(i => i.color.a > 0.7f));

        Run("click LevelProgressPanel.ResetLevel");
        Assert.Equal(0f, LevelManager.Instance.GetCurrentProgress());
        Run("click LevelProgressPanel.GoToNextLevel", "wait 0.02");
        Assert.Equal(new[] { "2", "3" }, Texts<LevelProgressPanel>());
        Assert.Equal(25, Game.Segments.Count);
        // The indicator count follows the ring count of the new level.
        Assert.Equal(25, Panel<LevelProgressPanel>().GetComponentsInChildren<Image>().Length);
        // Going back twice from level 2 stops at level 1.
        Run("click LevelProgressPanel.GoToPreviousLevel", "click LevelProgressPanel.GoToPreviousLevel");
        Assert.Equal(1, LevelManager.Instance.Level);
        Assert.Equal(20, Game.Segments.Count);
    }

    [Fact]
    public void ProgressSkipsARiseThatWouldLeaveItAtOrBelowZero()
    {
        Game.Ball.position += Vector3.up;
        Run("wait 0.02");
        // The one-unit rise is ignored rather than pushing progress below zero.
        Assert.Equal(0f, LevelManager.Instance.GetCurrentProgress());
        Game.Ball.position += Vector3.down * 2;
        Run("wait 0.02");
        // The ignored rise is not subtracted, so the two-unit fall counts fully as 2, not 1. The
        // check allows three decimals.
        Assert.Equal(2f, LevelManager.Instance.GetCurrentProgress(), 3);
    }

    [Fact]
    public void TheSoundButtonMutesMusicAndSoundsAndTheChoiceIsKept()
    {
        var clip = new AudioClip { name = "clip" };
        Run("click UIPanel.TurnOnOffMusic");
        // One button mutes both the music and the sound source.
        Assert.True(AudioManager.Instance.MusicSource.mute && AudioManager.Instance.SoundSource.mute);
        AudioManager.Instance.PlayOneShot(clip, AudioManager.AudioType.sfx_snd);
        // A muted sound source logs nothing for PlayOneShot.
        Assert.DoesNotContain("plays clip", log.ToString());

        Program.Start();
        var button = Panel<UIPanel>().AudioButton;
        // The mute choice survives a restart, and the button shows its off sprite.
        Assert.True(AudioManager.Instance.MusicMuted && AudioManager.Instance.SoundSource.mute);
        Assert.Equal((false, true), (button.SriteOn.enabled, button.SriteOff.enabled));
        Run("click UIPanel.TurnOnOffMusic");
        Assert.Equal((true, false), (button.SriteOn.enabled, button.SriteOff.enabled));

        // Toggling only Music mutes music and leaves effects audible.
        AudioManager.Instance.ToggleMute(AudioManager.AudioType.Music);
        AudioManager.Instance.PlayOneShot(clip, AudioManager.AudioType.sfx_snd);
        AudioManager.Instance.PlayOneShot(clip, AudioManager.AudioType.Music);
        Assert.Contains("[audio] Sound plays clip", log.ToString());
        Assert.DoesNotContain("Music plays clip", log.ToString());
    }

    [Fact]
    public void TheLeaderboardButtonsReachTheLeaderboard()
    {
        Run("click UIPanel.OpenGameCenter", "click StartPanel.ShowLeaderboard");
        // Splitting on the marker gives one more part than it has occurrences, so exactly two
        // leaderboard openings are required.
        Assert.Equal(2, log.ToString().Split("[social] leaderboard shown").Length - 1);
    }

    [Fact]
    public void PurchasesGoThroughGamePurchaseAndEndUnpaid()
    {
        // RegisterPurchaseDelegate logs this at startup and immediately reports initialize success
        // to the delegate.
        Assert.Contains("[sdk] purchase delegate registered", log.ToString());
        Run("click UIPanel.NoAds", "click UIPanel.RestorePurchases", "click GamePurchase.GetLocalizedProductPrice noads");
        // VoodooSauce.Purchase always fails with PaymentDeclined. The expected line, including its
        // double space, is matched exactly.
        Assert.Contains("OnPurchaseFailure: Id: noads  FailureReason: PaymentDeclined", log.ToString());
        Assert.Contains("[sdk] restore purchases", log.ToString());
        // A click on a method logs what it returned, which is how the price is checked.
        Assert.Contains("GamePurchase.GetLocalizedProductPrice returned $2.99", log.ToString());
    }

    [Fact]
    public void LocalizedTextsFallBackToEnglishWhenTheLanguageHasNoFile()
    {
        Assert.Contains("HOLD TO SMASH", Texts<StartPanel>());
        var culture = CultureInfo.CurrentUICulture;
        // CurrentUICulture is process-wide, so it is restored in finally to keep later tests in
        // English.
        CultureInfo.CurrentUICulture = new CultureInfo("fr-FR");
        try
        {
            Program.Start();
            Assert.Equal(SystemLanguage.French, Application.systemLanguage);
            // French maps to SystemLanguage.French. With no French text file, English is used.
            Assert.Contains("LEADERBOARD", Texts<StartPanel>());
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }

    [Fact]
    public void TheInstallTimeIsRecordedOnceAndReadBackLater()
    {
        int recorded = UnityEngine.Object.FindObjectOfType<InstallTimeUtility>().InstallUnixSecondsTimestamp;
        // The first start records the install time, which must be within a minute of now.
        Assert.InRange(DateTimeOffset.UtcNow.ToUnixTimeSeconds() - recorded, 0, 60);
        // The pref is set a day back, and the restart must read it rather than record again.
        PlayerPrefs.SetInt("InstallTime", recorded - 86400);
        Program.Start();
        Assert.Equal(recorded - 86400, UnityEngine.Object.FindObjectOfType<InstallTimeUtility>().InstallUnixSecondsTimestamp);
    }

    [Fact]
    public void SkinsColoursAndBadPiecesFollowTheLevelAndTheDifficultyRules()
    {
        int badPieces = 0;
        for (int level = 1; level <= 4; level++)
        {
            var skin = SkinsManager.Instance.ActiveSkin;
            // Skins cycle every three levels. At level 4, (4 − 1) % 3 = 0 picks the level-1 skin.
            Assert.Equal(SkinsManager.Instance.Skins[(level - 1) % 3], skin);
            Assert.Equal(skin.GetColor(SkinColorType.Hole_Center), Game.Ball.GetComponent<MeshRenderer>().sharedMaterial.color);
            foreach (var ring in Game.Segments)
            {
                float depth = -ring.transform.position.y;
                var pieces = ring.GetComponentsInChildren<SkinColorSetterBehaviour>();
                badPieces += pieces.Count(p => p.MeshCT == SkinColorType.Bad);
                // Every ring keeps at least one passable piece.
                Assert.Contains(pieces, p => p.MeshCT != SkinColorType.Bad);
                // Rings less than two units deep never contain bad pieces.
                Assert.True(depth >= 2 || pieces.All(p => p.MeshCT != SkinColorType.Bad));
                var expected = skin.GetGradient(SkinColorType.Segments_Random_Color).Evaluate(depth / LevelManager.Instance.CurrentLevelProgressRequirement.RequiredProgress);
                // The gradient is sampled at depth over the level's required progress. Only the
                // green channel is compared, to three decimals.
                Assert.Equal(expected.g, pieces.First(p => p.MeshCT != SkinColorType.Bad).GetComponent<MeshRenderer>().sharedMaterial.color.g, 3);
                // Scale uses depth modulo 150. For example, depth 75 samples the curve at 0.5, and
                // the curve value is then halved and added to 1.
                Assert.Equal(1f + SegmentsManager.Instance.ScaleCurve.Evaluate(depth % 150f / 150f) * 0.5f, ring.transform.localScale.x, 3);
            }
            Run("click LevelProgressPanel.GoToNextLevel", "wait 0.02");
        }
        Assert.True(badPieces > 0);

        Run("press", "release", "wait 0.5");
        float top = Game.Segments[0].transform.eulerAngles.y, next = Game.Segments[1].transform.eulerAngles.y;
        // Adding 360 before the modulo keeps the angle gap positive across the 0/360 wrap.
        // Adjacent rings are expected to differ by 4 degrees.
        Assert.Equal(4f, (top - next + 360f) % 360f, 2);
        Run("wait 0.5");
        // The rings turn over time.
        Assert.NotEqual(top, Game.Segments[0].transform.eulerAngles.y);
    }

    [Fact]
    public void PanelsOpenAndCloseAndTheInputPanelTellsTapsFromSwipes()
    {
        Run("press", "release", "open MenuPanel");
        // Opening the menu ends the current game.
        Assert.Equal(GameState.Ended, GameManager.Instance.State);
        Run("click MenuPanel.OnStartGameClick");
        Assert.True(IsOpen<GamePanel>());
        foreach (var name in new[] { "SettingsPanel", "NoAdsPanel", "TestButtonsPanel", "NearMissPanel" })
        {
            Run("open " + name);
            Assert.Contains("] " + name + " opens", log.ToString());
            Run("close " + name);
            Assert.Contains("] " + name + " closes", log.ToString());
        }

        var settings = UnityEngine.Object.FindObjectOfType<ButtonSettingAnimationBehaviour>();
        Run("click ButtonSettingAnimationBehaviour.PlayAnimation", "wait 1.1");
        // Each sub-button spreads 130 units further out than the previous one. A second click
        // folds all of them back to 0.
        Assert.Equal(new[] { 130f, 260f, 390f, 520f }, settings.SubButtoms.Select(b => (float)Math.Round(b.localPosition.x)));
        Run("click ButtonSettingAnimationBehaviour.PlayAnimation", "wait 1.1");
        Assert.All(settings.SubButtoms, b => Assert.Equal(0f, b.localPosition.x, 3));

        // Moving from the press point to 740 960 counts as a swipe right.
        Run("press", "move 740 960", "wait 0.1", "release");
        Assert.Contains("[input] swipe right", log.ToString());
        // Exactly one log line may be a bare tap, coming from the first press and release. The
        // swipe must not add another.
        Assert.Single(log.ToString().Split('\n'), line => line == "[input] tap");
    }
}
