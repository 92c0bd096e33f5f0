/*
 * Builds the Broken Engine scenes for tests by putting their GameObject trees together: the menu,
 * a level, and the tutorial, which is a level plus its own root. Each builder creates its roots
 * inactive, wires every inspector field, and only then calls SetActive(true), so a component's
 * activation never sees a field that is still unset. LevelScene and TutorialScene share Build,
 * which fills a Level record with the objects a test drives. The tutorial skips the countdown and
 * adds its own root on top. Each entry point ends with one UnityHost.Frame so that the Start calls
 * have run before the test begins. Level's Sting, Touch, Near and Hit hand-deliver the collision
 * and trigger messages the host physics would send.
 */
using UnityEngine;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>
    /// Broken Engine's scenes as they hold their objects: BE_Menu, a level (BE_T*) and BE_Tutorial. Each method
    /// builds the scene's roots inactive, sets the inspector fields, then activates them as the scene load does.
    /// </summary>
    public static class BrokenEngineScenes
    {
        /// <summary>A button with its toggle and the BE action (what BE_UIMenuAction requires).</summary>
        public static BE_UIMenuAction Action(string name, GameObject parent, BE_UIBtnType action)
        {
            // The UISprite goes on before BE_UIMenuAction. Action is set right after AddComponent,
            // so under an inactive root it is in place before that root is activated.
            GameObject go = Node(name, parent);
            go.AddComponent<UISprite>();
            BE_UIMenuAction a = go.AddComponent<BE_UIMenuAction>();
            a.Action = action;
            return a;
        }

        /// <summary>
        /// Every tween lasts 0.3 s. The group tells apart tweens on the same object: a kiosk gets
        /// its scale tween in group 0 and two position tweens in groups 1 and 2.
        /// </summary>
        static T Tween<T>(GameObject go, int group) where T : UITweener
        {
            T t = go.AddComponent<T>();
            t.tweenGroup = group;
            t.duration = 0.3f;
            return t;
        }

        /// <summary>
        /// BE_Menu: the menu camera, the menu sounds, the four kiosks (tutorial, worlds 1-3) with their arrows and
        /// select buttons, the detail screens (achievements, upgrades, the three level grids), the menu buttons
        /// (Back, Upgrades, Achievements) and the exit collider. One frame runs the Start calls.
        /// </summary>
        public static BE_MenuManager Menu()
        {
            // The menu sounds are created first, before any menu object that is activated below.
            MenuAudio();
            GameObject cam = Node("MenuCamera", null);
            // The camera root stays inactive while BE_MenuCamera and its Camera child are added,
            // so on activation the component finds the child already there.
            cam.SetActive(false);
            cam.AddComponent<BE_MenuCamera>();
            Child<Camera>("Camera", cam);
            cam.SetActive(true);

            // The UI root stays inactive until the end of Menu, so every field set on it and its
            // children below is in place when the tree activates.
            GameObject root = Node("UI Root", null);
            root.SetActive(false);
            BE_MenuManager menu = root.AddComponent<BE_MenuManager>();
            menu.TopScreens = Node("TopScreens", root).transform;
            string[] kiosks = { "00_Tutorial", "01_T1", "02_T2", "03_T3" };
            // The kiosk index i matches kiosks[i]: 0 is the tutorial and 1 to 3 are the worlds,
            // and Index is set to the same i.
            for (int i = 0; i < 4; i++)
            {
                GameObject top = Node(kiosks[i], menu.TopScreens.gameObject);
                Tween<TweenScale>(top, 0);
                Tween<TweenPosition>(top, 1);
                Tween<TweenPosition>(top, 2);
                Action("BtnPrev", top, BE_UIBtnType.Prev);
                Action("BtnNext", top, BE_UIBtnType.Next);
                Action("00_Btn", Node("BtnSelect", top), BE_UIBtnType.TopSelect);
                // Only world kiosks (i of 1, 2 or 3) get a lock, a gold label under Stars, and
                // BE_UIMenuWorldScreen; the tutorial kiosk has none of these.
                if (i > 0)
                {
                    Child<UISprite>("Lock", top);
                    Child<UILabel>("LblGold", Node("Stars", top));
                    top.AddComponent<BE_UIMenuWorldScreen>();
                }
                top.AddComponent<BE_UIMenuTopScreen>().Index = i;
            }

            menu.DetailScreens = Node("DetailScreens", root).transform;
            GameObject achievements = Node("Achievements", menu.DetailScreens.gameObject);
            achievements.AddComponent<BE_UIMenuDetailScreen>().Type = BE_MenuDetailScreens.Achievements;
            GameObject list = Node("AchievementList", achievements);
            // The achievement entry is parented under the list before UIAchievementList is added,
            // so the list already holds its one entry child.
            GameObject entry = AchievementPrefab();
            entry.name = "AchievementEntry";
            entry.transform.parent = list.transform;
            list.AddComponent<UIAchievementList>();
            GameObject upgrades = Node("Upgrades", menu.DetailScreens.gameObject);
            upgrades.AddComponent<BE_UIMenuDetailScreen>().Type = BE_MenuDetailScreens.Upgrades;
            Upgrades(upgrades, 3);
            // Each world gets a level grid whose type is counted from T1: w = 1 gives T1, and w =
            // 3 gives T1 + 2. This relies on the three grid types following each other in the
            // enum.
            for (int w = 1; w <= 3; w++)
            {
                GameObject grid = Node("T" + w, menu.DetailScreens.gameObject);
                grid.AddComponent<BE_UIMenuDetailScreen>().Type = BE_MenuDetailScreens.T1 + (w - 1);
                // Each grid holds a single level node, fully dressed with its labels, lock and
                // star, and handed to BE_UIMenuLevelSelect as LevelFirst.
                GameObject level = Node("Level01", grid);
                level.AddComponent<UISprite>();
                level.AddComponent<UIButtonEvent>();
                level.AddComponent<UIToggleButton>();
                Child<UILabel>("Lbl", Node("LevelNumber", level));
                Child<UILabel>("Lbl", Node("LevelScore", level));
                // The "new" label carries its own TweenScale, apart from the tweens on the kiosks.
                Child<UILabel>("LblNew", level).gameObject.AddComponent<TweenScale>();
                Child<UISprite>("Lock", level);
                Star("Star", level, Norlera.Controller.EnchGameId.BE);
                level.AddComponent<BE_UIMenuLevel>();
                grid.AddComponent<BE_UIMenuLevelSelect>().LevelFirst = level;
            }

            GameObject buttons = Node("Buttons", root);
            // The bottom button row gets one position tween in group 0, and a UITweenCaller that
            // the manager keeps as m_ButtonsTween.
            Tween<TweenPosition>(buttons, 0);
            menu.m_ButtonsTween = buttons.AddComponent<UITweenCaller>();
            Action("BtnBack", buttons, BE_UIBtnType.Back);
            Action("BtnUpgrades", buttons, BE_UIBtnType.Upgrades);
            Action("BtnAchievements", buttons, BE_UIBtnType.Achievements);
            menu.ExitCollider = Child<BoxCollider>("ExitCollider", root);
            // HideOnLoad holds only the button row.
            menu.HideOnLoad = new[] { buttons };
            root.SetActive(true);
            // A single frame runs the Start calls of everything activated above, before the
            // manager is returned.
            UnityHost.Frame();
            return menu;
        }

        /// <summary>What a level scene holds that a test drives or reads.</summary>
        public class Level
        {
            /// <summary>
            /// Filled by Build. Body and Propeller are the two colliders under Twiggy's CS that the
            /// Hit and Touch helpers use as his side of a contact.
            /// </summary>
            public BE_Twiggy Twiggy;
            public Collider Body, Propeller;
            public BE_UIManager UI;
            public BE_UIBoost Boost;
            public BE_UIMenuAction Restart, Menu, Next, DeathRestart, DeathMenu;
            public Collider StartLanding;
            public BE_Pickup[] Apples;
            public BE_Pickup Gear;
            public BE_Balloon Balloon;
            public BE_Bee Bee;
            public BE_Obstacle Obstacle;
            /// <summary>
            /// The branch collider is read through CSMain's first child, which is the Shape box
            /// that Obstacle creates as CS's only child.
            /// </summary>
            public Collider Branch { get { return Obstacle.CSMain.GetChild(0).GetComponent<Collider>(); } }
            /// <summary>What the host physics sends to a bee that Twiggy's body flies into.</summary>
            public void Sting(BE_Bee bee)
            {
                // The bee's own collider is the first child of its CS, the Shape sphere that
                // carries CollisionUpwards, so the message starts there.
                Collider own = bee.CS.GetChild(0).GetComponent<Collider>();
                // The collision names Body as the other collider, with zero relative velocity and
                // one contact at the bee's CS position with an upward normal.
                own.SendMessage("OnCollisionEnter", new Collision(Body, Vector3.zero, new ContactPoint(bee.CS.position, Vector3.up, own, Body)));
            }
            /// <summary>Twiggy's body enters a trigger (a pickup, a balloon...).</summary>
            public void Touch(Component trigger) { trigger.SendMessage("OnTriggerEnter", Body); }
            /// <summary>Tells Twiggy's attention trigger that a collider came near (the landing trigger, obstacles).</summary>
            public void Near(Collider other) { Twiggy.CS.FindChild("Attention_CP").SendMessage("OnTriggerEnter", other); }
            /// <summary>What the host physics sends when Twiggy's body (or propeller) hits a solid collider.</summary>
            public void Hit(Collider other, Collider own, float speed)
            {
                // The relative velocity is Vector3.down scaled by speed, so a speed of 5 gives (0,
                // -5, 0). The contact sits at Twiggy's CS position with an upward normal; own
                // chooses whether Body or Propeller took the hit.
                Twiggy.CS.SendMessage("OnCollisionEnter", new Collision(other, Vector3.down * speed,
                    new ContactPoint(Twiggy.CS.position, Vector3.up, own, other)));
            }
        }

        static ParticleSystem Particles(string name, GameObject parent) { return Child<ParticleSystem>(name, parent); }

        /// <summary>
        /// Each call makes a new AudioClip, so no two sound slots share a clip.
        /// </summary>
        static AudioData Sound() { return new AudioData { AudioClip = new AudioClip() }; }

        static UILabel Label(string name, GameObject parent) { return Child<UILabel>(name, parent); }

        /// <summary>A pooled object as the pool prefabs hold it (kept inactive): a PoolComponent and what its user reads.</summary>
        static PoolData Pool<T>(string name) where T : Component
        {
            // Pooled prefabs are kept inactive, so building them here never activates their
            // components.
            GameObject go = Node(name, null);
            go.SetActive(false);
            go.AddComponent<PoolComponent>();
            // The check stops a second component from being added when T is PoolComponent itself,
            // as for EnergyFeedback; then the object holds just the one PoolComponent.
            if (go.GetComponent<T>() == null) go.AddComponent<T>();
            return new PoolData { PooledObject = go.GetComponent<PoolComponent>() };
        }

        static BE_UIGearCount GearCount(string name, GameObject parent)
        {
            GameObject go = Node(name, parent);
            // The bump scales the gear counter's own transform.
            UIScaleBump bump = go.AddComponent<UIScaleBump>();
            bump.ScaledObject = go.transform;
            BE_UIGearCount gears = go.AddComponent<BE_UIGearCount>();
            gears.Label = Label("Lbl", go);
            // A straight curve from (0, 0) to (1, 1), so the x offset follows the curve's input
            // one to one.
            gears.AnimateXOffset = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            return gears;
        }

        /// <summary>
        /// A one-item array holding a single group-0 tween on go.
        /// </summary>
        static T[] Tweens<T>(GameObject go) where T : UITweener { return new[] { Tween<T>(go, 0) }; }

        /// <summary>
        /// Twiggy as the level prefab holds him: the mesh with its bones and clips under TS, the collision-space
        /// body (rigidbody, Body and Propeller colliders, the propeller warning and attention triggers) at the
        /// hero start, and his particles.
        /// </summary>
        static BE_Twiggy Twiggy(BE_World world)
        {
            // Twiggy is returned still inactive; Build reads his Body and Propeller colliders and
            // only then activates him.
            GameObject go = Node("Twiggy", null);
            go.SetActive(false);
            BE_TwiggyAnimations anims = go.AddComponent<BE_TwiggyAnimations>();
            BE_TwiggyParticles particles = go.AddComponent<BE_TwiggyParticles>();
            BE_Twiggy twiggy = go.AddComponent<BE_Twiggy>();
            GameObject ts = Node("TS", go), cs = Node("CS", go);
            twiggy.TS = ts.transform;
            twiggy.CS = cs.transform;
            // The curve falls from 1 at time 0 to 0 at time 1.
            twiggy.LandingToStartCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            ts.AddComponent<BE_TreeSpace>().CollisionSpace = cs.transform;
            GameObject mesh = Node("Mesh_Twiggy", ts);
            Animation anim = mesh.AddComponent<Animation>();
            AnimationClip take = new AnimationClip { name = "Take" };
            // All six clip names share one "Take" clip, each added over frames 0 to 30.
            foreach (string clip in new[] { "fly", "hit", "pick", "ending", "legs", "RotateHappy" }) anim.AddClip(take, clip, 0, 30);
            // The bone paths name the child nodes created just below under Mesh_Twiggy, so each
            // path resolves to one of those nodes.
            anims.PathPropeller = "Propeller"; anims.PathGear = "Gear"; anims.PathPlate1 = "Plate1"; anims.PathPlate2 = "Plate2";
            anims.PathEye = "Eye"; anims.PathEyelidUp = "EyelidUp"; anims.PathEyelidDown = "EyelidDown";
            foreach (string bone in new[] { "Propeller", "Gear", "Plate1", "Plate2", "Eye", "EyelidUp", "EyelidDown" }) Node(bone, mesh);
            particles.PsSmoke = Particles("PsSmoke", go); particles.PsElectricity = Particles("PsElectricity", go);
            particles.PsLoseGears = Particles("PsLoseGears", go); particles.PsDust = Particles("PsDust", go);

            // The collision space starts at x = 5 and at the height of the world's HeroStart. This
            // is why Build creates the World before Twiggy.
            cs.transform.position = new Vector3(5f, world.HeroStart.y, 0f);
            cs.AddComponent<Rigidbody>();
            // CollisionUpwards sits on CS itself, the object that Hit sends OnCollisionEnter to.
            cs.AddComponent<CollisionUpwards>();
            // The tags let a receiver tell a body hit from a propeller hit.
            Child<BoxCollider>("Body", cs).tag = "Body";
            Child<BoxCollider>("Propeller", cs).tag = "Propeller";
            // Four sphere triggers, each with TriggerUpwards. Near reaches Attention_CP by name
            // through CS.FindChild.
            foreach (string trigger in new[] { "PropellersWarning_Left_CP", "PropellersWarning_Right_CP", "PropellersWarning_Center_CP", "Attention_CP" })
            {
                SphereCollider c = Child<SphereCollider>(trigger, cs);
                c.isTrigger = true;
                c.gameObject.AddComponent<TriggerUpwards>();
            }
            return twiggy;
        }

        /// <summary>A level object's two spaces: CS (collision space, with the given collider) and TS (tree space).</summary>
        static T Item<T>(string name, float x, float y, out GameObject cs, out GameObject ts) where T : Component
        {
            // The root stays inactive while CS, TS and the component are added; each caller sets
            // its fields and then activates it.
            GameObject go = Node(name, null);
            go.SetActive(false);
            cs = Node("CS", go);
            // CS takes the given position; TS's BE_TreeSpace is pointed at that CS.
            cs.transform.position = new Vector3(x, y, 0f);
            ts = Node("TS", go);
            ts.AddComponent<BE_TreeSpace>().CollisionSpace = cs.transform;
            // The component is added last, on the root, after both spaces exist.
            return go.AddComponent<T>();
        }

        /// <summary>A pickup (Pickup_Apple, Pickup_Gear, ...) whose collision space holds its trigger.</summary>
        public static BE_Pickup Pickup(string name, float x, float y)
        {
            GameObject cs, ts;
            BE_Pickup pickup = Item<BE_Pickup>(name, x, y, out cs, out ts);
            pickup.CS = cs.transform;
            pickup.TS = ts.transform;
            // The trigger is the only child of CS, so GetChild(0) on the next line finds it to add
            // TriggerUpwards.
            Child<SphereCollider>("Trigger", cs).isTrigger = true;
            cs.transform.GetChild(0).gameObject.AddComponent<TriggerUpwards>();
            // The pickup is activated only after CS, TS and the trigger are wired.
            pickup.gameObject.SetActive(true);
            return pickup;
        }

        /// <summary>A balloon carrying a cherry: its rise trigger, the balloon (solid, under its own parent) and the pickup.</summary>
        public static BE_Balloon Balloon(float x, float y)
        {
            GameObject go = Node("Balloon", null);
            go.SetActive(false);
            // The box trigger on the balloon root is the rise trigger, apart from the balloon's
            // own Shape sphere.
            go.AddComponent<BoxCollider>().isTrigger = true;
            BE_Balloon balloon = go.AddComponent<BE_Balloon>();
            // CSBalloon sits one level deeper, under its own "Balloon" parent; TSBalloon sits
            // directly under the root.
            GameObject csBalloon = Node("CSBalloon", Node("Balloon", go)), tsBalloon = Node("TSBalloon", go);
            csBalloon.transform.position = new Vector3(x, y, 0f);
            Child<SphereCollider>("Shape", csBalloon).gameObject.AddComponent<TriggerUpwards>();
            balloon.CSBalloon = csBalloon.transform;
            balloon.TSBalloon = tsBalloon.AddComponent<BE_TreeSpace>();
            balloon.TSBalloon.CollisionSpace = csBalloon.transform;
            balloon.BalloonCenter = tsBalloon.transform;
            // The cherry hangs one unit below the balloon, so Balloon(12, 5) puts it at (12, 4).
            // Pickup activates it on its own before it is moved under the still inactive balloon
            // root.
            BE_Pickup cherry = Pickup("Pickup_Cherry", x, y - 1f);
            cherry.transform.parent = go.transform;
            balloon.CSPickup = cherry.CS;
            // The cherry's CS gets a kinematic Rigidbody.
            cherry.CS.gameObject.AddComponent<Rigidbody>().isKinematic = true;
            balloon.TSPickup = cherry.TS.GetComponent<BE_TreeSpace>();
            // The balloon is activated only once the balloon, its tree space and the cherry are
            // all linked.
            go.SetActive(true);
            return balloon;
        }

        /// <summary>A bee flying round the tree: its mesh (with the Falling clip) under TS, its solid collider under CS.</summary>
        public static BE_Bee Bee(float x, float y)
        {
            GameObject cs, ts;
            BE_Bee bee = Item<BE_Bee>("Bee", x, y, out cs, out ts);
            bee.CS = cs.transform;
            bee.TS = ts.transform;
            // The bee mesh is an Animation child of TS named BE_Bee, with the shared "Take" clip
            // added as Falling over frames 0 to 30.
            Child<Animation>("BE_Bee", ts).AddClip(new AnimationClip { name = "Take" }, "Falling", 0, 30);
            // Shape is CS's first and only child, which Level.Sting relies on.
            Child<SphereCollider>("Shape", cs).gameObject.AddComponent<CollisionUpwards>();
            bee.gameObject.SetActive(true);
            return bee;
        }

        /// <summary>A branch: the obstacle with its collision data, its solid collider two levels down (CS/Shape).</summary>
        public static BE_Obstacle Obstacle(float x, float y)
        {
            GameObject cs, ts;
            BE_Obstacle obstacle = Item<BE_Obstacle>("Branch", x, y, out cs, out ts);
            // Main and target share the same CS and TS transforms.
            obstacle.CSMain = obstacle.CSTarget = cs.transform;
            obstacle.TSMain = obstacle.TSTarget = ts.transform;
            obstacle.DamageType = BE_DamageType.WoodChips;
            // BE_CollisionData goes on the obstacle root, next to BE_Obstacle.
            obstacle.gameObject.AddComponent<BE_CollisionData>();
            // This is the box that Level.Branch reads back as CSMain's first child.
            Child<BoxCollider>("Shape", cs);
            obstacle.gameObject.SetActive(true);
            return obstacle;
        }

        /// <summary>
        /// A Broken Engine level (BE_T*): the world, Twiggy, the main camera, the pickup and pool managers, the
        /// sounds, the landing, the session achievements, and the HUD (countdown, boost button, meters, score,
        /// gears, pause/death/victory screens with their buttons). Built after the scene is loaded; one frame
        /// runs the Start calls and the countdown begins.
        /// </summary>
        public static Level LevelScene()
        {
            var l = new Level();
            // The countdown is built, so the frame below also runs its Start call and the
            // countdown begins.
            Build(l, true);
            UnityHost.Frame();
            return l;
        }

        /// <summary>
        /// The shared level body for both LevelScene and TutorialScene. It leaves every root active
        /// but runs no frame; the caller runs it. countdown chooses whether the HUD gets the
        /// CountDown object.
        /// </summary>
        static void Build(Level l, bool countdown)
        {
            // The sounds and session achievements come first, before any level object is
            // activated.
            MenuAudio();
            SessionAchievements();
            // The World is created before Twiggy, because Twiggy reads its HeroStart.
            BE_World world = Node("World", null).AddComponent<BE_World>();
            l.Twiggy = Twiggy(world);
            // Body and Propeller are found by name under Twiggy's CS before he is activated.
            l.Body = l.Twiggy.CS.FindChild("Body").GetComponent<Collider>();
            l.Propeller = l.Twiggy.CS.FindChild("Propeller").GetComponent<Collider>();
            l.Twiggy.gameObject.SetActive(true);

            GameObject cam = Node("MainCamera", null);
            cam.SetActive(false);
            // The camera child's Animation gets a clip named "Landing".
            Child<Camera>("Cam", cam).gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "Landing" };
            cam.AddComponent<BE_MainCamera>();
            cam.SetActive(true);

            GameObject managers = Node("Managers", null);
            // The managers root stays inactive until every audio slot, material, pool and landing
            // field below is set.
            managers.SetActive(false);
            BE_AudioManager audio = managers.AddComponent<BE_AudioManager>();
            audio.Music = Sound(); audio.MusicVictory = Sound(); audio.Engine = Sound(); audio.Pickup = Sound();
            audio.WoodCut = Sound(); audio.Alarm = Sound(); audio.ScoreLoop = Sound(); audio.LowEnergy = Sound();
            var shots = new System.Collections.Generic.List<BE_Audio_OneShotData>();
            // One one-shot entry for each value of BE_Audio_OneShot, each with its own sound.
            foreach (BE_Audio_OneShot type in System.Enum.GetValues(typeof(BE_Audio_OneShot)))
                shots.Add(new BE_Audio_OneShotData { Type = type, Data = Sound() });
            audio.OneShotDataBE = shots.ToArray();
            BE_PickupManager pickups = managers.AddComponent<BE_PickupManager>();
            // The three fruit materials are made with a null shader.
            pickups.MatApple = new Material((Shader)null); pickups.MatCherry = new Material((Shader)null); pickups.MatOrange = new Material((Shader)null);
            BE_PoolManager pool = managers.AddComponent<BE_PoolManager>();
            pool.ParticlePickup = Pool<ParticleSystem>("ParticlePickup"); pool.ParticleBalloonExplode = Pool<ParticleSystem>("ParticleBalloonExplode");
            pool.ParticleSpiderwebBurst = Pool<ParticleSystem>("ParticleSpiderwebBurst"); pool.ParticleComboStars = Pool<ParticleSystem>("ParticleComboStars");
            pool.ParticleProjectileBurst = Pool<ParticleSystem>("ParticleProjectileBurst");
            pool.ParticleDamageWoodChips = Pool<ParticleSystem>("ParticleDamageWoodChips"); pool.ParticleDamageMetalChips = Pool<ParticleSystem>("ParticleDamageMetalChips");
            pool.ParticleDamageRubber = Pool<ParticleSystem>("ParticleDamageRubber");
            pool.ComboFeedback = Pool<ComboFeedback>("ComboFeedback");
            // Pool returns only the PoolComponent, so the ComboFeedback on the same pooled object
            // is fetched to give it a label and a squash curve held at 1.
            ComboFeedback feedback = pool.ComboFeedback.PooledObject.GetComponent<ComboFeedback>();
            feedback.Label = Label("Lbl", feedback.gameObject);
            feedback.ScaleSquash = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            pool.EnergyFeedback = Pool<PoolComponent>("EnergyFeedback");
            pool.Projectile = Pool<BE_Projectile>("Projectile");
            BE_Landing landing = managers.AddComponent<BE_Landing>();
            landing.PsFinished = Particles("PsFinished", managers);
            landing.Goal = Node("Goal", managers);
            landing.Mover = Node("LandingMover", managers).transform;
            // The landing mover starts 20 units below the origin.
            landing.Mover.position = new Vector3(0f, -20f, 0f);
            managers.SetActive(true);
            // StartLanding is added after the managers are active; a test hands it to Near.
            l.StartLanding = Child<BoxCollider>("StartLanding", managers);
            l.StartLanding.isTrigger = true;
            // Four apples at (6, 8), (7, 8), (8, 8) and (8, 7), then the gear at (9, 7), the
            // balloon at (12, 5), the bee at (14, 6) and the branch at (16, 6). All lie to the
            // right of Twiggy's start at x = 5.
            l.Apples = new[] { Pickup("Pickup_Apple", 6f, 8f), Pickup("Pickup_Apple", 7f, 8f), Pickup("Pickup_Apple", 8f, 8f), Pickup("Pickup_Apple", 8f, 7f) };
            l.Gear = Pickup("Pickup_Gear", 9f, 7f);
            l.Balloon = Balloon(12f, 5f);
            l.Bee = Bee(14f, 6f);
            l.Obstacle = Obstacle(16f, 6f);

            GameObject hud = Node("UI Root", null);
            // The HUD root stays inactive until the last line of Build.
            hud.SetActive(false);
            BE_UIManager ui = l.UI = hud.AddComponent<BE_UIManager>();
            ui.PauseScreen = Node("PauseScreen", hud);
            ui.DeathScreen = Node("DeathScreen", hud);
            ui.OnDeathTween = Tweens<TweenPosition>(ui.DeathScreen);
            l.DeathRestart = Action("BtnRestart", ui.DeathScreen, BE_UIBtnType.Restart);
            l.DeathMenu = Action("BtnMenu", ui.DeathScreen, BE_UIBtnType.Menu);
            // The pause and death screens are hidden only after the death buttons are placed in
            // them.
            ui.PauseScreen.SetActive(false);
            ui.DeathScreen.SetActive(false);
            // Victory and pause have no tweens; the arrays are empty, not null.
            ui.OnVictoryTween = new UITweener[0];
            ui.OnPauseTween = new UITweener[0];
            GameObject boost = Node("BtnBoost", hud);
            boost.AddComponent<UISprite>();
            l.Boost = boost.AddComponent<BE_UIBoost>();
            // The boost's UIToggleButton is read back from its object right after BE_UIBoost is
            // added. It is the only entry in the pause-disable list.
            ui.OnPauseDisable = new[] { l.Boost.GetComponent<UIToggleButton>() };
            ui.UIBoostMeter = Child<BE_UIBoostMeter>("BoostMeter", hud);
            ui.UIBoostMeter.Sprite = Child<UISprite>("Sprite", ui.UIBoostMeter.gameObject);
            ui.UIEnergyMeter = Child<BE_UIEnergyMeter>("EnergyMeter", hud);
            ui.UIEnergyMeter.FilledSprite = Child<UIFilledSprite>("Fill", ui.UIEnergyMeter.gameObject);
            ui.UIEnergyWarning = Child<UISprite>("EnergyWarning", hud);
            ui.UIHeightIndication = Child<BE_UIHeightIndication>("Height", hud);
            ui.UIHeightIndication.label = Label("Lbl", ui.UIHeightIndication.gameObject);
            GameObject score = Node("Score", hud);
            score.AddComponent<UIScaleBump>().ScaledObject = score.transform;
            ui.UIScore = score.AddComponent<BE_UIScore>();
            ui.UIScore.Label = Label("Lbl", score);
            ui.UIGearCount = GearCount("GearCount", hud);
            ui.ScreenBg = Child<UISlicedSprite>("ScreenBg", hud);
            ui.ScreenBg.gameObject.AddComponent<TweenAlpha>();
            ui.DEBUG_Fps = Node("DEBUG_Fps", hud);
            ui.DEBUG_OtherDebug = Node("DEBUG_OtherDebug", hud);
            GameObject shake = Node("ShakeInstructions", hud);
            Child<TweenScale>("Hand", shake);
            ui.UIShakeInstructions = shake.AddComponent<BE_UIShakeInstructions>();
            // The shake instructions and the spiderweb tutorial start hidden.
            shake.SetActive(false);
            ui.UISpiderwebTutorial = Node("SpiderwebTutorial", hud);
            ui.UISpiderwebTutorial.SetActive(false);
            ui.AudioToggle = Child<UIAudioToggle>("AudioToggle", hud);
            ui.MusicToggle = Child<UIMusicToggle>("MusicToggle", hud);

            GameObject v = Node("Victory", hud);
            BE_UIVictory victory = ui.UIVictory = v.AddComponent<BE_UIVictory>();
            Star("Star", Node("Stars", v), Norlera.Controller.EnchGameId.BE);
            victory.PSStars = Particles("PSStars", v);
            victory.Tween01_BGPickup = Tweens<TweenScale>(Node("BGPickup", v));
            victory.Tween02_LifeBonus = Tweens<TweenScale>(Node("LifeBonus", v));
            victory.Tween03_Total = Tweens<TweenScale>(Node("Total", v));
            victory.Tween04_FinalScore = Tweens<TweenScale>(Node("FinalScore", v));
            victory.Tween05_Star = Tweens<TweenScale>(Node("Star", v));
            GameObject buttons = Node("Buttons", v);
            victory.Tween07_Buttons = Tweens<TweenPosition>(buttons);
            victory.UILblPickupScore = Label("LblPickupScore", v);
            victory.UILblLifeBonus = Label("LblLifeBonus", v);
            victory.UILblFinalScore = Label("LblFinalScore", v);
            victory.UILblHighscoreOthers = Label("LblHighscoreOthers", v);
            victory.GearCount = GearCount("GearCount", v);
            victory.StarGlow = Node("StarGlow", v);
            victory.StarGlow.SetActive(false);
            victory.NewHighScore = Child<Animation>("NewHighScore", v);
            victory.NewHighScore.clip = new AnimationClip { name = "NewHighScore" };
            l.Restart = Action("BtnRestart", buttons, BE_UIBtnType.Restart);
            l.Menu = Action("BtnMenu", buttons, BE_UIBtnType.Menu);
            l.Next = Action("BtnNext", buttons, BE_UIBtnType.NextLevel);
            // The victory screen's next button is the same object as Level.Next.
            victory.BtnNext = l.Next.gameObject;

            if (countdown)
            {
                GameObject go = Node("CountDown", hud);
                go.AddComponent<BE_UICountDown>().LblNumber = Label("LblNumber", go);
                go.AddComponent<BE_StartTwiggyOnCountdown>();
            }
            hud.SetActive(true);
        }

        /// <summary>What the tutorial scene adds to a level: its manager, the tilt lesson and the missions.</summary>
        public class Tutorial : Level
        {
            /// <summary>
            /// Set by TutorialScene. Start[i] is the start button of Missions[i].
            /// </summary>
            public BE_TutorialManager Manager;
            public BE_TutorialTilt Tilt;
            public BE_TutorialMission[] Missions;
            public UIButtonEvent[] Start;
            public BE_UITutorialButton MissionNext, MissionRestart;
        }

        static BE_UITutorialButton TutorialButton(string name, GameObject parent, BE_UITutorialButton.BtnType type)
        {
            // The shared Button helper gives the UIButtonEvent; BE_UITutorialButton is added to
            // the same object with the given type.
            UIButtonEvent button = Button(name, parent);
            BE_UITutorialButton b = button.gameObject.AddComponent<BE_UITutorialButton>();
            b.Action = type;
            return b;
        }

        /// <summary>
        /// BE_Tutorial: a level without the countdown, plus the tutorial manager (goals, complete/failed screens
        /// with Next and Restart, the pause screen), the tilt lesson with its right and left triggers, and three
        /// missions in order: 00 a countdown started by its Start button, 01 fruit to score 10 (an apple), 02 fly
        /// below the goal. One frame runs the Start calls; Twiggy wakes into the tilt lesson.
        /// </summary>
        public static Tutorial TutorialScene()
        {
            var t = new Tutorial();
            // Build leaves the level active but runs no frame, so the one frame at the end runs
            // the Start calls of the level and the tutorial together.
            Build(t, false);
            GameObject root = Node("Tutorial", null);
            // The tutorial root stays inactive until its manager, buttons, tilt lesson and
            // missions are all wired.
            root.SetActive(false);
            BE_TutorialManager m = t.Manager = root.AddComponent<BE_TutorialManager>();
            m.Goal = Node("Goal", root).transform;
            m.EvilGoal = Node("EvilGoal", root).transform;
            m.MissionComplete = Node("MissionComplete", root);
            t.MissionNext = TutorialButton("BtnNext", m.MissionComplete, BE_UITutorialButton.BtnType.Next);
            m.MissionFailed = Node("MissionFailed", root);
            t.MissionRestart = TutorialButton("BtnRestart", m.MissionFailed, BE_UITutorialButton.BtnType.Restart);
            // The complete and failed screens are hidden only after their buttons are placed in
            // them.
            m.MissionComplete.SetActive(false);
            m.MissionFailed.SetActive(false);
            m.PauseScreen = Node("PauseScreen", root);
            m.PauseScreen.SetActive(false);
            // The pause button's UIToggleButton is read back from the object that TutorialButton
            // built.
            m.BtnPause = TutorialButton("BtnPause", root, BE_UITutorialButton.BtnType.Pause).GetComponent<UIToggleButton>();

            GameObject tilt = Node("TutorialTilt", root);
            tilt.AddComponent<EasyTween>();
            // The direction label takes the BE_TiltRight localization key.
            Localized("LblDirection", tilt, "BE_TiltRight");
            Child<UITexture>("TexTilt", tilt);
            t.Tilt = tilt.AddComponent<BE_TutorialTilt>();
            // Two box triggers under the tutorial root. Right goes to TiltTriggerRight and Left to
            // TiltTriggerLeft, each through its TriggerUpwards.
            foreach (string side in new[] { "Right", "Left" })
            {
                BoxCollider c = Child<BoxCollider>("TiltTrigger" + side, root);
                c.isTrigger = true;
                TriggerUpwards up = c.gameObject.AddComponent<TriggerUpwards>();
                if (side == "Right") t.Tilt.TiltTriggerRight = up; else t.Tilt.TiltTriggerLeft = up;
            }

            m.Missions = Node("Missions", root).transform;
            t.Missions = new BE_TutorialMission[3];
            t.Start = new UIButtonEvent[3];
            string[] names = { "00_Countdown", "01_Fruit", "02_Fly" };
            // Every mission starts disabled, with its own MissionInfo and BtnStart. By default it
            // has no pickups, Twiggy forced to (5, 10), and a goal height of -100.
            for (int i = 0; i < 3; i++)
            {
                GameObject go = Node(names[i], m.Missions.gameObject);
                BE_TutorialMission mission = t.Missions[i] = go.AddComponent<BE_TutorialMission>();
                mission.enabled = false;
                mission.MissionInfo = Node("MissionInfo", go);
                t.Start[i] = TutorialButton("BtnStart", mission.MissionInfo, BE_UITutorialButton.BtnType.Start).GetComponent<UIButtonEvent>();
                mission.Pickups = new GameObject[0];
                mission.TwiggyStart = new Vector2(5f, 10f);
                mission.ForcePosition = true;
                mission.GoalY = -100f;
            }
            // Mission 00's countdown lives on the mission object. Its success component is tied to
            // that mission's own start button.
            BE_UICountDown count = t.Missions[0].gameObject.AddComponent<BE_UICountDown>();
            count.LblNumber = Label("LblNumber", t.Missions[0].gameObject);
            t.Missions[0].gameObject.AddComponent<BE_TutorialSuccesOnCountdown>().BtnStart = t.Start[0];
            // Mission 01 uses only the first apple as its pickup and succeeds at a score of 10.
            t.Missions[1].Pickups = new[] { t.Apples[0].gameObject };
            t.Missions[1].gameObject.AddComponent<BE_TutorialSuccesOnScore>().TargetScore = 10;
            // Mission 02 raises its goal height from -100 to 8.
            t.Missions[2].GoalY = 8f;
            root.SetActive(true);
            // This single frame runs the Start calls of the level and the tutorial alike.
            UnityHost.Frame();
            return t;
        }

        /// <summary>The named child of a menu object, e.g. "TopScreens/01_T1/BtnNext" or "DetailScreens/T1/Level02".</summary>
        public static Transform Find(Component root, string path) { return root.transform.FindChild(path); }
    }
}
