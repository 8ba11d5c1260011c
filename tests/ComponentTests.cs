// The components as the engine drives them: buttons, effects, map tips, platform calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using TT = tk2dTransitionEffect.TRANSITION_TYPE;

/// <summary>
/// Each test drives the components frame by frame through the Play base (Engine.Frame, Tap, Until,
/// Boot). It then checks either what the components sent to Rec targets or what they changed on
/// sprites, transforms and static platform state. Inside this class, System names the base's game
/// system, not the namespace.
/// </summary>
public class ComponentTests : Play
{
    // Logs what it gets as "object.function(argument)".
    public class Rec : MonoBehaviour
    {
        /// <summary>
        /// The log is static, so all Rec objects share it. One test's calls from every target end
        /// up in a single ordered list, which the asserts compare whole.
        /// </summary>
        public static readonly List<string> Log = new List<string>();
        /// <summary>
        /// Entries use the GameObject name, as in "T" with "P" and argument 2 giving "T.P(2)". A
        /// null argument drops the parentheses, so a call made without an argument shows as "T.Q".
        /// </summary>
        void Add(string f, object a) { Log.Add(name + "." + f + (a == null ? "" : "(" + a + ")")); }
        /// <summary>
        /// Both handlers are private and are never called here. Entries come only from the managers
        /// that are given "P" or "Q" as a function name.
        /// </summary>
        void P(object a) { Add("P", a); }
        void Q(object a) { Add("Q", a); }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so clearing here leaves each test's log holding
    /// only its own calls.
    /// </summary>
    public ComponentTests() { Rec.Log.Clear(); }

    static readonly string NL = Environment.NewLine;

    /// <summary>
    /// The Rec component makes every call that reaches the object visible in the log. Passing
    /// active false gives a target whose calls must not show up, as with "Off" below.
    /// </summary>
    static GameObject Target(string name, bool active = true)
    {
        GameObject g = new GameObject(name);
        g.AddComponent<Rec>();
        g.active = active;
        return g;
    }

    /// <summary>
    /// One object named "Button" carries both the manager of type T and the tk2dButton, so
    /// Tap("Button") reaches them. Tests add more managers to the same object to see several
    /// managers react to one touch.
    /// </summary>
    static tk2dButton Button<T>(out T manager) where T : Component
    {
        GameObject g = new GameObject("Button");
        manager = g.AddComponent<T>();
        return g.AddComponent<tk2dButton>();
    }

    /// <summary>
    /// Wires a manager to the button and the target, and turns on all four event checks. Each touch
    /// down, auto-fire frame, press and release then produces a call.
    /// </summary>
    static void AllChecked(tk2dBtnManagerEx m, tk2dButton b, GameObject call)
    {
        m.ButtonObj = b;
        m.CallObject = call;
        m.Check_Pressed = m.Check_Down = m.Check_Up = m.Check_AuteFire = true;
    }

    // Standard error (Debug.Log, print) while act runs, with PlatformSetUp.F_Debug as given.
    static string Logged(Action act, bool debug)
    {
        // Standard error is gathered in memory so the test can compare the exact text written
        // during act.
        StringWriter w = new StringWriter();
        Console.SetError(w);
        PlatformSetUp.F_Debug = debug;
        // The finally puts F_Debug back to false and sends standard error to TextWriter.Null, even
        // if act throws. F_Debug is static, so a leftover true would change what later tests log.
        try { act(); } finally { PlatformSetUp.F_Debug = false; Console.SetError(TextWriter.Null); }
        return w.ToString();
    }

    [Fact]
    public void ButtonSendsItsFunctionWithTheIntToCallObject()
    {
        tk2dButton b = Button(out tk2dBtnManager m);
        // Only Check_Pressed is set, so of the down, pressed and up that a tap gives, only the
        // press produces a call.
        m.ButtonObj = b; m.Check_Pressed = true; m.CallObject = Target("T"); m.strFunctionName = "P"; m.ScriptSwitchNum = "2";
        Engine.Frame(); Tap("Button");
        Assert.Equal(new[] { "T.P(2)" }, Rec.Log);
    }

