// The game from the start, through the host's scene as a player would drive it.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test boots the whole game through the Play base and drives it as a player would, with taps,
/// jumps and waits for whole frames. It then checks scenes, saves, sounds and the map.
/// </summary>
public class GameTests : Play
{
    /// <summary>
    /// Map and Player are read again on every use, so they follow the objects that a retry or a new
    /// stage builds.
    /// </summary>
    static MapManager Map { get { return Game.MM; } }
    static tk2dCC Player { get { return Game.PM; } }
    /// <summary>
    /// The map scrolls to the left, so MapX falls as the run goes on, for example below −740 near
    /// the pit.
    /// </summary>
    static float MapX { get { return Map.transform.localPosition.x; } }
    /// <summary>
    /// This is null when sound is off, because then the System object has no AudioSource.
    /// </summary>
    static AudioSource Bgm { get { return System.GetComponent<AudioSource>(); } }
    /// <summary>
    /// Counts live sound-effect objects by the "(Clone)" name that Unity's Instantiate gives copies
    /// of a prefab.
    /// </summary>
    static int Sounds(string se) { return Object.FindObjectsOfType(typeof(EffectSound)).Count(e => ((EffectSound)e).name == se + "(Clone)"); }
    /// <summary>
    /// Reads a private instance field by reflection. If the name does not match, GetField returns
    /// null and the call throws.
    /// </summary>
    static T Field<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o); }

    // Stage 1 as the README's example plays it: over the pit, then over the wall.
    static void ClearStage1()
    {
        // The jump comes past −740, which puts it over the pit. The stop with scrollLock marks the
        // wall, and the second jump clears it.
        StartStage(0);
        Until(() => MapX < -740f);
        Player.OnJump();
        Until(() => Map.MoveSpeedX == 0f && Map.f_scrollLock);
        Player.OnJump();
        Until(() => Shown("GameClearWindow"));
    }

    [Fact]
    public void BootShowsTheTitleWithBgmAndTheSaveFlags()
    {
        Boot();
        // After boot, the title and the select filter are shown, and no other scene is.
        Assert.True(Shown("TitleScene") && Shown("SelectFillter") && !Shown("AboutScene") && !Shown("SelectScene") && !Shown("GameRoot"));
        Assert.True(Bgm.isPlaying);
        Assert.Equal("BGM_Main", Bgm.clip.name);
        Assert.Equal(4, Game.InfoList.Count);
        Assert.Equal(new[] { false, false, false, false }, Game.StageClearFlagList.ToArray());
        // Boot is expected to have written every STAGE_n key, with stage 1 not cleared.
        Assert.True(PlayerPrefs.HasKey("STAGE_4") && PlayerPrefs.GetInt("STAGE_1") == 0);
    }

    [Fact]
    public void InitStageDataReadsTheFlagsAndTheDebugSwitches()
    {
        Boot();
        PlayerPrefs.SetInt("STAGE_2", 1);
        Game.InitStageData();
        Assert.Equal(new[] { false, true, false, false }, Game.StageClearFlagList.ToArray());
        // With one cleared stage read from PlayerPrefs, the select filter flag is off.
        Assert.False(Game.f_StageSelectFillter);

        Game.DebugSaveDelete = true;
        Game.InitStageData();
        // DebugSaveDelete works once. It clears itself, wipes the stage saves and turns the filter
        // on again.
        Assert.False(Game.DebugSaveDelete);
        Assert.True(Game.f_StageSelectFillter);
        Assert.Equal(0, PlayerPrefs.GetInt("STAGE_2"));

        PlayerPrefs.DeleteAll();
        Game.DebugCompOpen = true;
        // DebugCompOpen saves stages as cleared, here checked on STAGE_3, and turns the filter
        // off.
        Game.InitStageData();
        Assert.False(Game.f_StageSelectFillter);
        Assert.Equal(1, PlayerPrefs.GetInt("STAGE_3"));
    }

    [Fact]
    public void TitleMenuButtons()
    {
        Boot();
        Tap("About");
        Assert.True(Shown("AboutScene") && !Shown("TitleScene"));
        // Each button tap plays one SE_Button.
        Assert.Equal(1, Sounds("SE_Button"));
        Tap("BackTitle");
        Assert.True(Shown("TitleScene") && !Shown("AboutScene"));
        Tap("Select");
        Assert.True(Shown("SelectScene") && !Shown("Stage1") && !Shown("TitleScene"));
        Tap("BackTitle");
        Assert.Equal("OpenURL " + PlatformSetUp.GetOBVOVIK_URL() + "\n", Printed(() => Tap("Infomation")));
        Assert.StartsWith("OpenURL https://twitter.com/intent/tweet?&text=Run+from+the+kaiju", Printed(() => Tap("TWITTER")));
        Assert.StartsWith("OpenURL http://line.naver.jp/R/msg/text/?Run+from+the+kaiju", Printed(() => Tap("LINE")));
        Application.internetReachability = NetworkReachability.NotReachable;
        // With no network, the share button prints nothing.
        Assert.Equal("", Printed(() => Tap("TWITTER")));
    }

    [Fact]
    public void ButtonsAreIgnoredWhileASceneChangeRunsOrTheSystemStops()
    {
        Boot();
        System.isStop = true;
        // While isStop is set, taps are ignored.
        Tap("About");
        Assert.False(Shown("AboutScene"));
        System.isStop = false;
        Tap("START");
        Assert.NotEqual(-1, System.ProgressStateNumber);
        // With the START change running, an About event is dropped.
        TitleManager.Instance.OnEvent((int)TitleManager.EVENT_TAG.About);
        Assert.False(Shown("AboutScene"));
        Game.OnBackTilte();
        // Going back to the title mid-change leaves the target scene at 1, the one START set.
        Assert.Equal(1, System.NextGameSceneNum);
    }

    [Fact]
    public void SceneChangeCoversSwitchesOnceAndUncovers()
    {
        Boot();
        Tap("START");
        Assert.Equal(0, System.ProgressStateNumber);
        // START runs through the transition effect, whose private f_Start is set.
        Assert.True(Field<bool>(System.TransitionEffect, "f_Start"));
        // global:: is needed because System here is the base's game system and hides the
        // namespace.
        var seen = new global::System.Collections.Generic.List<int>();
        // A state is recorded only when it differs from the last one, so seen lists each step
        // once. −1 ends the change.
        Until(() => { if (seen.Count == 0 || seen[^1] != System.ProgressStateNumber) seen.Add(System.ProgressStateNumber); return System.ProgressStateNumber == -1; });
        Assert.Equal(new[] { 0, 1, 2, -1 }, seen);
        Assert.Equal(1, System.GameSceneNum);
        Assert.True(Shown("GameRoot") && !Shown("TitleRoot"));

        System.NextGameSceneNum = StageMenuScene.MENU;
        // SceneChange(true) is expected to cover the change with the fade rather than the
        // transition.
        System.SceneChange(true);
        Engine.Frame();
        Assert.True(System.FadeEffect.GetFadeOutFlag() && Shown("Fade"));
        Until(() => System.ProgressStateNumber == -1);
        Assert.True(Shown("TitleScene") && !Shown("GameRoot"));
    }

    [Fact]
    public void StartBuildsTheStage()
    {
        Boot();
        Tap("START");
        Until(() => System.ProgressStateNumber == 2);
        // The build runs while the change is at state 2. The wait lets the game-over window close
        // before the checks.
        Until(() => !Shown("GameOverWindow"));
        Assert.Equal("Player", Player.name);
        Assert.Equal("PlayerLayer", Player.transform.parent.name);
        Assert.Equal(8, Game.LayerNumSet.Stage);
        Assert.Equal(10, Game.LayerNumSet.Enemy);
        Assert.Equal(15, Map.MapData.Row);
        Assert.Equal(82, Map.MapData.Column);
        // The timers start at "040" counting down and "000" counting up.
        Assert.Equal("040", Game.CountDownText.CommittedText);
        Assert.Equal("000", Game.CountUpText.CommittedText);
        Assert.Equal(0f, Game.trsMeterGauge.localScale.x);
        Assert.True(Shown("Goal_Bus") && Shown("House") && Shown("MailBox_Point") && Shown("BusStop") == false);
        Assert.True(!Shown("GameClearWindow") && Shown("BG1") && !Shown("BG2") && Shown("Cloud1") && !Shown("Cloud2"));
    }

    [Fact]
    public void RunScrollsSpeedsUpStopsAtTheWallAndGoesOn()
    {
        StartStage(0);
        // Stage 1 puts the player at x −80.
        Assert.Equal(-80f, Player.transform.localPosition.x, 0);
        float cloud = GameObject.Find("Cloud1").transform.position.x;
        Until(() => Map.MoveSpeedX == 4f);
        Assert.True(MapX < -400f);
        Assert.True(GameObject.Find("Cloud1").transform.position.x != cloud);
        Assert.True(Game.trsMeterGauge.localScale.x > 0.1f);
        Assert.True(int.Parse(Game.CountUpText.CommittedText) >= 5 && int.Parse(Game.CountDownText.CommittedText) <= 35);
        // While the map runs, no tip is left with its world x below −384 − 32 = −416.
        Assert.False(Object.FindObjectsOfType(typeof(MapTipManager)).Any(m => ((MapTipManager)m).ThisTrs != null && ((MapTipManager)m).ThisTrs.position.x < -384f - 32f));
        Until(() => MapX < -740f);
        Player.OnJump();
        Until(() => Map.MoveSpeedX == 0f && Map.f_scrollLock);
        Engine.Frames(50);
        float stopped = MapX;
        // While the player is held at the wall, the countdown text is red.
        Assert.Equal(Color.red, Game.CountDownText.color);
        Player.OnJump();
        // The second jump frees the map, which has to scroll on by more than 100.
        Until(() => MapX < stopped - 100f);
    }

    [Fact]
    public void JumpCountsSoundsFallsAndLands()
    {
        StartStage(0);
        float ground = Player.transform.localPosition.y;
        Player.OnJump();
        Player.OnJump();
        Player.OnJump();
        // Three presses give only two jumps and two jump sounds.
        Assert.Equal(2, Field<int>(Player, "JumpCount"));
        Assert.Equal(2, Sounds("SE_Jump"));
        // 15 frames are 0.3 s, by which time the player should be more than 100 above the ground.
        Engine.Frames(15);
        Assert.True(Player.transform.localPosition.y > ground + 100f);
        Until(() => Player.isGround);
        Engine.Frames(2);
        // The tolerance allows the player to rest just on the tiles' top, up to 2 above the start
        // height.
        Assert.InRange(Player.transform.localPosition.y, ground - 0.01f, ground + 2f); // on the tiles' top, not sunk in
        float x = MapX;
        Player.OnJump();
        Engine.Frames(5);
        Assert.True(Player.transform.localPosition.y > ground + 20f && MapX < x); // the next jump works, the map runs on
    }

    [Fact]
    public void VariableJumpRisesWhileHeldForAtMostPointThreeSeconds()
    {
        Boot();
        tk2dCC prefab = ((GameObject)Resources.Load("Prefab/Characters/Player")).GetComponent<tk2dCC>();
        // The private jump type is set on the loaded prefab before the stage is built, so the
        // player made from it jumps by how long the button is held.
        typeof(tk2dCC).GetField("JumpCalculationType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(prefab, tk2dCC.JUMPTYPE.VARIABLE_LENGTH);
        // Up and AutoFire must be checked so that the button's manager keeps reporting while the
        // button is held.
        Game.JumpButton.Advanced_Mode = Game.JumpButton.Check_Up = Game.JumpButton.Check_AuteFire = true;
        TitleManager.Instance.OnSelectStage(0);
        Until(() => System.ProgressStateNumber == -1 && Game.f_GameStart);
        float ground = Player.transform.localPosition.y;
        tk2dButton jump = Game.JumpButton.ButtonObj;
        jump.TouchDown();
        Engine.Frames(10);
        float held = Player.transform.localPosition.y;
        Assert.True(held > ground + 10f);
        Engine.Frames(10);
        Assert.True(Player.transform.localPosition.y > held);
        Until(() => Player.isGround, 200);
        // The button is still held at landing with over 0.3 s pressed, while the player has
        // already come down.
        Assert.True(Game.JumpButton.PressedTime > 0.3f && Game.JumpButton.isPress);
        jump.TouchUp();
        Assert.False(Game.JumpButton.isPress);
    }

    [Fact]
    public void GameOverInAPitStopsBgmAndShowsTheWindowAfterASecond()
    {
        StartStage(0);
        // Stage 1 with no jump runs into the pit.
        Until(() => Game.f_GameOver);
        Engine.Frame();
        Assert.False(Bgm.isPlaying);
        Assert.Equal(1, Sounds("SE_GameOver"));
        int frames = Until(() => Shown("GameOverWindow"));
        // At 0.02 s a frame, at least 50 frames means the window waits at least 1 s.
        Assert.True(frames >= 50);
        Assert.False(Shown("Player"));
    }

    [Fact]
    public void GameOverPastMinus300AndAtTheMapsEndAfterTimeUp()
    {
        StartStage(0);
        // Placing the player at x −301, left of −300, ends the game on the next frame.
        Player.transform.localPosition = new Vector3(-301f, Player.transform.localPosition.y, 0f);
        Engine.Frame();
        Assert.True(Game.f_GameOver);

        Game.OnRetry();
        Until(() => System.ProgressStateNumber == -1 && Game.f_GameStart && !Game.f_GameOver);
        Until(() => MapX < -740f);
        Player.OnJump();
        Until(() => Map.MoveSpeedX == 0f && Map.f_scrollLock);
        // Clear time 0.1 runs out within 10 frames, or 0.2 s. The goal then stops and its collider
        // is off.
        Game.GameClearTime = 0.1f;
        Engine.Frames(10);
        Assert.True(GoalManager.Instance.f_EndPlay && !GoalManager.Instance.BC.enabled);
        Player.OnJump();
        Until(() => Shown("GameOverWindow"));
        // Reaching the map's end after the time is up is a game over, not a clear.
        Assert.True(Player.f_MapScroolEnd && !Game.f_GameClear);
    }

    [Fact]
    public void ClearingSavesTheFlagAndShowsTheTime()
    {
        ClearStage1();
        Assert.False(Shown("Player") || Shown("Goal_Bus") || Shown("NextStageFillter"));
        // The result shows the same time the count-up text showed at the clear.
        Assert.Equal(Game.CountUpText.CommittedText, Game.ResultClearTimeText.CommittedText);
        Assert.Equal(1, Sounds("SE_GameClear"));
        Assert.Equal(1, PlayerPrefs.GetInt("STAGE_1"));
        // The flag is expected both in PlayerPrefs and in its saved file.
        Assert.Contains("STAGE_1=1", global::System.IO.File.ReadAllText(PlayerPrefs.FilePath));
    }

    [Fact]
    public void ResultButtons()
    {
        ClearStage1();
        string time = Game.ResultClearTimeText.CommittedText;
        // The share text carries the stage and the clear time, with spaces as '+'.
        Assert.Contains("STAGE+1+in+" + time + "+seconds", Printed(() => Tap("Twitter")));
        Assert.StartsWith("OpenURL http://line.naver.jp/R/msg/text/?I+caught", Printed(() => Tap("LINE")));
        Game.StageNumber = 3;
        // Stage number 3 is named FINAL in the share text.
        Assert.Contains("STAGE+FINAL+in", Printed(() => Game.OnTwitterBtn()));
        // From stage number 3, OnNextStage starts no scene change.
        Game.OnNextStage();
        Assert.Equal(-1, System.ProgressStateNumber);
        Game.StageNumber = 0;

        Tap("Retry");
        Until(() => System.ProgressStateNumber == -1);
        Assert.True(Game.StageNumber == 0 && !Shown("GameClearWindow") && Shown("Player"));
        // The clear flag and window are forced so that NextStage can be tapped again.
        Game.f_GameClear = true;
        Game.GameClearWindowShow();
        Tap("NextStage");
        Until(() => System.ProgressStateNumber == -1);
        Assert.Equal(1, Game.StageNumber);
        Game.GameOverWindowShow();
        Tap("BackTitle");
        Until(() => System.ProgressStateNumber == -1);
        Assert.True(Shown("TitleScene") && !Shown("SelectFillter"));
        Tap("Select");
        // After stage 1 is cleared, the filter is gone, and the select shows Stage1 but not
        // Stage2.
        Assert.True(Shown("Stage1") && !Shown("Stage2"));
        Tap("Stage1");
        Until(() => System.ProgressStateNumber == -1);
        Assert.Equal(0, Game.StageNumber);
    }

    [Fact]
    public void EnemiesWalkFlyStartNearAndEndTheGame()
    {
        StartStage(1);
        // StartStage(1) is the second stage, which holds a zombie and a bird.
        EnemyManager zombie = Object.FindObjectsOfType(typeof(EnemyManager)).Cast<EnemyManager>().First(e => e.EnemyType == EnemyManager.EnemyType_Tag.Zombi);
        EnemyManager bird = Object.FindObjectsOfType(typeof(EnemyManager)).Cast<EnemyManager>().First(e => e.EnemyType == EnemyManager.EnemyType_Tag.Bird);
        Assert.Equal(EnemyManager.MOVETYPE_TAG.B, zombie.MoveType);
        // At first neither enemy moves, and the zombie has no collider on.
        Assert.False(zombie.BC.enabled || bird.f_MoveStart);
        Until(() => zombie.f_MoveStart);
        // The zombie starts at world x 512 or less, and its collider comes on when it does.
        Assert.True(zombie.BC.enabled && zombie.transform.position.x <= 512f);
        float x = zombie.transform.localPosition.x;
        Engine.Frames(10);
        Assert.True(zombie.transform.localPosition.x < x - 5f);
        Until(() => Game.f_GameOver);
        // With no jump, the zombie reaches the player, ending within 40 of the player's x.
        Assert.True(zombie != null && zombie.transform.position.x - Player.transform.position.x < 40f);

        Until(() => Shown("GameOverWindow"));
        Game.OnRetry();
        Until(() => System.ProgressStateNumber == -1 && Game.f_GameStart);
        zombie = Object.FindObjectsOfType(typeof(EnemyManager)).Cast<EnemyManager>().First(e => e.EnemyType == EnemyManager.EnemyType_Tag.Zombi);
        // The zombie is removed so that the bird is what reaches the player.
        Object.Destroy(zombie.gameObject);
        bird = Object.FindObjectsOfType(typeof(EnemyManager)).Cast<EnemyManager>().First(e => e.EnemyType == EnemyManager.EnemyType_Tag.Bird);
        Until(() => bird.f_MoveStart);
        x = bird.transform.localPosition.x;
        Engine.Frames(10);
        Assert.True(bird.transform.localPosition.x < x - 5f);
        Until(() => Game.f_GameOver);
        Assert.True(bird.transform.position.x < Player.transform.position.x);
        // A bird moved to −390, past the left edge, is gone one frame later.
        bird.transform.position = new Vector3(-390f, 0f, 0f);
        Engine.Frame();
        Assert.True(bird == null);
    }

    [Fact]
    public void MapFilesMakeTheRightEnemiesAndTheMergedFramedMap()
    {
        Boot();
        MapManager map = new GameObject("Map").AddComponent<MapManager>();
        map.Tip = new Size(32, 32);
        // Row 11 of each part holds the listed ids in order, once the −1 cells are dropped.
        Assert.Equal(new[] { 9997, 9990, 9991, 9988, 9987 }, map.LoadingMapTipData("Stage/Parts/Zoo")[11].Where(id => id != -1));
        Assert.Equal(new[] { 9995, 9993 }, map.LoadingMapTipData("Stage/Parts/Start")[11].Where(id => id != -1));
        map.CreateMapData("Stage/Stage4");
        // The map object is destroyed, but the MapTileData it built is still read below.
        Object.Destroy(map.gameObject);
        MapTileData d = map.MapData;
        Assert.Equal(90f, Game.GameClearTime);
        // MaxMeter is 80 × 32 − 480 = 2080.
        Assert.True(d.Row == 15 && d.Column == 82 && d.MaxMeter == 80 * 32 - 480);
        // Row 0, row 14 and column 0 all hold 9999, the same id a sentinel tip takes.
        Assert.All(Enumerable.Range(0, d.Column), c => Assert.True(d.TipData[c] == 9999 && d.TipData[c + 14 * d.Column] == 9999));
        Assert.All(Enumerable.Range(0, d.Row), r => Assert.Equal(9999, d.TipData[r * d.Column]));
        // This is row 12, column 27. The next two lines read row 12, columns 35 and 80, where 9998
        // matches GetExceptionTip for tag 0.
        Assert.Equal(1, d.TipData[12 * d.Column + 1 + 20 + 6]);
        Assert.Equal(9989, d.TipData[12 * d.Column + 1 + 20 + 14]);
        Assert.Equal(9998, d.TipData[12 * d.Column + 1 + 79]);
        Assert.Equal(0, d.TipData[13 * d.Column + 1]);
        // Row 1, column 1 holds −1, the value the row checks above skip.
        Assert.Equal(-1, d.TipData[1 * d.Column + 1]);

        StartStage(2);
        var types = Object.FindObjectsOfType(typeof(EnemyManager)).Cast<EnemyManager>().OrderBy(e => e.transform.localPosition.x).Select(e => e.EnemyType + "/" + e.MoveType);
        // The enemies are sorted by x, so each type and move pair is checked in map order.
        Assert.Equal(new[] { "Zombi/A", "Zombi/C", "Bird/B", "Moth/A", "Moth/B" }, types);

        // A hero marker in a cell makes no enemy.
        string root = Resources.Root;
        // The hero marker's id is read from a one-cell file, so the test needs no knowledge of the
        // number.
        Resources.Root = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(Resources.Root, "Hero.csv"), "HR");
        int hero = Map.LoadingMapTipData("Hero")[0][0];
        Directory.Delete(Resources.Root, true);
        Resources.Root = root;
        Map.MapData.TipData[1 * Map.MapData.Column + 5] = hero;
        Map.SetMapTip(Game.StageTip_FilePath, Game.SentinelTip_FilePath, string.Empty);
        Engine.Frame();
        // After rebuilding with the marker added, the count is still 5, so the marker made no
        // enemy.
        Assert.Equal(5, Object.FindObjectsOfType(typeof(EnemyManager)).Length);
    }

    [Fact]
    public void SpecialStageKaijuHeroAndBeam()
    {
        StartStage(3);
        // The last stage puts the player at x 0, not −80.
        Assert.Equal(0f, Player.transform.localPosition.x, 0);
        Until(() => Shown("Kaiju"));
        Assert.True(MapX < -100f);
        KaijuManager kaiju = GameObject.Find("Kaiju").GetComponent<KaijuManager>();
        Until(() => Map.MoveSpeedX == 0f && Map.f_scrollLock);
        Until(() => Field<float>(kaiju, "TargetPosX") > -150f);
        // Before the jump, some Tip sprites have gravity on.
        Assert.True(Object.FindObjectsOfType(typeof(Rigidbody)).Any(r => ((Rigidbody)r).useGravity && ((Rigidbody)r).GetComponent<tk2dSprite>() != null && r.name.StartsWith("Tip")));
        Player.OnJump();
        Until(() => Shown("HeroStartEffect(Clone)"));
        Until(() => Shown("HERO"));
        Until(() => Shown("BeamHit"));
        // By the time BeamHit shows, the beam itself is hidden.
        Assert.False(Shown("Beam"));
        Assert.Equal("StageLayer", kaiju.transform.parent.name);
        Until(() => kaiju == null);
        Until(() => !Shown("HERO"));
        Until(() => Shown("GameClearWindow"));
        // On the last stage, the clear window shows with the next-stage filter on.
        Assert.True(Shown("NextStageFillter"));
    }

    [Fact]
    public void KaijuEndsTheGameWhenItReachesThePlayer()
    {
        StartStage(3);
        Until(() => Game.f_GameOver);
        KaijuManager kaiju = GameObject.Find("Kaiju").GetComponent<KaijuManager>();
        // The kaiju that reaches the player stands at z 20.
        Assert.Equal(20f, kaiju.transform.localPosition.z);
        Until(() => Shown("GameOverWindow"));
    }

    [Fact]
    public void SoundManagerPlaysStopsAndChecks()
    {
        Boot();
        SoundManager sound = SoundManager.Instance;
        sound.StopBGM();
        Assert.True(!Bgm.isPlaying && Bgm.clip == null);
        // With a 0.1 delay the music is not playing yet. After 6 frames, or 0.12 s, it is.
        sound.PlayBGM(BGM_TAG.BGM, 0.1f);
        Assert.False(Bgm.isPlaying);
        Engine.Frames(6);
        Assert.True(Bgm.isPlaying);
        sound.SEPlay("Jump");
        sound.SEPlay("Jump", true);
        sound.SEPlay("Nothing");
        sound.SEPlay(SE_TAG.GameOver, true);
        sound.SEPlay(SE_TAG.GameOver, true);
        // The true calls add no second copy of an effect that is already playing. An unknown name
        // plays nothing.
        Assert.Equal(1, Sounds("SE_Jump"));
        Assert.Equal(1, Sounds("SE_GameOver"));
        sound.volumes.SE_Volume = 0.25f;
        sound.volumes.Mute = true;
        // One frame applies the new volume and mute to the live effect and to the music.
        Engine.Frame();
        EffectSound jump = (EffectSound)Object.FindObjectsOfType(typeof(EffectSound)).First(e => e.name == "SE_Jump(Clone)");
        Assert.True(jump.audio.volume == 0.25f && jump.audio.mute && Bgm.mute);
        // The jump effect removes itself within 20 frames.
        Until(() => jump == null, 20);
        sound.volumes.ResetToDafaule();
        Assert.True(sound.volumes.SE_Volume == 1f && !sound.volumes.Mute);
        // The constructor's values are replaced by the defaults, with volumes at 1 and mute off.
        SoundVolumes v = new SoundVolumes(0.5f, 0.2f, true, false);
        v.ResetToDafaule();
        Assert.True(v.BGM_Volume == 1f && !v.Mute);
    }

    [Fact]
    public void EffectSoundsPlayOnceOrLoop()
    {
        Boot();
        AudioClip clip = (AudioClip)Resources.Load("Sound/SE/GameOver");
        GameObject once = new GameObject("once");
        once.AddComponent<AudioSource>();
        EffectSound es = once.AddComponent<EffectSound>();
        es.SE = clip;
        GameObject loop = new GameObject("loop");
        loop.AddComponent<AudioSource>();
        loop.AddComponent<EffectSound2>().SE = clip;
        Engine.Frame();
        // EffectSound plays once and does not loop, while EffectSound2 loops.
        Assert.True(es.audio.isPlaying && !es.audio.loop && loop.GetComponent<AudioSource>().loop);
        es.SEPause();
        Assert.False(es.audio.isPlaying);
        es.LoopOn();
        es.SEPlay();
        // After LoopOn, 30 frames later the effect is still alive and playing.
        Engine.Frames(30);
        Assert.True(once != null && es.audio.isPlaying && loop.GetComponent<AudioSource>().isPlaying); // LoopOn: it plays on
        loop.GetComponent<EffectSound2>().SEStop();
        Assert.False(loop.GetComponent<AudioSource>().isPlaying);
        // SEDeath destroys the object once a frame has run.
        loop.GetComponent<EffectSound2>().SEDeath();
        Engine.Frame();
        Assert.True(loop == null);
    }

    [Fact]
    public void SoundOffLoadsAndPlaysNothing()
    {
        // Sound_On is set before Boot, so no music source is made, and taps create no effects.
        System.Sound_On = false;
        Boot();
        Tap("About");
        Assert.Null(Bgm);
        Assert.Equal(0, Object.FindObjectsOfType(typeof(EffectSound)).Length);
    }
}
