/*
 * Builds, in code, the object trees of Edison's world menu and of one level for tests, and returns
 * the components a test drives through the Menu and Level holders. Both builders follow one order.
 * They make an inactive root and an inactive Prefabs branch for templates, create children through
 * the SceneParts helpers and set their inspector fields, then activate the root and run one
 * UnityHost frame. LevelScene hands Edison, the UI and the enemy to private builders that write
 * straight into the Level it returns. Every gameplay object it makes is a box trigger placed along
 * x over a single floor.
 */
using System;
using Norlera.Controller;
using UnityEngine;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>
    /// Edison's scenes as they hold their objects: the world menu (ED_LevelSelection) and a level (ED_W*_0*, or
    /// ED_Tutorial). Each builds its objects inactive, sets the inspector fields, then activates them.
    /// </summary>
    public static class EdisonScenes
    {
        /// <summary>The world menu's objects a test or runner drives.</summary>
        public class Menu
        {
            public ED_MenuManager Manager;
            public ED_MenuCam Cam;
            public ED_WorldDetail Detail;
            public ED_UIMenuAction Back, Upgrades, Achievements, Tutorial;
            public ED_UIMenuAction[] Worlds;
            public BE_UIMenuDetailScreen UpgradesScreen, AchievementsScreen;
            public UIUpgrades UpgradeList;
            public Transform Leds;
            /// <summary>
            /// Read fresh on every access. Level buttons exist only after the world detail has made
            /// them from its prefab, and GetComponentsInChildren without its includeInactive flag
            /// skips any button under an inactive object.
            /// </summary>
            public ED_UIMenuLevel[] LevelButtons { get { return Detail.GetComponentsInChildren<ED_UIMenuLevel>(); } }
        }

        /// <summary>ED_LevelSelection: menu camera with its four targets, the three worlds, the world detail with its level button prefab, the 15 LEDs, the upgrades and achievements screens, the top buttons and Back.</summary>
        public static Menu LevelSelection()
        {
            MenuAudio();
            var m = new Menu();
            GameObject root = new GameObject("ED_LevelSelection");
            // Keeping the root inactive holds back Awake and OnEnable for every component added
            // below until the root is switched on at the end, so each component wakes with the
            // fields set here already in place.
            root.SetActive(false);
            GameObject prefabs = Node("Prefabs", root);
            // The Prefabs branch is inactive in its own right, so switching the root on later does
            // not wake the templates kept under it.
            prefabs.SetActive(false);

            m.Cam = Child<ED_MenuCam>("MenuCam", root);
            m.Cam.Targets = new Transform[4];
            // Four camera targets 20 units apart on x, all at z = -10: Target0 at x 0, Target1 at
            // 20, Target2 at 40 and Target3 at 60.
            for (int i = 0; i < 4; i++) (m.Cam.Targets[i] = Node("Target" + i, root).transform).position = new Vector3(20f * i, 0f, -10f);

            ED_MenuManager mm = m.Manager = root.AddComponent<ED_MenuManager>();
            mm.MenuCam = m.Cam;
            GameObject top = Node("TopButtons", root);
            mm.ButtonsTween = top.AddComponent<UITweenCaller>();
            top.AddComponent<TweenPosition>();
            m.Back = Action("BtnBack", top, ED_UIBtnType.Back);
            m.Upgrades = Action("BtnUpgrades", top, ED_UIBtnType.Upgrades);
            m.Achievements = Action("BtnAchievements", top, ED_UIBtnType.Achievements);
            // The manager gets the BoxColliders that Action put on the buttons, not the action
            // components: Back alone as the exit, then Upgrades and Achievements in that order.
            mm.ExitCollider = m.Back.collider;
            mm.TopButtonColliders = new[] { m.Upgrades.collider, m.Achievements.collider };

            GameObject worlds = Node("Worlds", root);
            mm.WorldBtnsTween = worlds.AddComponent<TweenPosition>();
            mm.WorldBtns = new ED_WorldButton[3];
            m.Worlds = new ED_UIMenuAction[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject w = Node("World" + (i + 1), worlds);
                // World1 + i is enum arithmetic, so world i gets the button type whose value lies
                // i steps after World1. The three world types must therefore follow World1 in
                // order.
                m.Worlds[i] = Action("Btn", w, ED_UIBtnType.World1 + i);
                Child<UILabel>("LblName", m.Worlds[i].gameObject);
                mm.WorldBtns[i] = w.AddComponent<ED_WorldButton>();
            }

            GameObject detail = Node("WorldDetail", root);
            GameObject title = Node("WorldTitle", detail);
            title.AddComponent<UIAnchor>();
            Localized("LblTitle", title);
            Child<UISprite>("SprtBg", title).gameObject.AddComponent<TweenPosition>();
            title.AddComponent<ED_WorldTitle>();
            m.Tutorial = Action("BtnTutorial", detail, ED_UIBtnType.Tutorial);
            // One ED_WorldDetail serves as both the test's handle and the manager's WorldDetail.
            m.Detail = mm.WorldDetail = detail.AddComponent<ED_WorldDetail>();
            m.Detail.WorldTitles = new[] { "ED_World1", "ED_World2", "ED_World3" };
            // Two sets of five button targets, Target0 to Target4 and TargetW10 to TargetW14, each
            // spaced 100 units apart in local x.
            m.Detail.ButtonTargets = Targets(detail, "Target");
            m.Detail.ButtonTargetsW1 = Targets(detail, "TargetW1");
            m.Detail.BtnTutorial = m.Tutorial.gameObject;
            // The level button template sits under the inactive Prefabs branch, so the template
            // itself never wakes.
            m.Detail.MenuLevelButtonPrefab = LevelButton(prefabs);

            GameObject screens = Node("DetailScreens", root);
            mm.DetailScreens = screens.transform;
            m.AchievementsScreen = Child<BE_UIMenuDetailScreen>("Achievements", screens);
            m.AchievementsScreen.Type = BE_MenuDetailScreens.Achievements;
            m.UpgradesScreen = Child<BE_UIMenuDetailScreen>("Upgrades", screens);
            m.UpgradesScreen.Type = BE_MenuDetailScreens.Upgrades;
            m.UpgradeList = SceneParts.Upgrades(m.UpgradesScreen.gameObject, 3);
            mm.Achievements = m.AchievementsScreen.gameObject;

            // Fifteen LED slots, named with a two-digit index through ToString("00"): i = 1 gives
            // ED_LevelSelection_led01 and i = 15 gives ED_LevelSelection_led15. Each slot has an
            // ON and an OFF child.
            m.Leds = mm.LedParent = Node("Leds", root).transform;
            for (int i = 1; i <= 15; i++)
            {
                GameObject led = Node("ED_LevelSelection_led" + i.ToString("00"), m.Leds.gameObject);
                Node("ED_LevelSelection_ledON", led);
                Node("ED_LevelSelection_ledOFF", led);
            }
            root.SetActive(true);
            // One host frame after activation, so the new components have run their first frame
            // before the Menu is returned.
            UnityHost.Frame();
            return m;
        }

        /// <summary>
        /// Creates a named child with a BoxCollider and an ED_UIMenuAction of the given type. The
        /// manager and tests reach the collider through the action's collider property.
        /// </summary>
        static ED_UIMenuAction Action(string name, GameObject parent, ED_UIBtnType type)
        {
            GameObject go = Node(name, parent);
            go.AddComponent<BoxCollider>();
            ED_UIMenuAction a = go.AddComponent<ED_UIMenuAction>();
            a.Action = type;
            return a;
        }

        /// <summary>
        /// Five children named name0 to name4, placed by local position so they move with the
        /// parent: x = 0, 100, 200, 300 and 400.
        /// </summary>
        static Transform[] Targets(GameObject parent, string name)
        {
            var t = new Transform[5];
            for (int i = 0; i < 5; i++) (t[i] = Node(name + i, parent).transform).localPosition = new Vector3(100f * i, 0f, 0f);
            return t;
        }

        /// <summary>The level button prefab: its button, number, score, "new" label, lock and star.</summary>
        static GameObject LevelButton(GameObject prefabs)
        {
            GameObject b = Node("UIMenuLevel", prefabs);
            Button("Btn", b).gameObject.AddComponent<UIToggleButton>();
            Child<UILabel>("LblLevelNumber", b);
            Child<UILabel>("LblLevelScore", b);
            GameObject lblNew = Node("LblNewParent", b);
            lblNew.AddComponent<TweenScale>();
            Child<UILabel>("LblNew", lblNew);
            Child<UISprite>("Lock", b);
            Star("Star", b, EnchGameId.ED);
            b.AddComponent<ED_UIMenuLevel>();
            return b;
        }

        /// <summary>A level's objects a test or runner drives.</summary>
        public class Level
        {
            public ED_Controller Controller;
            public ED_ScoreManager Score;
            public ED_Movement Edison;
            public Collider Body;                       // the gameplay trigger (tag Body)
            public ED_ImpactTrigger[] Parts;            // by PartHit
            public ED_UIController UI;
            public ED_UIHud Hud;
            public ED_UIPaused Pause;
            public ED_UIDied Died;
            public ED_UIVictory Victory;
            public ED_UITutorial Tutorial;
            public ED_TutorialTrigger TutorialTrigger;
            public ED_Led[] Leds;
            public ED_LedDouble DoubleLed;
            public ED_SlideBar SlideBar;
            public ED_Enemy Enemy;
            public ED_KillTrigger Kill;
            public ED_ElectricPod Pod;
            public ED_Gear Gear;
            public ED_SecretItem Secret;
            public ED_BonusMultiplier[] Multipliers;
            public ED_VZone Zone;
            public ED_UIGearCount GearCount;
            public UISessionAchievements Achievements;
            /// <summary>
            /// Indexes Parts by the part's integer value, the same slot the Edison builder filled.
            /// A value outside 0 to 4 throws.
            /// </summary>
            public Collider Part(ED_ImpactTrigger.PartHit p) { return Parts[(int)p].collider; }
            /// <summary>
            /// Looks the path up under the Victory screen. Transform.Find returns null for a
            /// missing path, and the GetComponent call then throws.
            /// </summary>
            public T Find<T>(string path) where T : Component { return Victory.transform.Find(path).GetComponent<T>(); }
        }

        /// <summary>
        /// A level (the tutorial when tutorial is set): the controller with its score managers, Edison with
        /// his parts, the camera and zone, the HUD and screens, the sounds, the session achievements, and on a
        /// floor along x the given LEDs (one unit apart from x = 3), a gear, a secret item, multipliers, a
        /// zone, a kill trigger, an electric pod and a patrolling enemy; with lights set, a double LED (x = 8)
        /// and a slide bar (x = 12) too; with the tutorial, its screens and trigger. BonusTime and GearChance
        /// are the level's inspector values.
        /// </summary>
        public static Level LevelScene(int leds = 3, float bonusTime = 60f, float gearChance = 0f, bool tutorial = false, bool lights = false)
        {
            var l = new Level();
            // The tutorial root is named ED_Tutorial and any other level ED_Level.
            GameObject root = new GameObject(tutorial ? "ED_Tutorial" : "ED_Level");
            root.SetActive(false);
            GameObject prefabs = Node("Prefabs", root);
            prefabs.SetActive(false);

            GameObject game = Node("GameController", root);
            l.Controller = game.AddComponent<ED_Controller>();
            // The inspector values are set while the root is still inactive, so they are in place
            // when the controller wakes.
            l.Controller.BonusTime = bonusTime;
            l.Controller.GearChance = gearChance;
            l.Controller.IsTutorial = tutorial;
            l.Score = game.AddComponent<ED_ScoreManager>();
            ED_ScoreFeedbackManager feedback = game.AddComponent<ED_ScoreFeedbackManager>();
            feedback.ScoreFeedbackPrefab = ScoreFeedback(prefabs);
            feedback.PoolSize = 12;         // the chain of 3 and the popups still fading out (1.5 s)

            // Fill gives both audio managers a new, clipless AudioData in each of their AudioData
            // fields.
            Fill(Child<ED_AudioManager>("ED_AudioManager", root));
            Fill(Child<VictoryAudioManager>("VictoryAudioManager", root));
            l.Achievements = SessionAchievements(root);

            GameObject cam = Node("Main Camera", root);
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0f, 0f, -10f);
            Camera c = cam.AddComponent<Camera>();
            // An orthographic size of 5 shows 10 units vertically, y from -5 to 5 around the
            // camera's y = 0. That takes in the floor top at y = 0 and the objects at y = 1 and y
            // = 3.
            c.orthographic = true;
            c.orthographicSize = 5f;
            cam.AddComponent<ED_Camera>();
            GameObject uiCam = Node("UI Camera", root);
            // The UI camera sits at y = 500, far outside the gameplay camera's 10-unit view.
            uiCam.transform.position = new Vector3(0f, 500f, -10f);
            uiCam.AddComponent<Camera>().orthographic = true;
            uiCam.AddComponent<UICamera>();
            ED_ZoneBuilder zone = Child<ED_ZoneBuilder>("ZoneBuilder", root);
            zone.Width = 40;
            zone.Height = 20;
            l.Zone = Child<ED_VZone>("ED_VZone_00", zone.gameObject);

            ED_SpawnPoint spawn = Child<ED_SpawnPoint>("SpawnPoint", root);
            // The spawn point sits half a unit above y = 0, the floor's top face.
            spawn.transform.position = new Vector3(0f, 0.5f, 0f);
            spawn.PSAppear = Child<ParticleSystem>("PSAppear", spawn.gameObject);
            Child<ED_Hotspot>("Hotspot", root);
            // Find("Hotspot") succeeds because the Child call just above made an object named
            // Hotspot under root.
            Child<MeshRenderer>("Marker", root.transform.Find("Hotspot").gameObject);

            // Edison and the UI are built before the level objects, and both builders store their
            // components straight into l.
            Edison(l, root);
            BuildUI(l, root, tutorial);

            GameObject floor = Node("Floor", root);
            // The floor is centred at x = 20 and is 60 wide, so it spans x -10 to 50. With centre
            // -0.5 and height 1, its top is at y = 0. Every trigger below lies between x = 2 and x
            // = 35.
            floor.transform.position = new Vector3(20f, -0.5f, 0f);
            floor.AddComponent<BoxCollider>().size = new Vector3(60f, 1f, 4f);
            l.Leds = new ED_Led[leds];
            for (int i = 0; i < leds; i++)
            {
                // LED i sits at x = 3 + i, y = 1, so the default 3 LEDs sit at x 3, 4 and 5. With
                // more than 5 LEDs and lights set, LED 5 shares x = 8 with the double LED.
                GameObject led = Trigger("ED_Led" + i, root, 3f + i, 1f);
                Node("ed_led_ON", led).AddComponent<MeshRenderer>();
                Node("ed_led_OFF", led).AddComponent<MeshRenderer>();
                Child<ParticleSystem>("PSOn", led);
                led.AddComponent<ED_LightCount>();
                l.Leds[i] = led.AddComponent<ED_Led>();
            }
            // Without lights, DoubleLed and SlideBar stay null in the returned Level.
            if (lights)
            {
                GameObject dbl = Trigger("ED_LedDouble", root, 8f, 1f);
                foreach (string n in new[] { "ed_doubleLed_OFF", "ed_doubleLed_HALF", "ed_doubleLed_ON" }) Node(n, dbl).AddComponent<MeshRenderer>();
                Child<ParticleSystem>("PSOn1", dbl);
                Child<ParticleSystem>("PSOn2", dbl);
                dbl.AddComponent<ED_LightCount>();
                l.DoubleLed = dbl.AddComponent<ED_LedDouble>();
                GameObject bar = Trigger("ED_SlideBar", root, 12f, 1f);
                bar.AddComponent<ED_LightCount>();
                l.SlideBar = bar.AddComponent<ED_SlideBar>();
                l.SlideBar.BarLight = Child<MeshRenderer>("BarLight", bar);
                // The slide bar's light gets its own new material and an empty mesh, so it has
                // something to render with.
                l.SlideBar.BarLight.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
                l.SlideBar.BarLight.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            }
            Enemy(l, root);
            // The rest of the course lies further along x: the enemy patrols x 14 to 18 at y 3,
            // the gear is at 20, the secret at 21, the multipliers at 22 to 25, the kill trigger
            // at 30 and the pod at 35.
            l.Kill = Trigger("KillTrigger", root, 30f, 1f).AddComponent<ED_KillTrigger>();
            GameObject pod = Trigger("ED_ElectricPod", root, 35f, 1f);
            foreach (string n in new[] { "ed_ElectricPod_UP_ON", "ed_ElectricPod_DOWN_ON", "ed_ElectricPod_UP_OFF", "ed_ElectricPod_DOWN_OFF" }) Node(n, pod);
            pod.AddComponent<AudioSource>();
            // The pod timing starts with an empty array of toggle waits.
            pod.AddComponent<ED_ElectricPodTiming>().ToggleWaitEntries = new float[0];
            l.Pod = pod.GetComponent<ED_ElectricPod>();
            GameObject gear = Trigger("ED_Gear", root, 20f, 1f);
            Child<ParticleSystem>("PSPickup", gear);
            Node("Visual", gear);
            l.Gear = gear.AddComponent<ED_Gear>();
            GameObject secret = Trigger("ED_SecretItem", root, 21f, 1f);
            Child<ParticleSystem>("PSPickup", secret);
            Node("ED_Bonus", secret);
            l.Secret = secret.AddComponent<ED_SecretItem>();
            // Four multipliers, one unit apart from x = 22. Each has a Visual array holding its
            // one Visual child.
            l.Multipliers = new ED_BonusMultiplier[4];
            for (int i = 0; i < 4; i++)
            {
                GameObject mult = Trigger("ED_BonusMultiplier" + i, root, 22f + i, 1f);
                Child<ParticleSystem>("PSPickup", mult);
                l.Multipliers[i] = mult.AddComponent<ED_BonusMultiplier>();
                l.Multipliers[i].Visual = new[] { Node("Visual", mult) };
            }
            if (tutorial)
            {
                GameObject tut = Node("UITutorial", root);
                l.Tutorial = tut.AddComponent<ED_UITutorial>();
                // Nine tutorial screens, Screen1 to Screen9, stored at array indices 0 to 8.
                l.Tutorial.Screens = new GameObject[9];
                for (int i = 0; i < 9; i++) l.Tutorial.Screens[i] = Node("Screen" + (i + 1), tut);
                // The tutorial trigger at x = 2 lies between the spawn at x = 0 and the first LED
                // at x = 3.
                l.TutorialTrigger = Trigger("ED_TutorialTrigger1", root, 2f, 1f).AddComponent<ED_TutorialTrigger>();
            }
            root.SetActive(true);
            UnityHost.Frame();
            return l;
        }

        /// <summary>
        /// Creates a named child at world position (x, y, 0) with a trigger BoxCollider. Most level
        /// objects start here and then add their own component.
        /// </summary>
        static GameObject Trigger(string name, GameObject parent, float x, float y)
        {
            GameObject go = Node(name, parent);
            go.transform.position = new Vector3(x, y, 0f);
            go.AddComponent<BoxCollider>().isTrigger = true;
            return go;
        }

        /// <summary>An enemy patrolling between two waypoints above the floor, moved by its nav agent.</summary>
        static void Enemy(Level l, GameObject root)
        {
            GameObject group = Node("ED_EnemyGroup", root);
            GameObject ways = Node("Waypoints", group);
            // Two waypoints, W0 at (14, 3) and W1 at (18, 3), four units apart. The enemy trigger
            // starts on W0.
            Node("W0", ways).transform.position = new Vector3(14f, 3f, 0f);
            Node("W1", ways).transform.position = new Vector3(18f, 3f, 0f);
            ED_EnemyAgent agent = Child<ED_EnemyAgent>("EnemyAgent", group);
            // The NavMeshAgent lives on the separate EnemyAgent object, and the enemy reaches it
            // through its Agent field.
            agent.Agent = agent.gameObject.AddComponent<NavMeshAgent>();
            GameObject enemy = Trigger("ED_Enemy", group, 14f, 3f);
            Child<Animation>("Mesh", enemy);
            l.Enemy = enemy.AddComponent<ED_Enemy>();
            l.Enemy.Agent = agent;
            l.Enemy.EnemyMaterial = new Material(Shader.Find("Unlit/Transparent"));
            // The enemy patrols at speed 2 and follows at speed 4, both with acceleration 8.
            l.Enemy.PatrolSpeed = new ED_AgentSpeed { Speed = 2f, Acceleration = 8f };
            l.Enemy.FollowSpeed = new ED_AgentSpeed { Speed = 4f, Acceleration = 8f };
        }

        /// <summary>Every sound the inspector holds (AudioData fields), each without a clip.</summary>
        static void Fill(MonoBehaviour audio)
        {
            // Uses reflection over the public fields of the object's concrete type. Only fields
            // typed exactly AudioData are set, each to its own new instance. A subtype field or a
            // list of AudioData is left as it was.
            foreach (var f in audio.GetType().GetFields())
                if (f.FieldType == typeof(AudioData)) f.SetValue(audio, new AudioData());
        }

        /// <summary>The score popup prefab: TwnParent with its base and multiplier labels.</summary>
        static GameObject ScoreFeedback(GameObject prefabs)
        {
            GameObject p = Node("ScoreFeedback", prefabs);
            GameObject twn = Node("TwnParent", p);
            twn.AddComponent<TweenScale>();
            Child<UILabel>("LblBase", twn);
            Child<UILabel>("LblMult", twn);
            p.AddComponent<ED_ScoreFeedback>();
            return p;
        }

        /// <summary>Edison: the character controller, animations, input, and his mesh with particles, gameplay trigger, impact triggers and ragdoll bodies.</summary>
        static void Edison(Level l, GameObject root)
        {
            GameObject ed = Node("Edison", root);
            // Edison and each impact part are tagged Player. Only the gameplay trigger carries the
            // Body tag.
            ed.tag = "Player";
            CharacterController cc = ed.AddComponent<CharacterController>();
            // The controller's centre is one unit up, with a radius of 0.4.
            cc.center = new Vector3(0f, 1f, 0f);
            cc.radius = 0.4f;
            GameObject mesh = Node("Mesh_Edison_Ragdoll", ed);
            Animation anim = mesh.AddComponent<Animation>();
            foreach (string n in Enum.GetNames(typeof(ED_Animations.AnimType))) anim.clip = new AnimationClip { name = n, length = 1f };
            Child<ParticleSystem>("PSHit", mesh);
            Child<ParticleSystem>("PSRun", mesh);
            // The gameplay trigger, the impact parts and the ragdoll bodies all hang under
            // Character1_Reference inside the mesh.
            GameObject bones = Node("Character1_Reference", mesh);
            GameObject trigger = Node("GameplayTrigger", bones);
            trigger.tag = "Body";
            (l.Body = trigger.AddComponent<BoxCollider>()).isTrigger = true;
            // Five slots indexed by each PartHit's integer value. This works only while PartHit's
            // values run from 0 to 4, which Level.Part also relies on.
            l.Parts = new ED_ImpactTrigger[5];
            foreach (ED_ImpactTrigger.PartHit p in Enum.GetValues(typeof(ED_ImpactTrigger.PartHit)))
            {
                GameObject part = Node("Impact" + p, bones);
                part.tag = "Player";
                part.AddComponent<BoxCollider>().isTrigger = true;
                l.Parts[(int)p] = part.AddComponent<ED_ImpactTrigger>();
                l.Parts[(int)p].Part = p;
            }
            // One head body and one foot body, each with a sphere collider. The foot is the only
            // entry in FeetRagdolls.
            Rigidbody head = Child<Rigidbody>("Head", bones), foot = Child<Rigidbody>("Foot", bones);
            head.gameObject.AddComponent<SphereCollider>();
            foot.gameObject.AddComponent<SphereCollider>();
            Child<ParticleSystem>("PSLand", ed);
            Child<ParticleSystem>("PSTurn", ed);
            ed.AddComponent<ED_Animations>().Target = mesh;
            ed.AddComponent<ED_InputKeyboard>();
            ed.AddComponent<ED_InputSwipe>();
            ed.AddComponent<ED_InputController>();
            l.Edison = ed.AddComponent<ED_Movement>();
            l.Edison.HeadRagdoll = head;
            l.Edison.FeetRagdolls = new[] { foot };
        }

        /// <summary>The HUD, intro, pause, died and victory screens, and the gear counter.</summary>
        static void BuildUI(Level l, GameObject root, bool tutorial)
        {
            GameObject ui = Node("UI Root", root);
            ED_UIHud hud = l.Hud = Child<ED_UIHud>("Hud", ui);
            hud.BtnPause = Button("BtnPause", hud.gameObject);
            hud.PauseTween = hud.BtnPause.gameObject.AddComponent<TweenPosition>();
            hud.SprtFade = Child<UISprite>("SprtFade", hud.gameObject);
            hud.FadeTween = hud.SprtFade.gameObject.AddComponent<TweenAlpha>();
            hud.LblScore = Child<UILabel>("LblScore", hud.gameObject);
            hud.LblTimeLeft = Child<UILabel>("LblTimeLeft", hud.gameObject);
            hud.ComboBar = Child<UIFilledSprite>("ComboBar", hud.gameObject).gameObject.AddComponent<ED_UIComboBar>();

            // The left side of the assignment runs first, so Intro already exists under ui when
            // Find looks it up to parent the title label.
            Child<ED_UIIntro>("Intro", ui).LblTitle = Child<UILabel>("LblTitle", ui.transform.Find("Intro").gameObject);

            ED_UIPaused pause = l.Pause = Child<ED_UIPaused>("Paused", ui);
            pause.BtnContinue = Button("BtnContinue", pause.gameObject).gameObject;
            pause.BtnRetry = Button("BtnRetry", pause.gameObject).gameObject;
            pause.BtnExit = Button("BtnExit", pause.gameObject).gameObject;
            pause.AudioToggle = Child<UIAudioToggle>("AudioToggle", pause.gameObject);
            pause.MusicToggle = Child<UIMusicToggle>("MusicToggle", pause.gameObject);

            ED_UIDied died = l.Died = Child<ED_UIDied>("Died", ui);
            died.LblCollected = Child<UILabel>("LblCollected", died.gameObject);
            died.BtnRetry = Button("BtnRetry", died.gameObject).gameObject;
            died.BtnExit = Button("BtnExit", died.gameObject).gameObject;

            GameObject v = Node("Victory", ui);
            GameObject next = Node("Next", v);
            Child<UISprite>("SprtNext", next);
            GameObject score = Node("GrpScore", v);
            // Five plain score labels go in GrpScore, followed by the localized LblTime.
            foreach (string n in new[] { "LblNumScore", "LblNumTime", "LblScore", "LblTotal", "LblNumTotal" }) Child<UILabel>(n, score);
            Localized("LblTime", score);
            Child<UILabel>("LblHighscoreOthers", Node("HighscoreOthersParent", v));
            GameObject stars = Node("Stars", v);
            Star("Star", stars, EnchGameId.ED);
            Node("Glow", stars);
            // The new-highscore animation gets a one-second clip named NewHighscore as its
            // default.
            Child<Animation>("NewHighscore", Node("AnchorRight", v)).clip = new AnimationClip { name = "NewHighscore", length = 1f };
            // ED_UIVictory is added only after all its children exist, and its buttons are set
            // right after. Its tutorial flag matches the level's.
            l.Victory = v.AddComponent<ED_UIVictory>();
            l.Victory.IsTutorial = tutorial;
            l.Victory.BtnNext = Button("BtnNext", next).gameObject;
            l.Victory.BtnRetry = Button("BtnRetry", v).gameObject;
            l.Victory.BtnExit = Button("BtnExit", v).gameObject;

            GameObject gears = Node("GearCount", ui);
            GameObject grp = Node("Grp", gears);
            Child<UILabel>("LblAmount", grp);
            Child<UISprite>("SprtGear", grp);
            l.GearCount = gears.AddComponent<ED_UIGearCount>();
            // The UI controller is added last, once the HUD and every screen exist under ui, and
            // it takes the same tutorial flag.
            l.UI = ui.AddComponent<ED_UIController>();
            l.UI.IsTutorial = tutorial;
        }
    }
}