    [Fact]
    public void BtnManager_CheckedEventsWithOrWithoutTheInt_IsPressAndPressedTimeFollowTheButton()
    {
        GameObject t = Target("T");
        tk2dButton b = Button(out tk2dBtnManager m);
        m.ButtonObj = b; m.Check_Down = m.Check_Up = m.Check_AuteFire = true; m.CallObject = t; m.strFunctionName = "P"; m.ScriptSwitchNum = "4";
        tk2dBtnManager up = b.gameObject.AddComponent<tk2dBtnManager>();
        // f_NoArgument makes this second manager call Q with nothing, which the log shows as
        // "T.Q". It reacts only on release.
        up.ButtonObj = b; up.Check_Up = true; up.CallObject = t; up.strFunctionName = "Q"; up.f_NoArgument = true;
        Engine.Frame();
        b.TouchDown(); Engine.Frames(3);
        // Three frames held at 0.02 s each give 0.06 s of PressedTime. The tolerance covers float
        // rounding.
        Assert.True(m.isPress && Math.Abs(m.PressedTime - 0.06f) < 1e-4);
        b.TouchUp();
        // TouchUp clears isPress and PressedTime at once, before any further frame runs.
        Assert.True(!m.isPress && m.PressedTime == 0f);
        Assert.Equal(Enumerable.Repeat("T.P(4)", 5).Append("T.Q"), Rec.Log); // down, 3 auto-fires, up; not pressed
    }

    [Fact]
    public void BtnManagerEx_PlainToAnActiveCallObject_AdvancedToEachEventsObjectOrElseCallObject()
    {
        GameObject call = Target("Call"), off = Target("Off", false);
        tk2dButton b = Button(out tk2dBtnManagerEx plain);
        AllChecked(plain, b, call); plain.FunctionName = "P"; plain.ScriptSwitchNum = "5";
        tk2dBtnManagerEx toOff = b.gameObject.AddComponent<tk2dBtnManagerEx>();
        // toOff points at the inactive "Off" object, so none of its four checked events adds an
        // entry.
        AllChecked(toOff, b, off); toOff.FunctionName = "P"; toOff.NoArgument = true;
        tk2dBtnManagerEx adv = b.gameObject.AddComponent<tk2dBtnManagerEx>();
        AllChecked(adv, b, call); adv.Advanced_Mode = true; adv.FunctionName = "Q"; adv.NoArgument = true;
        adv.OnDown_CallObject = Target("Down"); adv.OnDown_FunctionName = "P"; adv.OnDown_ScriptSwitchNum = "1";
        adv.OnUp_CallObject = Target("Up"); adv.OnUp_FunctionName = "P"; adv.OnUp_NoArgument = true;
        // No OnPressed_CallObject is given, so the press goes to adv's CallObject and logs
        // "Call.Q(7)". adv's own FunctionName Q with no argument is never what the log shows,
        // because every event has its own function name.
        adv.OnPressed_FunctionName = "Q"; adv.OnPressed_ScriptSwitchNum = "7";
        // Auto-fire goes to the inactive object, so adv adds nothing during the held frame.
        adv.OnAuteFire_CallObject = off; adv.OnAuteFire_FunctionName = "P"; adv.OnAuteFire_NoArgument = true;
        Engine.Frame();
        b.TouchDown(); Engine.Frame();
        Assert.True(adv.isPress && Math.Abs(adv.PressedTime - 0.02f) < 1e-4);
        b.TouchUp();
        Assert.False(adv.isPress || plain.isPress);
        // The order follows the events. Down gives plain's P(5), then adv's Down.P(1). The one
        // held frame gives plain's auto-fire. The press gives plain's P(5), then adv's Call.Q(7).
        // The release gives plain's P(5), then Up.P.
        Assert.Equal(new[] { "Call.P(5)", "Down.P(1)", "Call.P(5)", "Call.P(5)", "Call.Q(7)", "Call.P(5)", "Up.P" }, Rec.Log);
    }

