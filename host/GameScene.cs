// The scene and the prefabs, built in code: the Unity scene and prefab files are not written, so this builds the
// objects the scripts look up and bind, with the sizes and serialized values the game needs (screen 480 x 320,
// tiles of 32, the ground's top at y -128).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class GameScene
{
    /// <summary>
    /// Set by BuildScene and shared: System must be assigned before any CallButton runs, because
    /// each button's CallObject is read from it; TitleRoot and GameRoot are the two roots handed to
    /// SystemEngine.SceneRoot.
    /// </summary>
    public static GameObject System, TitleRoot, GameRoot;

    // A fresh engine with the scene loaded and the prefabs registered; frames are run by the caller.
    public static void Load()
    {
        Engine.Reset();
        // Prefabs are registered before the scene is built because BuildScene loads
        // Prefab/Effect/TransitionBlock through Resources.Load, which looks up registered prefabs
        // first and otherwise searches files, giving null when none matches.
        RegisterPrefabs();
        Engine.Load(BuildScene);
    }

    /// <summary>
    /// The parent is set before localPosition because the parent setter keeps the world position; x
    /// and y set afterwards are offsets from the parent, so a child at (0, -40) under a parent at
    /// (10, 0) with scale 1 ends at world (10, -40).
    /// </summary>
    static GameObject Obj(string name, Transform parent, float x = 0f, float y = 0f, int layer = 0)
    {
        GameObject g = new GameObject(name) { layer = layer };
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0f);
        return g;
    }

    /// <summary>
    /// The Renderer goes on the same object as the sprite, where Component.renderer finds it.
    /// </summary>
    static tk2dSprite Sprite(GameObject g)
    {
        g.AddComponent<Renderer>();
        return g.AddComponent<tk2dSprite>();
    }

    /// <summary>
    /// Centre and size are pixel offsets from the object's position; the depth is 32 for every box.
    /// </summary>
    static BoxCollider Box(GameObject g, float cx, float cy, float w, float h)
    {
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.center = new Vector3(cx, cy, 0f);
        box.size = new Vector3(w, h, 32f);
        return box;
    }

    static Rigidbody Body(GameObject g)
    {
        Rigidbody r = g.AddComponent<Rigidbody>();
        r.useGravity = false;
        return r;
    }

    static tk2dSpriteAnimator Animator(GameObject g, params (string name, float length, bool loop)[] clips)
    {
        tk2dSpriteAnimator a = g.AddComponent<tk2dSpriteAnimator>();
        a.clips = clips.Select(c => new tk2dSpriteAnimationClip { name = c.name, length = c.length, loop = c.loop }).ToArray();
        return a;
    }

    // A [SerializeField] private field, as the prefab file would hold it.
    static void Set(object target, string field, object value)
    {
        // GetField searches the runtime type with public and non-public instance flags; it does
        // not find a private field declared on a base class, and an unknown name gives null, so
        // SetValue then throws NullReferenceException.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
    }

    static void RegisterPrefabs()
    {
        // BuildScene hands this prefab to the transition effect as its BlockObj.
        Resources.RegisterPrefab("Prefab/Effect/TransitionBlock", () => { GameObject g = Obj("TransitionBlock", null); Sprite(g).color = Color.black; return g; });

        GameObject tips = Resources.RegisterPrefab("Prefab/Stage/TipCollection", () => Obj("TipCollection", null));
        tips.AddComponent<tk2dSpriteCollectionData>().spriteNames = new[] { "ground", "block", "grass" };
        // Every tip this builds points at the collection data of the one TipCollection prefab,
        // captured as tips, rather than a copy of its own.
        Func<GameObject> tip = () =>
        {
            GameObject g = Obj("Tip", null);
            Sprite(g).Collection = tips.GetComponent<tk2dSpriteCollectionData>();
            Box(g, 0f, 0f, 32f, 32f);
            return g;
        };
        // Both paths register the same builder, so the two kinds of tip are built alike.
        Resources.RegisterPrefab("Prefab/Stage/TestStageTip", tip);
        Resources.RegisterPrefab("Prefab/Stage/SentinelTip", tip);

        Resources.RegisterPrefab("Prefab/Characters/Player", () =>
        {
            GameObject g = Obj("Player", null);
            Sprite(g);
            Animator(g, ("Run", 0.5f, true));
            Body(g);
            Box(g, 0f, 1f, 24f, 30f); // inside the ground line and the forward line, which reach 2 px past it
            tk2dCC cc = g.AddComponent<tk2dCC>();
            // These values are written by field name, so renaming one of these fields in tk2dCC
            // makes the load throw.
            Set(cc, "v2LeftTop", new Vector2(0f, 0f));
            Set(cc, "v2RightBottom", new Vector2(14f, 16f));
            Set(cc, "JumpMaxCount", 2);
            Set(cc, "JumpCalculationType", tk2dCC.JUMPTYPE.FIXED_LENGTH);
            return g;
        });

        Resources.RegisterPrefab("Prefab/Characters/Bus", () =>
        {
            GameObject g = Obj("Bus", null);
            Sprite(g);
            // The box sits above the pivot: centre 40 with half-height 24 spans y 16 to 64.
            Box(g, 0f, 40f, 64f, 48f);
            g.AddComponent<GoalManager>();
            return g;
        });

        // The float parameters are the box's centre y, width and height; EnemyType is set on the
        // component once it is added.
        Func<string, EnemyManager.EnemyType_Tag, float, float, float, GameObject> enemy = (name, type, cy, w, h) =>
        {
            GameObject g = Obj(name, null);
            Sprite(g);
            Animator(g, ("Stay", 0.5f, true), ("Run", 0.5f, true));
            Box(g, 0f, cy, w, h);
            Body(g);
            g.AddComponent<EnemyManager>().EnemyType = type;
            return g;
        };
        // A zombie stands at the ground row's centre: its box starts at the ground's top.
        Resources.RegisterPrefab("Prefab/Characters/Zombi", () => enemy("Zombi", EnemyManager.EnemyType_Tag.Zombi, 48f, 16f, 64f));
        // Birds and moths hang below their pivot: centre -16 with half-height 24 spans y -40 to 8.
        Resources.RegisterPrefab("Prefab/Characters/Bird", () => enemy("Bird", EnemyManager.EnemyType_Tag.Bird, -16f, 24f, 48f));
        Resources.RegisterPrefab("Prefab/Characters/Moth", () => enemy("Moth", EnemyManager.EnemyType_Tag.Moth, -16f, 24f, 48f));

        Resources.RegisterPrefab("Prefab/Characters/House", () => { GameObject g = Obj("House", null); Sprite(g); return g; });
        Resources.RegisterPrefab("Prefab/Characters/BusStop", () => { GameObject g = Obj("BusStop", null); Sprite(g); return g; });
        Resources.RegisterPrefab("Prefab/Characters/MailBox", () =>
        {
            GameObject g = Obj("MailBox", null);
            Sprite(g);
            // The trigger box is on a child object on the StageLayer layer, not on the prefab's
            // root; centre 24 and size 16 span y 16 to 32.
            Box(Obj("MailBox", g.transform, 0f, 0f, LayerMask.NameToLayer("StageLayer")), 0f, 24f, 16f, 16f).isTrigger = true;
            return g;
        });
        Resources.RegisterPrefab("Prefab/Characters/Item_1", () =>
        {
            GameObject g = Obj("Item_1", null);
            Sprite(g);
            // Centre 32 and size 24 give a box from y 20 to 44.
            Box(g, 0f, 32f, 24f, 24f);
            g.AddComponent<MapTipManager>();
            g.AddComponent<ItemTipManager>().ItemNumber = 0;
            return g;
        });

        Resources.RegisterPrefab("Prefab/Stage/Kaiju", () =>
        {
            GameObject g = Obj("Kaiju", null);
            Sprite(g);
            CapsuleCollider capsule = g.AddComponent<CapsuleCollider>();
            capsule.center = new Vector3(0f, 40f, 0f);
            // Height 240 centred 40 up reaches from y -80 to 160; the radius of 80 makes the
            // capsule 160 wide.
            capsule.radius = 80f;
            capsule.height = 240f;
            Body(g).constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ; // its script moves it
            // BeamHit sits 80 px right of the kaiju, at the capsule's right edge, and is passed to
            // KaijuManager as BeamHitObj; Describe lists it while it is active.
            GameObject hit = Obj("BeamHit", g.transform, 80f, 0f);
            Sprite(hit);
            g.AddComponent<KaijuManager>().BeamHitObj = hit;
            return g;
        });
        Resources.RegisterPrefab("Prefab/Characters/HeroStartEffect", () =>
        {
            GameObject g = Obj("HeroStartEffect", null);
            Sprite(g);
            // Start loops and Roll plays once; Describe watches this effect under the name
            // HeroStartEffect(Clone).
            Animator(g, ("Start", 0.5f, true), ("Roll", 0.5f, false));
            g.AddComponent<HeroCreateManager>();
            return g;
        });
        Resources.RegisterPrefab("Prefab/Characters/HERO", () =>
        {
            GameObject g = Obj("HERO", null);
            Sprite(g);
            Animator(g, ("Start", 0.5f, true), ("Attack", 0.5f, true));
            HeroManager hero = g.AddComponent<HeroManager>();
            GameObject beam = Obj("Beam", g.transform);
            Sprite(beam);
            // Centre -300 and width 600 put the box from x -600 to 0, all to the HERO's left;
            // height 20 at centre 40 spans y 30 to 50.
            Box(beam, -300f, 40f, 600f, 20f); // over the player's head, where it meets the kaiju
            // The beam and the hero are linked both ways: BeamManager.HM points at the hero,
            // HeroManager.BeamTrs at the beam's transform.
            beam.AddComponent<BeamManager>().HM = hero;
            hero.BeamTrs = beam.transform;
            return g;
        });

        // Each iteration has its own se, so each builder keeps its own name: SE_Jump loads the
        // clip at Sound/SE/Jump.
        foreach (string se in new[] { "Button", "Jump", "GameOver", "GameClear" })
            Resources.RegisterPrefab("Sound/SE/SE_" + se, () =>
            {
                GameObject g = Obj("SE_" + se, null);
                g.AddComponent<AudioSource>();
                // No prefab is registered at that path, so Resources.Load falls back to a file
                // under the Resources root; SE stays null when no file matches or the file found
                // is not a .wav, since other files load as TextAsset.
                g.AddComponent<EffectSound>().SE = Resources.Load("Sound/SE/" + se) as AudioClip;
                return g;
            });
    }

    /// <summary>
    /// A bare button with no manager; CallButton and the jump button add the part that names what
    /// to call.
    /// </summary>
    static GameObject Button(string name, Transform parent, float x, float y)
    {
        GameObject g = Obj(name, parent, x, y);
        Sprite(g);
        g.AddComponent<tk2dButton>();
        return g;
    }

    /// <summary>
    /// Wires a tk2dBtnManager with Check_Pressed on to name function on the System object; a null
    /// arg sets f_NoArgument and leaves ScriptSwitchNum null, any other arg is stored there as a
    /// string, such as "2" for Infomation.
    /// </summary>
    static GameObject CallButton(string name, Transform parent, float x, float y, string function, string arg = null)
    {
        GameObject g = Button(name, parent, x, y);
        tk2dBtnManager m = g.AddComponent<tk2dBtnManager>();
        m.ButtonObj = g.GetComponent<tk2dButton>();
        m.Check_Pressed = true;
        // System must already be set here; BuildScene assigns it before the first CallButton.
        m.CallObject = System;
        m.strFunctionName = function;
        m.f_NoArgument = arg == null;
        m.ScriptSwitchNum = arg;
        return g;
    }

    static tk2dTextMesh Text(string name, Transform parent, float x, float y)
    {
        GameObject g = Obj(name, parent, x, y);
        g.AddComponent<Renderer>();
        return g.AddComponent<tk2dTextMesh>();
    }

    static void BuildScene()
    {
        GameObject camera = Obj("Main Camera", null);
        // The tag lets Camera.mainCamera, which returns the first active camera tagged MainCamera,
        // find this one.
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();

        System = Obj("SystemEngine", null);
        System.tag = "SoundManager";
        // All the managers sit on this one object, so a message sent to it reaches each of them:
        // SendMessage calls the method on every MonoBehaviour of the object.
        SystemEngine system = System.AddComponent<SystemEngine>();
        System.AddComponent<GameEngine>();
        System.AddComponent<SoundManager>();
        TitleManager title = System.AddComponent<TitleManager>();
        GameMainManager game = System.AddComponent<GameMainManager>();
        tk2dEffectManager fade = System.AddComponent<tk2dEffectManager>();
        fade.FadeObj = Obj("Fade", System.transform);
        fade.FadeObj.AddComponent<tk2dSlicedSprite>();
        tk2dTransitionEffect transition = System.AddComponent<tk2dTransitionEffect>();
        // (-240, 160) is the top-left corner of a 480 x 320 screen centred on the origin.
        transition.TrsParent = Obj("Transition", System.transform, -240f, 160f).transform;
        transition.BlockObj = Resources.Load("Prefab/Effect/TransitionBlock") as GameObject;
        system.FadeEffect = fade;
        system.TransitionEffect = transition;

        // The title.
        TitleRoot = Obj("TitleRoot", null);
        Transform titleScene = Obj("TitleScene", TitleRoot.transform).transform;
        // OnEvent gets the strings 0 to 6, 3 being the BackTitle of the about and select scenes;
        // Select shares About's spot at (0, -40), as does SelectFillter.
        CallButton("START", titleScene, 0f, 0f, "OnEvent", "0");
        CallButton("About", titleScene, 0f, -40f, "OnEvent", "1");
        CallButton("Infomation", titleScene, 0f, -80f, "OnEvent", "2");
        CallButton("TWITTER", titleScene, -60f, -120f, "OnEvent", "4");
        CallButton("LINE", titleScene, 60f, -120f, "OnEvent", "5");
        CallButton("Select", titleScene, 0f, -40f, "OnEvent", "6");
        GameObject fillter = Obj("SelectFillter", titleScene, 0f, -40f);
        Sprite(fillter);
        Transform about = Obj("AboutScene", TitleRoot.transform).transform;
        CallButton("BackTitle", about, 0f, -120f, "OnEvent", "3");
        Transform select = Obj("SelectScene", TitleRoot.transform).transform;
        CallButton("BackTitle", select, 0f, -120f, "OnEvent", "3");
        title.TitleSceneObj = titleScene.gameObject;
        title.AboutSceneObj = about.gameObject;
        title.SelectSceneObj = select.gameObject;
        title.SelectFillterObj = fillter;
        // Stage buttons sit at x = -150 + 100 i, so -150, -50, 50 and 150; Stage1 sends "0" and
        // Stage4 sends "3".
        title.SelectBtnObj = Enumerable.Range(0, 4).Select(i => CallButton("Stage" + (i + 1), select, -150f + 100f * i, 0f, "OnSelectStage", "" + i)).ToArray();

        // The game: the layers, the controls and the result windows.
        GameRoot = Obj("GameRoot", null);
        Transform root = GameRoot.transform;
        // MapManager sits on StageLayer, whose x Describe reports as map x.
        GameObject stage = Obj("StageLayer", root, 0f, 0f, LayerMask.NameToLayer("StageLayer"));
        MapManager map = stage.AddComponent<MapManager>();
        Transform layout = Obj("LayoutLayer", root).transform;
        Obj("PlayerLayer", root, 0f, 0f, LayerMask.NameToLayer("PlayerLayer"));
        Obj("EnemyLayer", root, 0f, 0f, LayerMask.NameToLayer("EnemyLayer"));
        Transform bg = Obj("BGLayer", root).transform;
        map.BGObj = new GameObject[4];
        map.StageCloud = new CloudManager[4];
        // Index i gets BG(i+1) and Cloud(i+1); each cloud starts at (100, 120) with SpeedRate 20
        // and bounds -300 to 300.
        for (int i = 0; i < 4; i++)
        {
            map.BGObj[i] = Obj("BG" + (i + 1), bg);
            Sprite(map.BGObj[i]);
            GameObject cloud = Obj("Cloud" + (i + 1), bg, 100f, 120f);
            Sprite(cloud);
            CloudManager c = map.StageCloud[i] = cloud.AddComponent<CloudManager>();
            c.SpeedRate = 20f; c.MinX = -300f; c.MaxX = 300f;
        }

        game.PhaseRoot = new[] { GameRoot };
        GameObject jump = Button("Jump", layout, 200f, -130f);
        tk2dBtnManagerEx jumpManager = jump.AddComponent<tk2dBtnManagerEx>();
        jumpManager.ButtonObj = jump.GetComponent<tk2dButton>();
        jumpManager.Check_Down = true;
        jumpManager.FunctionName = "OnJump";
        // The chained assignment sets all four no-argument flags to true.
        jumpManager.NoArgument = jumpManager.OnDown_NoArgument = jumpManager.OnUp_NoArgument = jumpManager.OnAuteFire_NoArgument = true;
        jumpManager.OnDown_FunctionName = "OnJumpBtnDown";
        jumpManager.OnUp_FunctionName = "OnJumpBtnUp";
        jumpManager.OnAuteFire_FunctionName = "OnJumpBtnAutoFire";
        game.JumpButton = jumpManager;
        // The two counters sit 200 px either side of centre, 140 up; the gauge is at -100, beside
        // CountDown.
        game.CountDownText = Text("CountDown", layout, -200f, 140f);
        game.CountUpText = Text("CountUp", layout, 200f, 140f);
        GameObject gauge = Obj("MeterGauge", layout, -100f, 140f);
        Sprite(gauge);
        game.trsMeterGauge = gauge.transform;

        Transform over = Obj("GameOverWindow", root).transform;
        CallButton("Retry", over, -60f, -60f, "OnRetry");
        CallButton("BackTitle", over, 60f, -60f, "OnBackTilte");
        Transform clear = Obj("GameClearWindow", root).transform;
        // Both windows have buttons named Retry and BackTitle; Tap takes the first active one by
        // name, so while one window is hidden only the other's button can be hit.
        CallButton("Retry", clear, -120f, -60f, "OnRetry");
        CallButton("NextStage", clear, 0f, -60f, "OnNextStage");
        CallButton("BackTitle", clear, 120f, -60f, "OnBackTilte");
        CallButton("Twitter", clear, -60f, -110f, "OnTwitterBtn");
        CallButton("LINE", clear, 60f, -110f, "OnLINEBtn");
        // The filter lies over the NextStage button, both at (0, -60).
        GameObject nextFillter = Obj("NextStageFillter", clear, 0f, -60f);
        Sprite(nextFillter);
        game.GameOverWindow = over.gameObject;
        game.GameClearWindow = clear.gameObject;
        game.NextStageFillter = nextFillter;
        game.ResultClearTimeText = Text("ResultClearTimeText", clear, 0f, 0f);

        // Both roots wait hidden: the start's first scene change shows the title.
        system.SceneRoot = new[] { TitleRoot, GameRoot };
        // The deactivation is recursive because Find and FindObjectsOfType check each object's own
        // active flag, not its parents'; hiding only the roots would leave their buttons and texts
        // findable by Tap and Describe.
        TitleRoot.SetActiveRecursively(false);
        GameRoot.SetActiveRecursively(false);
    }

    // Taps the active button of that name: the finger comes down, stays a frame and leaves.
    public static bool Tap(string name)
    {
        // Takes the first active tk2dButton whose object has the name; false when none, as for a
        // name in a hidden window.
        tk2dButton b = ActiveComponents<tk2dButton>().FirstOrDefault(c => c.name == name);
        if (b == null) return false;
        b.TouchDown();
        Engine.Frame();
        b.TouchUp();
        return true;
    }

    /// <summary>
    /// Describe lists these names in this order, each only while an active object of that name
    /// exists.
    /// </summary>
    static readonly string[] Shown = { "TitleScene", "SelectFillter", "AboutScene", "SelectScene", "Stage1", "Stage2", "Stage3", "Stage4",
        "GameRoot", "GameOverWindow", "GameClearWindow", "NextStageFillter", "Kaiju", "BeamHit", "HeroStartEffect(Clone)", "HERO", "Beam" };

    static IEnumerable<T> ActiveComponents<T>() where T : Component
    {
        // Only components that are not destroyed and whose own object is active come back, as
        // FindObjectsOfType filters them.
        return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>();
    }

    // One line of what the screen shows.
    public static string Describe()
    {
        List<string> parts = new List<string>();
        parts.Add("shown: " + string.Join(" ", Shown.Where(n => GameObject.Find(n) != null)));
        // Each active text mesh adds its object name and committed text.
        foreach (tk2dTextMesh t in ActiveComponents<tk2dTextMesh>()) parts.Add(t.name + " " + t.CommittedText);
        parts.Add("state " + SystemEngine.Instance.ProgressStateNumber);
        GameObject player = GameObject.Find("Player");
        // Local x with one decimal, so 12.34 prints as 12.3.
        if (player != null) parts.Add("player x " + player.transform.localPosition.x.ToString("0.0"));
        GameObject stage = GameObject.Find("StageLayer");
        if (stage != null) parts.Add("map x " + stage.transform.localPosition.x.ToString("0.0"));
        // The parts are joined with " | " into the one line Program prints.
        return string.Join(" | ", parts);
    }
}
