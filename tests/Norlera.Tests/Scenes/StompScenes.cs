/*
 * Builds Stomp's menu and level scenes for tests from the shared SceneParts helpers, imported with
 * using static. StompMenu and StompLevel each create one root, wire every component's inspector
 * fields while that root is inactive, and hand the objects a test needs back in a Menu or Level
 * holder. Ball, HelperPrefab, Card, Trigger and BallLayer build the parts the level reuses.
 * EnterLevel ties the steps together: it selects a level in the profile's StompController, loads
 * its scene through GL_Loading, plays the loading scene with PassLoading and only then calls
 * StompLevel. EnterLevel needs the boot objects, such as those BootWithProfile creates, to exist
 * first.
 */
using Norlera.Controller;
using UnityEngine;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>
    /// Stomp's scenes as they hold their objects: the menu ST_Menu and a level ST_W{w}_0{l}. Each builds its
    /// objects inactive, sets the inspector fields, activates them and runs one frame for their Start.
    /// </summary>
    public static class StompScenes
    {
        /// <summary>The ST_Menu objects a test presses or reads.</summary>
        public class Menu
        {
            public ST_MenuManager Manager;
            public ST_UIMenuAction Back, Prev, Next, Upgrades, Achievements;
            public GameObject UpgradesScreen, AchievementsScreen;
            public UIUpgrades UpgradeList;
            /// <summary>
            /// ST_UIMenuLevel.World and Number are zero-based, so world 1, level 2 sits at index 1
            /// * 5 + 2 = 7.
            /// </summary>
            public ST_UIMenuLevel[] Levels;     // world-major, 3 x 5
        }

        /// <summary>
        /// The sprite, the UIButtonEvent and the ST_UIMenuAction share one object, so Click on the
        /// returned action sends OnPress and OnClick to that object.
        /// </summary>
        static ST_UIMenuAction MenuAction(string name, GameObject parent, ST_UIBtnType action)
        {
            UIButtonEvent button = Button(name, parent);
            ST_UIMenuAction a = button.gameObject.AddComponent<ST_UIMenuAction>();
            a.Action = action;
            return a;
        }

        /// <summary>ST_Menu: the menu sounds, the three world pages of five level buttons, prev/next/back, and the
        /// upgrades and achievements detail screens.</summary>
        public static Menu StompMenu()
        {
            // MenuAudio activates its own object before returning, so the menu sounds are already
            // awake when the menu root is activated at the end.
            MenuAudio();
            var m = new Menu();
            GameObject root = new GameObject("UI Root");
            root.SetActive(false);
            m.Manager = root.AddComponent<ST_MenuManager>();
            GameObject buttons = Node("Buttons", root);
            buttons.AddComponent<TweenPosition>();
            m.Manager.ButtonsTween = buttons.AddComponent<UITweenCaller>();
            m.Back = MenuAction("BtnBack", buttons, ST_UIBtnType.Back);
            // The collider must exist before the next line, because Component.collider is null
            // when the object has no collider.
            m.Back.gameObject.AddComponent<BoxCollider>();
            m.Manager.ExitCollider = m.Back.collider;
            m.Prev = MenuAction("BtnPrev", buttons, ST_UIBtnType.Prev);
            m.Next = MenuAction("BtnNext", buttons, ST_UIBtnType.Next);
            m.Upgrades = MenuAction("BtnUpgrades", buttons, ST_UIBtnType.Upgrades);
            m.Achievements = MenuAction("BtnAchievements", buttons, ST_UIBtnType.Achievements);
            m.Manager.BtnPrev = m.Prev.gameObject;
            m.Manager.BtnNext = m.Next.gameObject;
            // Only the Buttons group is listed; the world pages and detail screens are not.
            m.Manager.HideOnLoad = new[] { buttons };

            // Sizing from the StompController constants keeps the pages and the Levels array in
            // step with the data's world and level counts.
            m.Manager.Worlds = new GameObject[StompController.NumWorlds];
            m.Levels = new ST_UIMenuLevel[StompController.NumWorlds * StompController.NumLevelsPerWorld];
            for (int w = 0; w < StompController.NumWorlds; w++)
            {
                // Object names are one-based, World1 and Level1, while the World and Number fields
                // stay zero-based.
                m.Manager.Worlds[w] = Node("World" + (w + 1), root);
                for (int l = 0; l < StompController.NumLevelsPerWorld; l++)
                {
                    GameObject level = Node("Level" + (l + 1), m.Manager.Worlds[w]);
                    ST_UIMenuLevel button = m.Levels[w * StompController.NumLevelsPerWorld + l] = level.AddComponent<ST_UIMenuLevel>();
                    button.World = w;
                    button.Number = l;
                    button.Button = Button("Btn", level);
                    button.Toggle = button.Button.gameObject.AddComponent<UIToggleButton>();
                    button.LblLevelNumber = Child<UILabel>("LblLevelNumber", level);
                    button.LblLevelScore = Child<UILabel>("LblLevelScore", level);
                    button.Lock = Child<UISprite>("Lock", level);
                    // The star is bound to Stomp's game id, so it shows Stomp's results.
                    button.Star = Star("Star", level, EnchGameId.ST);
                }
            }

            // The manager receives only the parent transform; each screen under it is typed by its
            // BE_UIMenuDetailScreen.
            GameObject details = Node("DetailScreens", root);
            m.Manager.DetailScreens = details.transform;
            m.AchievementsScreen = Node("Achievements", details);
            m.AchievementsScreen.AddComponent<TweenPosition>();
            m.AchievementsScreen.AddComponent<BE_UIMenuDetailScreen>().Type = BE_MenuDetailScreens.Achievements;
            m.UpgradesScreen = Node("Upgrades", details);
            m.UpgradesScreen.AddComponent<TweenPosition>();
            m.UpgradesScreen.AddComponent<BE_UIMenuDetailScreen>().Type = BE_MenuDetailScreens.Upgrades;
            // Upgrades records the screen's activeSelf, which is true, and restores it. The list
            // therefore wakes with the menu root, and its Start reads the upgrades in the frame
            // below.
            m.UpgradeList = SceneParts.Upgrades(m.UpgradesScreen, 3);

            root.SetActive(true);
            // After this frame Start has run on every menu object, so the returned buttons can be
            // clicked at once.
            UnityHost.Frame();
            return m;
        }

        /// <summary>The objects of a Stomp level a test feeds or reads.</summary>
        public class Level
        {
            public ST_Controller Controller;
            public ST_UIHud Hud;
            public ST_UIScreens Screens;
            public ST_MainBall MainBall;
            public Collider Ball;                       // the yellow ball's collider, as contacts report it
            public ST_AudioManager Audio;
            public ST_Checkpoint[] Checkpoints;         // the start and one further on
            public ST_Candy[] Candies;                  // two small, one big
            public ST_Gear Gear;
            public ST_Goal Goal;
            public ST_KillTrigger Kill;
            public ST_FlowControl Mover;
            /// <summary>
            /// These are the spawn cards at x = -10 and x = -20, which emit blue and red helper
            /// balls.
            /// </summary>
            public ST_SpawnBall BlueCard, RedCard;
            /// <summary>
            /// Index i of this array matches ST_UIBallCrush.Index, from 0 to 2.
            /// </summary>
            public ST_UIBallCrush[] CrushButtons;
            public ST_TipTrigger Tip;
            public UISessionAchievements Achievements;
            public PhysicsManager Physics;

            /// <summary>
            /// The name may be a slash path. A missing child makes FindChild return null, and the
            /// GetComponent call then throws.
            /// </summary>
            public UIButtonEvent Btn(Component screen, string name) { return screen.transform.FindChild(name).GetComponent<UIButtonEvent>(); }
            /// <summary>
            /// This path follows the GrpScore/LblNumScore objects built under Victory, and it is
            /// looked up again on each read.
            /// </summary>
            public UILabel Score { get { return Screens.VictoryScreen.transform.FindChild("GrpScore/LblNumScore").GetComponent<UILabel>(); } }
            /// <summary>
            /// This points to the star built under Victory's Stars group, with its TweenScale.
            /// </summary>
            public UIStar VictoryStar { get { return Screens.VictoryScreen.transform.FindChild("Stars/Star").GetComponent<UIStar>(); } }
        }

        static ParticleSystem Particles(string name, GameObject parent) { return Child<ParticleSystem>(name, parent); }

        /// <summary>
        /// The collider and TriggerUpwards share the new object. Only TriggerUpwards is returned,
        /// and its gameObject reaches the collider.
        /// </summary>
        static TriggerUpwards Trigger(string name, GameObject parent, bool sphere)
        {
            GameObject go = Node(name, parent);
            Collider c = sphere ? (Collider)go.AddComponent<SphereCollider>() : go.AddComponent<BoxCollider>();
            c.isTrigger = true;
            return go.AddComponent<TriggerUpwards>();
        }

        /// <summary>A ball as its prefab holds it: the root with its colour, and below it the tagged "Ball" with
        /// collider, body, roll sound, renderer and ST_BallController (a crushable one also has its crush clip
        /// and push trigger).</summary>
        static ST_BallController Ball(GameObject root, ST_PoolManager.ST_PoolTypeBalls type, bool crushable)
        {
            // The type is on the root, while the controller, body and collider are on the child
            // named Ball.
            root.AddComponent<ST_BallType>().BallType = type;
            GameObject ball = Node("Ball", root);
            ball.tag = Tags_Ench.ST_Ball;
            // The 0.5 radius matches the spawn height. The floor top is at y = 0 and a spawn point
            // is at y = 0.5, so the ball rests on the floor.
            ball.AddComponent<SphereCollider>().radius = 0.5f;
            ball.AddComponent<Rigidbody>();
            ball.AddComponent<AudioSource>();
            ball.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
            ST_BallController bc = ball.AddComponent<ST_BallController>();
            bc.VisibleSender = ball.AddComponent<VisibleEventSender>();
            bc.CanBeCrushed = crushable;
            if (crushable)
            {
                // The crush clip lives on a Mesh child, not on the Ball object itself.
                Node("Mesh", ball).AddComponent<Animation>().clip = new AnimationClip { name = "Take 001", length = 0.5f };
                Trigger("Push", ball, true);
                // The Push child created by Trigger is found again by name to add ST_BallPush next
                // to its sphere trigger.
                bc.BallPush = ball.transform.FindChild("Push").gameObject.AddComponent<ST_BallPush>();
            }
            return bc;
        }

        /// <summary>Balls and their triggers lie on layer 10, which the balls' ground and crush casts leave out.</summary>
        static void BallLayer(Transform t)
        {
            // Unity layers do not pass to children, so the method recurses through every
            // descendant.
            t.gameObject.layer = 10;
            foreach (Transform c in t) BallLayer(c);
        }

        static PoolData Pool(PoolComponent prefab) { return new PoolData { PooledObject = prefab }; }

        /// <summary>
        /// The pooled object is a child of the inactive Prefabs node, so it never runs by itself.
        /// </summary>
        static PoolData ParticlePool(string name, GameObject prefabs) { return Pool(Child<PoolComponent>(name, prefabs)); }

        /// <summary>The helper balls' prefabs: blue crushes to a freeze pad, red to a jump pad, green is plain.</summary>
        static PoolData HelperPrefab(ST_PoolManager.ST_PoolTypeBalls type, GameObject prefabs)
        {
            // The node is named after the enum member, so the blue prefab is called BlueBall.
            GameObject root = Node(type.ToString(), prefabs);
            root.AddComponent<PoolComponent>();
            // Every helper ball is crushable, unlike the yellow one.
            Ball(root, type, true);
            if (type == ST_PoolManager.ST_PoolTypeBalls.BlueBall)
            {
                root.AddComponent<ST_FreezeTrigger>().Trigger = Trigger("Pad", root, true);
                root.AddComponent<ST_CrushedFreeze>();
            }
            else if (type == ST_PoolManager.ST_PoolTypeBalls.RedBall)
            {
                ST_JumpTrigger jump = root.AddComponent<ST_JumpTrigger>();
                jump.Trigger = Trigger("Pad", root, true);
                // The red pad's jump force is 25.
                jump.JumpForce = 25f;
                root.AddComponent<ST_CrushedJump>();
            }
            // This runs after the pads are added, so the pads and their triggers also land on
            // layer 10.
            BallLayer(root.transform);
            return Pool(root.GetComponent<PoolComponent>());
        }

        /// <summary>
        /// It is a single empty AudioData, enough for a sound list to hold one entry.
        /// </summary>
        static AudioData[] Sounds() { return new[] { new AudioData() }; }

        static ST_SpawnBall Card(string name, GameObject parent, ST_PoolManager.ST_PoolTypeBalls type, Vector3 at)
        {
            GameObject go = Node(name, parent);
            // The card is placed before its children are made. SpawnPosition is then set in world
            // space, so BlueCard at (-10, 0, 0) spawns at (-10, 0.5, 3).
            go.transform.position = at;
            go.AddComponent<BoxCollider>().isTrigger = true;
            go.AddComponent<DualTrigger>();
            ST_SpawnBall card = go.AddComponent<ST_SpawnBall>();
            card.BallType = type;
            card.MainCard = Node("MainCard", go);
            card.MainCard.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
            card.UsedCard = Node("UsedCard", go);
            card.SpawnPosition = Node("Spawn", go).transform;
            card.SpawnPosition.position = at + new Vector3(0f, 0.5f, 3f);
            // The colour toggle works on MainCard's renderer, not on the card root.
            go.AddComponent<ST_ColorToggle>().Target = card.MainCard.renderer;
            return card;
        }

        /// <summary>
        /// A Stomp level as its scene holds it, in the level loaded now: audio, the tilt, the pools with the helper
        /// balls, the yellow ball on a floor at its start checkpoint, a second checkpoint, three candies, the goal,
        /// a kill trigger, a mover reset on death, the blue and red spawn cards, a tip, the camera, the HUD and
        /// the pause, calibrate, victory and intro screens, the session achievements and the physics settings.
        /// </summary>
        public static Level StompLevel()
        {
            var lv = new Level();
            GameObject root = new GameObject("ST_Level");
            root.SetActive(false);

            lv.Physics = Child<PhysicsManager>("PhysicsManager", root);
            // Gravity is -30 on y, and the IgnoreProjector layer does not collide with itself.
            lv.Physics.DefaultData = new PhysicsData
            {
                Gravity = new Vector3(0f, -30f, 0f), MaxAngularVelocity = 20f,
                CollisionMatrixExceptions = new[] { new CollisionMatrixEntry { layer1 = Layers_Ench.IgnoreProjector, layer2 = Layers_Ench.IgnoreProjector, ignoreCollision = true } }
            };
            lv.Physics.DeviceExceptionData = new PhysicsDeviceExceptionData[0];

            ST_AudioManager a = lv.Audio = Child<ST_AudioManager>("ST_AudioManager", root);
            // This is the only clip given a length. The music is 60 seconds long and loops.
            a.Music = new AudioData { AudioClip = new AudioClip { length = 60f }, Loop = true };
            a.JumpSounds = Sounds(); a.LandSounds = Sounds(); a.CrushSounds = Sounds();
            a.BallAppears = new AudioData(); a.BallDie = new AudioData(); a.Bounce = new AudioData(); a.CandyBase = new AudioData();
            a.CandyBig = new AudioData(); a.CardOn = new AudioData(); a.ChangeDirection = new AudioData(); a.GearCollect = new AudioData();
            a.JumpBreak = new AudioData(); a.LandBig = new AudioData(); a.SecretFound = new AudioData(); a.SpeedUp = new AudioData();
            a.Stick = new AudioData(); a.SwitchCardStay = new AudioData();
            VictoryAudioManager va = Child<VictoryAudioManager>("VictoryAudioManager", root);
            va.VictoryMusic = new AudioData(); va.NewStarIn = new AudioData(); va.NewStarOut = new AudioData(); va.Woosh = new AudioData(); va.Chimes = new AudioData();
            lv.Achievements = SessionAchievements(root);

            GameObject tilt = Node("Tilt", root);
            tilt.AddComponent<ST_KeyboardTilt>();
            tilt.AddComponent<ST_AcceleromterTilt>();
            tilt.AddComponent<ST_TiltManager>();
            tilt.AddComponent<ST_TiltForce>();

            // Prefabs has no parent, so activating the level root leaves the pool templates
            // inactive.
            GameObject prefabs = Node("Prefabs", null);
            prefabs.SetActive(false);
            ST_PoolManager pools = Child<ST_PoolManager>("ST_PoolManager", root);
            pools.BlueBall = HelperPrefab(ST_PoolManager.ST_PoolTypeBalls.BlueBall, prefabs);
            pools.RedBall = HelperPrefab(ST_PoolManager.ST_PoolTypeBalls.RedBall, prefabs);
            pools.GreenBall = HelperPrefab(ST_PoolManager.ST_PoolTypeBalls.GreenBall, prefabs);
            pools.BallDeath = ParticlePool("PS_BallDeath", prefabs); pools.BallSpawn = ParticlePool("PS_BallSpawn", prefabs);
            pools.BallStomp = ParticlePool("PS_BallStomp", prefabs); pools.CandyNormal = ParticlePool("PS_CandyNormal", prefabs);
            pools.CandyBig = ParticlePool("PS_CandyBig", prefabs); pools.Gear = ParticlePool("Gear", prefabs);
            // Only the PS_ children get a ParticleSystem. The Gear pool object and the helper ball
            // prefabs do not.
            foreach (Transform t in prefabs.transform) if (t.name.StartsWith("PS_")) t.gameObject.AddComponent<ParticleSystem>();
            pools.PhysicsCandy = new PoolData[0];
            Child<ST_BallManager>("ST_BallManager", root);

            Node("Floor", root).AddComponent<BoxCollider>().size = new Vector3(200f, 1f, 200f);
            // The 1-unit-thick floor is centred at y = -0.5, so its top is at y = 0.
            root.transform.FindChild("Floor").position = new Vector3(0f, -0.5f, 0f);

            lv.Checkpoints = new ST_Checkpoint[2];
            for (int i = 0; i < 2; i++)
            {
                GameObject cp = Node("Checkpoint" + i, root);
                // The checkpoints stand at x = 0 and x = 20, and each spawn point is 0.5 above its
                // checkpoint.
                cp.transform.position = new Vector3(20f * i, 0f, 0f);
                lv.Checkpoints[i] = cp.AddComponent<ST_Checkpoint>();
                lv.Checkpoints[i].Trigger = Trigger("Trigger", cp, false);
                lv.Checkpoints[i].SpawnPoint = Node("SpawnPoint", cp).transform;
                lv.Checkpoints[i].SpawnPoint.localPosition = new Vector3(0f, 0.5f, 0f);
            }

            GameObject yellow = Node("YellowBall", root);
            ST_BallController ball = Ball(yellow, ST_PoolManager.ST_PoolTypeBalls.YellowBall, false);
            // The candy magnet is a sphere trigger on the yellow root, separate from the Ball
            // child that holds the controller.
            ST_CandyTrigger magnet = yellow.AddComponent<ST_CandyTrigger>();
            magnet.Trigger = Trigger("Magnet", yellow, true);
            lv.MainBall = ball.gameObject.AddComponent<ST_MainBall>();
            lv.MainBall.BallController = ball;
            // The ball starts with the first checkpoint as its active one, so it respawns there.
            lv.MainBall.ActiveCheckpoint = lv.Checkpoints[0];
            lv.Ball = ball.collider;
            // This runs after the Magnet trigger exists, so the magnet also goes to layer 10.
            BallLayer(yellow.transform);

            lv.Candies = new ST_Candy[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject candy = Node("Candy" + i, root);
                // The candies sit at x = 5, 7 and 9, on the ball's path from the start toward the
                // second checkpoint.
                candy.transform.position = new Vector3(5f + 2f * i, 0.5f, 0f);
                // The kinematic body is on the candy root, and the tagged trigger collider is on
                // its Shape child.
                candy.AddComponent<Rigidbody>().isKinematic = true;
                GameObject shape = Node("Shape", candy);
                shape.tag = Tags_Ench.ST_Candy;
                shape.AddComponent<SphereCollider>().isTrigger = true;
                lv.Candies[i] = candy.AddComponent<ST_Candy>();
                // Only the third candy, index 2, is big.
                lv.Candies[i].IsBig = i == 2;
            }

            lv.Gear = Child<ST_Gear>("Gear", root);
            lv.Gear.gameObject.AddComponent<BoxCollider>();
            lv.Goal = Child<ST_Goal>("Goal", root);
            lv.Goal.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            lv.Goal.PSGoal = Particles("PS_Goal", lv.Goal.gameObject);
            lv.Kill = Child<ST_KillTrigger>("KillZone", root);
            lv.Kill.gameObject.AddComponent<BoxCollider>().isTrigger = true;

            GameObject mover = Node("Mover", root);
            // The mover stands at x = 30, with a kinematic body, so scripts rather than physics
            // move it.
            mover.transform.position = new Vector3(30f, 0f, 0f);
            mover.AddComponent<Rigidbody>().isKinematic = true;
            lv.Mover = mover.AddComponent<ST_FlowControl>();
            GameObject switchCard = Node("SwitchCard", root);
            switchCard.AddComponent<BoxCollider>().isTrigger = true;
            switchCard.AddComponent<DualTrigger>();
            ST_TriggerBallFilter filter = switchCard.AddComponent<ST_TriggerBallFilter>();
            ST_MoveTrigger moveTrigger = switchCard.AddComponent<ST_MoveTrigger>();
            // The Rollback mode acts on the mover. The ball filter on the same object decides
            // which balls count.
            moveTrigger.TriggerMode = ST_MoveTrigger.ST_TriggerMode.Rollback;
            moveTrigger.FlowControl = new[] { lv.Mover };
            moveTrigger.FilteredTrigger = filter;

            lv.BlueCard = Card("BlueCard", root, ST_PoolManager.ST_PoolTypeBalls.BlueBall, new Vector3(-10f, 0f, 0f));
            lv.RedCard = Card("RedCard", root, ST_PoolManager.ST_PoolTypeBalls.RedBall, new Vector3(-20f, 0f, 0f));

            lv.Tip = Child<ST_TipTrigger>("TipTrigger", root);
            lv.Tip.Trigger = Trigger("Trigger", lv.Tip.gameObject, false);
            lv.Tip.TipScreen = Node("TipScreen", root);
            // The tip screen starts hidden, and the tip trigger is expected to show it.
            lv.Tip.TipScreen.SetActive(false);
            lv.Tip.EnableJump = true;

            GameObject cam = Node("Camera", root);
            cam.AddComponent<Camera>();
            cam.AddComponent<ST_Camera>();

            GameObject ui = Node("UI Root", root);
            lv.Hud = ui.AddComponent<ST_UIHud>();
            GameObject crush = Node("CrushParent", ui);
            lv.Hud.CrushParent = crush.transform;
            lv.CrushButtons = new ST_UIBallCrush[3];
            for (int i = 0; i < 3; i++)
            {
                UIButtonEvent b = Button("BtnCrush" + i, crush);
                b.gameObject.AddComponent<TweenScale>();
                lv.CrushButtons[i] = b.gameObject.AddComponent<ST_UIBallCrush>();
                lv.CrushButtons[i].Index = i;
            }
            lv.Hud.BtnFullScreen = Button("BtnFullScreen", ui);
            lv.Hud.BtnPause = Button("BtnPause", ui);
            lv.Hud.PauseTween = lv.Hud.BtnPause.gameObject.AddComponent<TweenPosition>();
            lv.Hud.SprtFade = Child<UISprite>("SprtFade", ui);
            lv.Hud.FadeTween = lv.Hud.SprtFade.gameObject.AddComponent<TweenAlpha>();
            // The fade lasts 0.4 seconds.
            lv.Hud.FadeTween.duration = 0.4f;
            lv.Hud.BarFill = Child<UIFilledSprite>("BarFill", ui);
            lv.Hud.PSBarFillStars = Particles("PS_BarFillStars", ui);

            // ST_UIScreens shares the UI Root object with ST_UIHud.
            lv.Screens = ui.AddComponent<ST_UIScreens>();
            lv.Screens.IntroScreen = Node("Intro", ui);
            ST_UIPaused pause = lv.Screens.PauseScreen = Child<ST_UIPaused>("Pause", ui);
            pause.BtnContinue = Button("BtnContinue", pause.gameObject).gameObject;
            pause.BtnRetry = Button("BtnRetry", pause.gameObject).gameObject;
            pause.BtnExit = Button("BtnExit", pause.gameObject).gameObject;
            pause.BtnCalibrate = Button("BtnCalibrate", pause.gameObject).gameObject;
            pause.AudioToggle = Child<UIAudioToggle>("AudioToggle", pause.gameObject);
            pause.MusicToggle = Child<UIMusicToggle>("MusicToggle", pause.gameObject);
            ST_UICalibrate calibrate = lv.Screens.CalibrateScreen = Child<ST_UICalibrate>("Calibrate", ui);
            calibrate.BtnApply = Button("BtnApply", calibrate.gameObject).gameObject;
            calibrate.BtnReset = Button("BtnReset", calibrate.gameObject).gameObject;

            GameObject victory = Node("Victory", ui);
            GameObject next = Node("Next", victory);
            Child<UISprite>("SprtNext", next);
            Child<UILabel>("LblNumScore", Node("GrpScore", victory));
            Child<UILabel>("LblHighscoreOthers", Node("HighscoreOthersParent", victory));
            GameObject stars = Node("Stars", victory);
            Star("Star", stars, EnchGameId.ST).gameObject.AddComponent<TweenScale>();
            // The glow under Stars starts inactive.
            Node("Glow", stars).SetActive(false);
            Node("NewHighscore", Node("AnchorRight", victory)).AddComponent<Animation>().clip = new AnimationClip { name = "NewHighscore", length = 0.5f };
            ST_UIVictory v = lv.Screens.VictoryScreen = victory.AddComponent<ST_UIVictory>();
            // BtnNext is under Next, beside SprtNext, while Retry and Exit sit directly under
            // Victory.
            v.BtnNext = Button("BtnNext", next).gameObject;
            v.BtnRetry = Button("BtnRetry", victory).gameObject;
            v.BtnExit = Button("BtnExit", victory).gameObject;

            // The controller is the last component added, after every object it may look up
            // exists.
            lv.Controller = Child<ST_Controller>("ST_Controller", root);
            root.SetActive(true);
            // After this frame Start has run on the level's objects, so a test can begin feeding
            // contacts or clicks.
            UnityHost.Frame();
            return lv;
        }

        /// <summary>Selects world/level (zero-based) as the menu does, loads its scene through GL_Loading (the
        /// store's gate included), passes the loading scene and builds the level.</summary>
        public static Level EnterLevel(int world, int level)
        {
            StompController stomp = DataController.Instance.GameData.StompController;
            // World and level are zero-based here, matching ST_UIMenuLevel.World and Number.
            stomp.SetCurrentSelection(world, level);
            GL_Loading.Instance.LoadScene(GL_Loading.NameToScene(stomp.Level().LevelName));
            // PassLoading plays up to 10 frames and returns whatever scene is loaded then. The
            // assert fails if that is not the selected level.
            Xunit.Assert.Equal(stomp.Level().LevelName, PassLoading());
            // The level objects are built only after the scene switch, so they belong to the
            // level's scene.
            return StompLevel();
        }
    }
}