    [Fact]
    public void PanelControl_SwapsPanelAndSceneObj()
    {
        GameObject panel = new GameObject("Panel"), inside = new GameObject("Inside"), scene = new GameObject("Scene");
        // The child is checked as well, so the swap has to reach objects under Panel and not only
        // Panel itself.
        inside.transform.parent = panel.transform;
        scene.active = false;
        tk2dButton b = Button(out tk2dPanelControl p);
        p.ButtonObj = b; p.Panel = panel; p.SceneObj = scene;
        Engine.Frame(); Tap("Button");
        Assert.True(!panel.active && !inside.active && scene.active);
        // A second tap swaps them back, so each tap toggles.
        Tap("Button");
        Assert.True(panel.active && inside.active && !scene.active);
    }

    [Fact]
    public void Fade_SpeedsClampedTo0To1_FlagsWhileFading_HeldWhileTheSystemStops()
    {
        Boot();
        tk2dEffectManager fade = System.FadeEffect;
        // 5 is above 1, so the speed is expected to be held at 1. One 0.02 s frame then raises the
        // alpha to 0.02.
        fade.SetFadeOutSpeed(5f);
        fade.FadeOutShow(); Engine.Frame();
        Assert.True(fade.GetFadeOutFlag() && fade.isFadeOutEvent());
        Assert.Equal(0.02f, fade.FadeSprite.color.a, 4); // speed 1
        // While isStop is set the fade does not move, and both flags stay set.
        System.isStop = true; Engine.Frames(3);
        Assert.Equal(0.02f, fade.FadeSprite.color.a, 4);
        System.isStop = false;
        Until(() => !fade.GetFadeOutFlag());
        Assert.True(fade.FadeSprite.color.a == 1f && !fade.isFadeOutEvent());
        // A negative speed is held at 0, so the fade-in never lowers the alpha. After 20 frames it
        // is still 1, with both fade-in flags still set.
        fade.SetFadeInSpeed(-1f);
        fade.FadeInShow(); Engine.Frames(20);
        Assert.True(fade.FadeSprite.color.a == 1f && fade.GetFadeInFlag() && fade.isFadeInEvent());
    }

    static int Blocks(Func<tk2dSprite, bool> where)
    {
        // Counts the transition block sprites in the scene, by name prefix, that also pass where.
        return UnityEngine.Object.FindObjectsOfType(typeof(tk2dSprite)).Cast<tk2dSprite>().Count(s => s.name.StartsWith("TransitionBlock_") && where(s));
    }

    [Fact]
    public void Transition_EveryTypeEndsAllOnOrAllOff_OnOffColourAndDebugReplay()
    {
        Boot();
        tk2dTransitionEffect tr = System.TransitionEffect;
        tr.SetCountRate(1f);
        // Stepping the enum from Grid_TOP_BUTTOM_IN to RAND_LEFT_RIGHT_OUT visits every type
        // between them. This relies on their values being contiguous.
        for (TT t = TT.Grid_TOP_BUTTOM_IN; t <= TT.RAND_LEFT_RIGHT_OUT; t++)
        {
            tr.SetTransitionType(t); tr.Play();
            // Each type gets up to 200 frames. The assert below requires the grid to finish whole:
            // 29 × 19 = 551 blocks after an _IN type, none after any other.
            Until(() => !tr.GetPlaying(), 200);
            Assert.Equal(TT.NONE, tr.GetPlayingType());
            Assert.True(Blocks(s => true) == (t.ToString().EndsWith("_IN") ? 29 * 19 : 0), t + " left blocks half shown");
        }
        tr.SetTransitionType(TT.ON); tr.Show(); Engine.Frame();
        // SetColor recolours all 551 shown blocks red without starting a new play.
        tr.SetColor(tk2dTransitionEffect.TRANSITION_COLOR.RED);
        Assert.False(tr.GetPlaying());
        Assert.Equal(29 * 19, Blocks(s => s.color.Equals(Color.red)));
        // The test fields are set before the flags because the frame that sees f_Debug and f_Reset
        // replays from them. That frame clears f_Reset, and with OFF it leaves no blocks and
        // nothing playing.
        tr.TestType = TT.OFF; tr.TestCountRate = 1f; tr.TestCountTimer = 1f;
        tr.f_Debug = tr.f_Reset = true; Engine.Frame();
        Assert.False(tr.f_Reset || tr.GetPlaying());
        Assert.Equal(0, Blocks(s => true));
    }

    [Fact]
    public void ColorEffect_AlphaBetweenMinAndMaxWithWaits_ResetOnDisableAndEnable()
    {
        GameObject g = new GameObject("Blink");
        g.active = false; // fields set before Awake, as a scene has them
        tk2dSprite s = g.AddComponent<tk2dSprite>();
        Color start = s.color = new Color(1f, 0.5f, 0.5f, 0.9f);
        tk2DColorEffectManager c = g.AddComponent<tk2DColorEffectManager>();
        // The alpha must stay between these two bounds, even though it started at 0.9.
        c.tk2ds = s; c.MinColorRange = 0.2f; c.MaxColorRange = 0.8f;
        g.active = true;
        List<float> alpha = new List<float>();
        // 120 frames at 0.02 s cover 2.4 s, long enough for one fall from 0.8 to 0.2 and a climb
        // back.
        for (int i = 0; i < 120; i++) { Engine.Frame(); alpha.Add(s.color.a); }
        Assert.All(alpha, a => Assert.InRange(a, 0.2f, 0.8f));
        // low is the first frame at the lower bound. The hold there and the climb after it are
        // measured from it.
        int low = alpha.IndexOf(0.2f);
        Assert.All(alpha.Take(10), a => Assert.Equal(0.8f, a)); // 0.2 s at either bound
        Assert.All(alpha.Skip(low).Take(10), a => Assert.Equal(0.2f, a));
        Assert.All(Enumerable.Range(10, low - 10), i => Assert.True(alpha[i + 1] < alpha[i])); // one turn at the bound, no back and forth
        // The alpha has to reach 0.8 again after the 10-frame hold at the bottom and before the
        // last frame.
        Assert.InRange(alpha.LastIndexOf(0.8f), low + 10, 119);
        // Disabling restores the colour the sprite had when the object was activated, not the last
        // blinked one.
        c.enabled = false;
        Assert.Equal(start, s.color);
        s.color = Color.red;
        // Re-enabling also brings back that first colour, overwriting the red set while the effect
        // was off.
        c.enabled = true;
        Assert.Equal(start, s.color);
    }

    [Fact]
    public void IconAnimation_WobblesWithItsLinkOrAlone_LockLinkAndUnLockLinkReset()
    {
        GameObject g = new GameObject("Icon");
        g.active = false;
        Transform icon = g.transform, link = new GameObject("Link").transform;
        IconAnimation anim = g.AddComponent<IconAnimation>();
        anim.Trs = icon; anim.LinkTrs = link;
        g.active = true;
        // With width 8 the first offset is cos(0.5) × 8 ≈ 7.021. The link is expected to move the
        // opposite way, to about −7.021.
        anim.SetMoveWidth(8f);
        anim.UnLockLink(); anim.AnimationStart();
        Until(() => icon.localPosition.x != 0f, 20);
        float d = (float)Math.Cos(0.5) * 8f;
        Assert.True(Math.Abs(icon.localPosition.x - d) < 1e-4 && Math.Abs(link.localPosition.x + d) < 1e-4);
        // LockLink puts the icon straight back to x 0, without waiting for a frame.
        anim.LockLink();
        Assert.Equal(0f, icon.localPosition.x);
        Until(() => icon.localPosition.x != 0f, 20);
        // After locking, the next offset is cos(1.0) × 8 ≈ 4.322. The link stays at −d, because it
        // is no longer moved.
        Assert.True(Math.Abs(icon.localPosition.x - Math.Cos(1.0) * 8f) < 1e-4 && Math.Abs(link.localPosition.x + d) < 1e-4);
    }

    [Fact]
    public void AnimationManager_OnceStopsAtTheClipsEnd_OnceDeadDestroysTheObject()
    {
        GameObject g = new GameObject("Anim");
        tk2dAnimatedSprite s = g.AddComponent<tk2dAnimatedSprite>();
        // The clip is not looping and lasts 0.1 s. tk2dClipPlayer.IsPlaying therefore turns false
        // once 0.1 s have passed since Play.
        s.clips = new[] { new tk2dSpriteAnimationClip { name = "Hit", length = 0.1f } };
        tk2dAnimationManager m = g.AddComponent<tk2dAnimationManager>();
        // 10 frames are 0.2 s, past the clip's 0.1 s. With Once alone the clip has ended, but the
        // object stays.
        m.SetOnce(true); m.Play("Hit"); Engine.Frames(10);
        Assert.True(g != null && !s.IsPlaying("Hit"));
        // One frame is 0.02 s, so the clip is still running. With OnceDead the object is then
        // destroyed within 10 frames, and Unity's == reports the destroyed object as null.
        m.SetOnceDead(true); m.Play("Hit"); Engine.Frame();
        Assert.True(g != null && s.IsPlaying("Hit"));
        Until(() => g == null, 10);
    }

    [Fact]
    public void Cloud_WrapsFromMinXToMaxX_HeldWhileTheGameStops()
    {
        Boot();
        CloudManager cloud = new GameObject("Cloud").AddComponent<CloudManager>();
        // Each frame moves the cloud 100 × 0.02 = 2 to the left. Starting from 0, six frames reach
        // −12, just past MinX.
        cloud.SpeedRate = 100f; cloud.MinX = -10f; cloud.MaxX = 50f;
        Engine.Frames(6);
        Assert.Equal(-12f, cloud.transform.position.x, 3);
        Engine.Frame();
        // The next frame puts the cloud at 48, 2 short of MaxX.
        Assert.Equal(48f, cloud.transform.position.x, 3);
        System.isStop = true; Engine.Frames(3);
        Assert.Equal(48f, cloud.transform.position.x, 3);
        // Init returns the cloud to x 0.
        cloud.Init();
        Assert.Equal(0f, cloud.transform.position.x);
    }

    static MapTipManager Tip(string name)
    {
        // Each tip is put on StageLayer, which the sprite it creates is expected to share.
        return new GameObject(name) { layer = LayerMask.NameToLayer("StageLayer") }.AddComponent<MapTipManager>();
    }

    [Fact]
    public void MapTipFromThePrefabByIdWithItsColliderAndPlace()
    {
        MapTipManager tip = Tip("Tip_Root_1");
        tip.CreateSprite("Prefab/Stage/TestStageTip", 1);
        // The box is 32 × 32 with depth 1. After AttachBoxCollider, BC is expected to be 32 deep
        // as well.
        tip.Sprite.GetComponent<BoxCollider>().size = new Vector3(32f, 32f, 1f);
        tip.AttachBoxCollider();
        // MovePos sets the sprite's local position, with z left at 0.
        tip.MovePos(64f, -96f);
        Assert.True(tip.TipID == 1 && tip.Sprite.spriteId == 1 && tip.Sprite.name == "Tip_Root_1");
        Assert.True(tip.Sprite.gameObject.layer == tip.gameObject.layer && tip.Sprite.transform.parent == tip.transform);
        Assert.Equal(new Vector3(32f, 32f, 32f), tip.BC.size);
        Assert.Equal(new Vector3(64f, -96f, 0f), tip.Sprite.transform.localPosition);
    }

    [Fact]
    public void MapTip_ByNameSentinelAndInit_RigidbodyOnlyWhenAsked_CulledOutside384To640_Deleted()
    {
        MapTipManager named = Tip("A");
        Engine.Frame(); // Start clears regidAttach
        named.CreateSprite("Prefab/Stage/TestStageTip", "grass");
        named.regidAttach = true;
        named.AttachBoxCollider();
        // Creating by name gives the same TipID and spriteId as the sprite's index in the
        // collection, here 2.
        Assert.True(named.TipID == 2 && named.Sprite.spriteId == 2 && !named.Sentinel);
        // The rigidbody exists only because regidAttach was set after Start, and it is kinematic
        // and without gravity.
        Assert.True(named.ThisRigid == named.Sprite.GetComponent<Rigidbody>() && named.ThisRigid.isKinematic && !named.ThisRigid.useGravity);

        MapTipManager pit = Tip("B");
        // A sentinel tip takes TipID 9999, and even with AttachBoxCollider it gets no rigidbody.
        pit.CreateSentinelSprite("Prefab/Stage/SentinelTip");
        pit.AttachBoxCollider();
        Assert.True(pit.Sentinel && pit.TipID == 9999 && pit.Sprite.GetComponent<Rigidbody>() == null);
        // The edges are inclusive: 640 and −383 are shown, while 641 and −384 are hidden along
        // with the collider.
        foreach ((float x, bool shown) in new[] { (641f, false), (640f, true), (-383f, true), (-384f, false) })
        {
            pit.MovePos(x, 0f); Engine.Frame();
            Assert.True(pit.Sprite.renderer.enabled == shown && pit.BC.enabled == shown, "at x " + x);
        }
        // After the last step, at −384, the tip and its sprite are also inactive, not just
        // unrendered.
        Assert.False(pit.gameObject.active || pit.Sprite.gameObject.active);

        GameObject own = new GameObject("C");
        own.AddComponent<Renderer>();
        tk2dSprite sprite = own.AddComponent<tk2dSprite>();
        MapTipManager init = own.AddComponent<MapTipManager>();
        // Init adopts the Renderer and tk2dSprite already on its own object instead of creating a
        // sprite.
        init.Init(5);
        Assert.True(init.TipID == 5 && init.Sprite == sprite && init.ThisTrs == own.transform && !init.Sentinel);

        sprite = named.Sprite;
        // Delete removes both the tip and its sprite once a frame has run.
        named.Delete(); Engine.Frame();
        Assert.True(named == null && sprite == null);
    }

    [Fact]
    public void MapManager_ExceptionTipIds_DebugDumpRowByRow()
    {
        MapManager map = new GameObject("Map").AddComponent<MapManager>();
        // Tags 0 to 4 give 9998 down to 9994. An undefined tag such as 99 gives −1.
        Assert.Equal(new[] { 9998, 9997, 9996, 9995, 9994, -1 },
            new[] { 0, 1, 2, 3, 4, 99 }.Select(i => map.GetExceptionTip((MapManager.ExceptionTipTag)i)));
        map.MapData = new MapTileData { Row = 2, Column = 3, TipData = new[] { 1, 2, 3, 4, 5, 6 } };
        // With F_Debug on, a 2 × 3 map is written as "DATA:", then each row's values each followed
        // by a comma and a newline, then one blank line.
        Assert.Equal("DATA:1,2,3," + NL + "4,5,6," + NL + NL, Logged(map.DebugToStringMapData, true));
    }

    [Fact]
    public void ShareUrlsOpenedOnlyWhenReachable()
    {
        try
        {
            Application.internetReachability = NetworkReachability.ReachableViaCarrierDataNetwork;
            // When reachable, each share call prints one OpenURL, with the text's spaces written
            // as '+'.
            Assert.Equal("OpenURL https://twitter.com/intent/tweet?&text=Run+now" + NL + "OpenURL http://line.naver.jp/R/msg/text/?Run+now" + NL,
                Printed(() => { PlatformSetUp.TweetBtn("Run now"); PlatformSetUp.LINEBtn("Run now"); }));
            Application.internetReachability = NetworkReachability.NotReachable;
            // When not reachable, no call prints anything, including LINEBtn with no text.
            Assert.Equal("", Printed(() => { PlatformSetUp.TweetBtn("a"); PlatformSetUp.LINEBtn("a"); PlatformSetUp.LINEBtn(); }));
        }
        finally { Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; }
    }

    [Fact]
    public void Platform_BackKeyUrlGettersNendBillingAndDebugLog()
    {
        try
        {
            foreach (RuntimePlatform p in new[] { RuntimePlatform.LinuxPlayer, RuntimePlatform.Android })
            {
                Application.platform = p;
                // With no key released, there is no back press on either platform.
                Assert.False(PlatformSetUp.BackBtnCheck());
                Input.ReleaseKey(KeyCode.Home);
                // A released Home counts as back only on Android, while Escape counts on both
                // platforms.
                Assert.Equal(p == RuntimePlatform.Android, PlatformSetUp.BackBtnCheck()); Engine.Frame();
                Input.ReleaseKey(KeyCode.Escape);
                Assert.True(PlatformSetUp.BackBtnCheck()); Engine.Frame();
            }
            // The LINE getter puts %3d, the escaped '=', before the text. Given "=k", the Twitter
            // getter yields "text=k".
            Assert.Equal("http://line.naver.jp/R/msg/text/?%3dk", PlatformSetUp.GetLINE_APP_URL("k"));
            Assert.Equal("https://twitter.com/intent/tweet?text=k", PlatformSetUp.GetTWITTER_APP_URL("=k"));

            AndroidJavaObject.Calls.Clear();
            PlatformSetUp.InitNendAdPlugin(); PlatformSetUp.ShowNendAd(); PlatformSetUp.HideNendAd();
            const string activity = "com.unity3d.player.UnityPlayer.currentActivity";
            // Each plugin call is logged as a fetch of the current activity, followed by the
            // static Banner call that takes the activity as its argument.
            Assert.Equal(new[] { "Init", "Show", "Hide" }.SelectMany(f =>
                new[] { activity, "com.indexstyle.nendad.NendAdActivity." + f + "Banner(" + activity + ")" }), AndroidJavaObject.Calls);

            string billing = Logged(() =>
            {
                PlatformSetUp.InitBillingSetting(); PlatformSetUp.InitBillingSetting(false);
                // Every PRODUCT_ID is bought in enum order. The expected lines show that order as
                // 100, 3000, 500 and 1000.
                foreach (PlatformSetUp.PRODUCT_ID id in Enum.GetValues(typeof(PlatformSetUp.PRODUCT_ID))) PlatformSetUp.PurchaseChapture(id);
            }, false);
            Assert.True(GoogleIAB.PublicKey == PlatformSetUp.OBVOVIK_APPLICATION_PUBLICKEY && GoogleIAB.Logging && GoogleIAB.AutoVerifySignatures);
            // The billing lines appear with F_Debug off, and only one inventory line is expected
            // for the two InitBillingSetting calls.
            Assert.Equal("GoogleIAB: inventory of " + string.Join(",", PlatformSetUp.ProductIDList) + ": owns 0" + NL
                + string.Concat(new[] { 100, 3000, 500, 1000 }.Select(n => "GoogleIAB: purchase of gold_add_" + n + " failed: no store" + NL)), billing);
            Assert.Empty(GoogleIAB.OwnedProducts);

            Action log = () => { PlatformSetUp.DebugLogDisp("a"); PlatformSetUp.DebugLogDispError("b"); };
            Assert.Equal("", Logged(log, false));
            // The debug log writes only while F_Debug is on, and the error variant prefixes
            // "Error: ".
            Assert.Equal("a" + NL + "Error: b" + NL, Logged(log, true));
        }
        finally
        {
            // The platform, recorded calls and billing settings are all static, so they are reset
            // for the tests that follow.
            Application.platform = RuntimePlatform.LinuxPlayer;
            AndroidJavaObject.Calls.Clear();
            GoogleIAB.init(null); GoogleIAB.enableLogging(false); GoogleIAB.setAutoVerifySignatures(false);
        }
    }
}
