/*
 * Builds Chef's menu and level scenes as object hierarchies for the tests, and gives the tests
 * helpers that feed input and physics events. Each scene builder makes an inactive root, adds the
 * children and components, and fills the fields that link them. It then activates the root and
 * runs a host frame, so components first run with every reference already set. Prefabs sit under
 * their own inactive holder, and pools and managers only hold references to them. The input
 * helpers drive UnityHost.SetMouse and Frame. Trigger and collision events go straight to the
 * receiving object through SendMessage, without a physics step.
 */
using Norlera.Controller;
using UnityEngine;
using Xunit;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>Chef's scenes as they hold their objects: the day menu (Chef_LevelSelection), a day's level (CH_D1...) and the tutorial.</summary>
    public static class ChefScenes
    {
        /// <summary>The day menu's objects the tests look at.</summary>
        public class Menu
        {
            public CH_MenuManager Manager;
            public Camera Camera;
            /// <summary>
            /// Eight cards, indexed by day id: LevelSelection gives Days[i] the dayId (DayId)i.
            /// </summary>
            public CH_DaySelect[] Days = new CH_DaySelect[8];
            public CH_DayDetail Detail;
            public GameObject TutorialButton;
            public CH_UIMenuAction Back, BtnUpgrades, BtnAchievements;
            public BE_UIMenuDetailScreen UpgradesScreen, AchievementsScreen;
            public UIUpgrades Upgrades;
            /// <summary>
            /// Read again on each access from Detail's children, so it returns whichever
            /// CH_UIMenuLevel components sit under the detail at that moment.
            /// </summary>
            public CH_UIMenuLevel[] Levels { get { return Detail.GetComponentsInChildren<CH_UIMenuLevel>(); } }
        }

        /// <summary>An object kept as a prefab: active itself, under an inactive holder, so only its clones run.</summary>
        public static GameObject Prefab(string name)
        {
            // Each call makes its own holder, so no two prefabs share a parent.
            GameObject holder = new GameObject("Prefabs");
            // The holder is deactivated before the child is added under it, so components added to
            // the returned object later stay dormant while it remains a prefab.
            holder.SetActive(false);
            return Node(name, holder);
        }

        /// <summary>
        /// Builds a named child carrying tweener T and sets its duration. The 0.3 s default matches
        /// the other tween durations set in this file.
        /// </summary>
        static T Tweened<T>(string name, GameObject parent, float duration = 0.3f) where T : UITweener
        {
            T tween = Child<T>(name, parent);
            tween.duration = duration;
            return tween;
        }

        /// <summary>
        /// Each call creates a fresh material with the shader found by name, so renderers never
        /// share one instance.
        /// </summary>
        static Material Mat() { return new Material(Shader.Find("Unlit/Transparent")); }

        /// <summary>The level button prefab: button, number, score, "new" label, lock and star.</summary>
        static GameObject MenuLevelButton()
        {
            GameObject root = Prefab("UIMenuLevel");
            GameObject btn = Button("Btn", root).gameObject;
            // The toggle and the box collider sit on the same object as the button.
            btn.AddComponent<UIToggleButton>();
            btn.AddComponent<BoxCollider>();
            Child<UILabel>("LblLevelNumber", root);
            Child<UILabel>("LblLevelScore", root);
            // The "new" label sits under a TweenAlpha parent, so fading the parent fades the
            // label.
            GameObject lblNew = Tweened<TweenAlpha>("LblNewParent", root).gameObject;
            Child<UILabel>("LblNew", lblNew);
            Child<UISprite>("Lock", root);
            Star("Star", root, EnchGameId.CH);
            // Added last, after every child it may look up is in place.
            root.AddComponent<CH_UIMenuLevel>();
            return root;
        }

        static CH_UIMenuAction MenuAction(string name, GameObject parent, CH_UIBtnType action)
        {
            GameObject go = Button(name, parent).gameObject;
            // This BoxCollider is the one LevelSelection later hands to the menu manager through
            // the .collider of the returned action.
            go.AddComponent<BoxCollider>();
            CH_UIMenuAction a = go.AddComponent<CH_UIMenuAction>();
            a.Action = action;
            return a;
        }

        /// <summary>
        /// Chef_LevelSelection: the menu camera, the eight day cards (seven days and the tutorial) in a row in front
        /// of it, the day detail with its five level buttons and the tutorial button, the top buttons (Back,
        /// upgrades, achievements) and their detail screens; built inactive, then activated, one frame for Start.
        /// </summary>
        public static Menu LevelSelection()
        {
            Menu m = new Menu();
            MenuAudio();
            GameObject root = new GameObject("Chef_LevelSelection");
            // Kept inactive while the fields are wired, so the menu manager, day cards and detail
            // only start once the root is switched on.
            root.SetActive(false);

            m.Camera = Child<Camera>("MenuCam", root);
            m.Camera.orthographic = true;
            // The MainCamera tag makes this the camera that Camera.main returns, which TapAt
            // relies on.
            m.Camera.tag = "MainCamera";
            m.Camera.transform.position = new Vector3(0, 0, -10);
            // The same CH_MenuCam instance is given to the manager as MenuCam.
            CH_MenuCam menuCam = m.Camera.gameObject.AddComponent<CH_MenuCam>();

            GameObject days = Node("Days", root);
            for (int i = 0; i < 8; i++)
            {
                GameObject day = Node("Day" + i, days);
                // The camera target is 4 units in front of its card, between the card at z 0 and
                // the camera at z -10.
                Node("CamTarget", day).transform.localPosition = new Vector3(0, 0, -4);
                GameObject border = Node("Border", day);
                border.AddComponent<MeshRenderer>().sharedMaterial = Mat();
                border.AddComponent<AnimateAlpha>();
                GameObject postIt = Node("PostIt", day);
                postIt.AddComponent<MeshRenderer>().sharedMaterial = Mat();
                postIt.AddComponent<CH_ToggleOffsetUv>();
                m.Days[i] = day.AddComponent<CH_DaySelect>();
                // The enum value comes straight from the loop index: card 0 gets the first DayId,
                // and card 7 gets the eighth, which lines up with "CH_Tutorial" in DayTitles.
                m.Days[i].dayId = (CH_DaySelect.DayId)i;
                // The cards are 1.6 apart and centred on the camera's x 0. Card 0 is at -5.6, card
                // 3 at -0.8, card 4 at 0.8 and card 7 at 5.6.
                day.transform.position = new Vector3(-5.6f + 1.6f * i, 0, 0);
            }

            GameObject detail = Node("DayDetail", root);
            GameObject title = Node("DayTitle", detail);
            title.AddComponent<UIAnchor>();
            Localized("LblTitle", title);
            Child<UISprite>("SprtBg", title);
            Tweened<TweenPosition>("TitleTween", title);
            title.AddComponent<CH_DayTitle>();
            m.TutorialButton = Node("TutorialButton", detail);
            UIButtonEvent btnTutorial = Button("BtnStartTutorial", m.TutorialButton);
            m.Detail = detail.AddComponent<CH_DayDetail>();
            // This array uses the same index as Days, so entry i is the title of card i.
            m.Detail.DayTitles = new[] { "CH_Day1", "CH_Day2", "CH_Day3", "CH_Day4", "CH_Day5", "CH_Day6", "CH_Day7", "CH_Tutorial" };
            m.Detail.ButtonTargets = new Transform[5];
            // The parenthesised assignment stores the target's transform in the array and then
            // positions it. The targets run along x at 100 per index: target 0 at 0, target 3 at
            // 300, target 4 at 400.
            for (int i = 0; i < 5; i++) (m.Detail.ButtonTargets[i] = Node("Target" + i, detail).transform).localPosition = new Vector3(100 * i, 0, 0);
            // The detail gets the prefab under its inactive holder, not a live button.
            m.Detail.MenuLevelButtonPrefab = MenuLevelButton();
            // The Menu and the detail hold the same tutorial button object.
            m.Detail.TutorialButton = m.TutorialButton;

            GameObject top = Node("TopButtons", root);
            // The tween caller and the TweenPosition it can drive share the TopButtons object. The
            // caller is later given to the manager as ButtonsTween.
            UITweenCaller buttonsTween = top.AddComponent<UITweenCaller>();
            top.AddComponent<TweenPosition>().duration = 0.3f;
            m.Back = MenuAction("BtnBack", top, CH_UIBtnType.Back);
            m.BtnUpgrades = MenuAction("BtnUpgrades", top, CH_UIBtnType.Upgrades);
            m.BtnAchievements = MenuAction("BtnAchievements", top, CH_UIBtnType.Achievements);

            GameObject screens = Node("DetailScreens", root);
            m.AchievementsScreen = Child<BE_UIMenuDetailScreen>("ScrnAchievements", screens);
            m.AchievementsScreen.Type = BE_MenuDetailScreens.Achievements;
            m.UpgradesScreen = Child<BE_UIMenuDetailScreen>("ScrnUpgrades", screens);
            m.UpgradesScreen.Type = BE_MenuDetailScreens.Upgrades;
            // Both screens get a 0.3 s TweenScale on their own object.
            foreach (BE_UIMenuDetailScreen s in new[] { m.AchievementsScreen, m.UpgradesScreen }) s.gameObject.AddComponent<TweenScale>().duration = 0.3f;
            m.Upgrades = Upgrades(m.UpgradesScreen.gameObject, 3);

            // The manager is added after every object it references exists. All its fields are
            // filled before the root is activated.
            CH_MenuManager mm = m.Manager = root.AddComponent<CH_MenuManager>();
            mm.DetailScreens = screens.transform;
            mm.ButtonsTween = buttonsTween;
            // Back's collider becomes the exit collider. The two other top buttons go in
            // TopButtonColliders.
            mm.ExitCollider = m.Back.collider;
            mm.TopButtonColliders = new[] { m.BtnUpgrades.collider, m.BtnAchievements.collider };
            mm.Achievements = m.AchievementsScreen.gameObject;
            // An empty array, so there is nothing to hide but the field is not null.
            mm.HideOnLoad = new GameObject[0];
            mm.DaySelectParent = days.transform;
            mm.MenuCam = menuCam;
            mm.DayDetail = m.Detail;
            mm.BtnStartTutorial = btnTutorial;
            root.SetActive(true);
            // One frame after activation, so the menu has started when the test gets it.
            UnityHost.Frame();
            return m;
        }

        /// <summary>A level scene's objects the tests look at.</summary>
        public class Level
        {
            public CH_Controller Controller;
            public CH_Dish Dish;
            public CH_UIManager UI;
            public TriggerUpwards GoalTrigger;
            public CH_Tappable PanTap;
            public UISessionAchievements Achievements;
            public CH_Fridge Fridge;
            public CH_TutorialController Tutorial;
            /// <summary>
            /// Forwards to the HUD's score label, so it needs UI to be set.
            /// </summary>
            public UILabel LblScore { get { return UI.LblScore; } }
        }

        /// <summary>Every AudioData field (and array) of a sound manager, as the inspector holds them.</summary>
        static T Sounds<T>(string name, GameObject parent) where T : Component
        {
            T c = Child<T>(name, parent);
            // Only public fields are visited. A field gets a new AudioData when its type is
            // exactly AudioData, or a one-element array when it is AudioData[]. All other fields
            // stay as they are.
            foreach (System.Reflection.FieldInfo f in typeof(T).GetFields())
                if (f.FieldType == typeof(AudioData)) f.SetValue(c, new AudioData());
                else if (f.FieldType == typeof(AudioData[])) f.SetValue(c, new[] { new AudioData() });
            return c;
        }

        static PoolData Pool(Component prefab)
        {
            // An existing PoolComponent is reused, such as the one on the ingredient base,
            // trampoline and bonus prefabs; otherwise one is added. Every pool starts with a base
            // size of 5.
            return new PoolData { PooledObject = prefab.GetComponent<PoolComponent>() ?? prefab.gameObject.AddComponent<PoolComponent>(), BasePoolSize = 5 };
        }

        static GameObject Feedback<T>(string name, bool local) where T : Component
        {
            GameObject go = Prefab(name);
            // With local set, the amount label goes under a "LocalTween" child (time feedback).
            // Otherwise it sits right on the prefab (score feedback).
            Child<UILabel>("LblAmount", local ? Node("LocalTween", go) : go);
            go.AddComponent<TweenScale>();
            go.AddComponent<T>();
            return go;
        }

        /// <summary>A tappable collider on the tap layer (8), where CH_InputManager's ray from z -5 finds it.</summary>
        static CH_Tappable Tappable(string name, GameObject parent, float size = 80)
        {
            GameObject go = Layer(name, parent);
            // Layer 8 is the tap layer named in the summary above.
            go.layer = 8;
            // The collider is a size-by-size square, 1 deep. It defaults to 80, and the bonus
            // prefab passes 160.
            go.AddComponent<BoxCollider>().size = new Vector3(size, size, 1);
            return go.AddComponent<CH_Tappable>();
        }

        /// <summary>The ingredient base prefab: rigidbody, particles, the incoming background and the tap collider.</summary>
        static GameObject IngredientBase()
        {
            GameObject go = Prefab("Ingredient");
            go.AddComponent<Rigidbody>();
            go.AddComponent<LimitVelocity>();
            go.AddComponent<PoolComponent>();
            Child<ParticleSystem>("PSRotten", go);
            Child<ParticleSystem>("PSGolden", go);
            Child<UISprite>("SprtIncomingBg", go);
            Tappable("Tap", go);
            // Gives the base a fresh data object. Spawned later reads its IngredientType and
            // IsRotten.
            go.AddComponent<CH_Ingredient>().IngredientData = new CH_IngredientData();
            return go;
        }

        /// <summary>An ingredient's detail prefab: its sprite and its item collider (tag CH_Item).</summary>
        static CH_IngredientPrefab IngredientDetail(Norlera.Model.Chef.Ingredient type)
        {
            GameObject go = Prefab("ING_" + type);
            // The names follow the kind: for Rat the prefab is "ING_Rat" and its sprite
            // "ING_Rat_N", the same sprite the recipe slot prefab starts with.
            Child<UISprite>("SprtBase", Node("GrpScale", go)).spriteName = "ING_" + type + "_N";
            GameObject col = Node("Collider", go);
            // The child is named "Collider", the name DropInGoal and Bounce look up under an
            // item's transform.
            col.tag = "CH_Item";
            // A sphere of radius 30, in the scene's units.
            col.AddComponent<SphereCollider>().radius = 30;
            go.AddComponent<CH_IngredientDetail>().IngredientType = type;
            return new CH_IngredientPrefab { IngredientType = type, Prefab = go };
        }

        static GameObject Trampoline()
        {
            GameObject go = Prefab("Trampoline");
            Child<UISprite>("SprtStart", go);
            Child<UISprite>("SprtEnd", go);
            // BodyScale is created before TapCollider, so the body's BoxCollider comes earlier in
            // the hierarchy than the tap collider's. Bounce takes the first BoxCollider it finds
            // under the trampoline.
            GameObject body = Child<UISprite>("SprtBody", Node("BodyScale", go)).gameObject;
            body.AddComponent<UISpriteAnimation>();
            body.AddComponent<BoxCollider>();
            Child<UISprite>("SprtInfoStart", go);
            Child<UISprite>("SprtInfoEnd", go);
            CH_Tappable tap = Tappable("TapCollider", go);
            go.AddComponent<PoolComponent>();
            // The trampoline keeps a reference to its own tap collider.
            go.AddComponent<CH_Trampoline>().TapCollider = tap;
            return go;
        }

        static GameObject Layer(string name, GameObject parent)
        {
            GameObject go = Node(name, parent);
            // The local position is set to zero, so the new node sits exactly on its parent's
            // origin.
            go.transform.localPosition = Vector3.zero;
            return go;
        }

        static GameObject IngredientSlot()
        {
            GameObject go = Prefab("UIIngredientSlot");
            // Each call builds a separate prefab. One goes to the UI ingredient pool and another
            // to the slot manager.
            Child<UISprite>("SprtIngredient", go).spriteName = "ING_Rat_N";
            go.AddComponent<CH_UIIngredientSlot>();
            return go;
        }

        /// <summary>The bonus prefab: its animated icon, a rigidbody and the tap collider.</summary>
        static GameObject Powerup()
        {
            GameObject go = Prefab("Powerup");
            go.AddComponent<Rigidbody>();
            go.AddComponent<PoolComponent>();
            Child<UIFilledSprite>("SprtIcon", Node("Grp", go)).gameObject.AddComponent<UISpriteAnimation>();
            Tappable("Tap", go, 160);
            // The bonus prefab has no chance entries of its own. The tutorial supplies its own
            // list through TutorialChanceEntries.
            go.AddComponent<CH_Powerup>().ChanceEntries = new CH_PowerupChanceEntry[0];
            return go;
        }

        /// <summary>The fridge: its animation, bonus particles, four slot targets and the spawn origin for the bonus.</summary>
        static CH_Fridge Fridge(GameObject parent)
        {
            GameObject go = Layer("Fridge", parent);
            go.tag = "CH_Fridge";
            Child<Animation>("AnimSprtFridge", go);
            GameObject bonus = Layer("FridgeBonus", go);
            Child<ParticleSystem>("PS_Smoke", bonus);
            Child<ParticleSystem>("PS_Sparks", bonus);
            GameObject targets = Layer("Targets", go);
            // The targets are named Target00 to Target03 and sit at y 600, 40 apart from x 60:
            // Target00 at 60 and Target03 at 180.
            for (int i = 0; i < 4; i++) Node("Target" + i.ToString("00"), targets).transform.localPosition = new Vector3(60 + 40 * i, 600, 0);
            // A trigger box on the fridge object itself, which is also tagged CH_Fridge.
            go.AddComponent<BoxCollider>().isTrigger = true;
            CH_Fridge fridge = go.AddComponent<CH_Fridge>();
            fridge.TargetParent = targets.transform;
            fridge.SpawnOrigin = Layer("SpawnOrigin", go).transform;
            // The bonus spawn origin sits at local (200, 500) on the fridge.
            fridge.SpawnOrigin.localPosition = new Vector3(200, 500, 0);
            return fridge;
        }

        /// <summary>
        /// A level scene (CH_D1...; with tutorial, CH_Tutorial): the scaled UI root with its camera and the scene
        /// layers, the recipe, the camera trigger, the pan goal with its trigger and tap collider, the pools, the
        /// fridge, the spawner, the sounds, the recipe slots, the HUD (time, score, pause, intro, pause menu, victory), the
        /// session achievements, and last the game object (CH_Dish, saved disabled, and CH_Controller), whose
        /// Awake finds the others. Built inactive, then activated as the scene loads.
        /// </summary>
        public static Level Day(System.Action<GameObject> tutorial = null)
        {
            Level l = new Level();
            GameObject root = new GameObject("CH_Level");
            // Kept inactive until every field below is set, so no manager starts with missing
            // references.
            root.SetActive(false);

            GameObject uiRoot = Node("UI Root", root);
            uiRoot.AddComponent<UIRoot>().manualHeight = 768;
            uiRoot.AddComponent<CH_ScaleInfo>();
            Camera camera = Child<Camera>("Camera", uiRoot);
            camera.orthographic = true;
            // An orthographic camera with size 1 on the UI root.
            camera.orthographicSize = 1;
            GameObject scene = Node("Scene", uiRoot);
            // The offset moves the scene origin to the bottom-left of a 1024 by 768 area centred
            // on the UI root, so scene point (512, 384) is the root's centre.
            scene.transform.localPosition = new Vector3(-512, -384, 0);
            Transform[] layers = new Transform[11];
            // Eleven layers named Layer00 to Layer10. Index i is the layer the pool manager
            // receives as LayerNN.
            for (int i = 0; i < layers.Length; i++) layers[i] = Layer("Layer" + i.ToString("00"), scene).transform;
            GameObject splats = Layer("Splats", scene);
            splats.AddComponent<UIPanel>();

            CH_Recipe recipe = Child<CH_Recipe>("Recipe", root);
            recipe.Ingredients = new Norlera.Model.Chef.Ingredient[0];
            recipe.ExtraIngredients = new Norlera.Model.Chef.Ingredient[0];
            BoxCollider view = Child<BoxCollider>("CameraTrigger", scene);
            view.isTrigger = true;
            // Centred at scene (512, 384) and 1024 by 768 in size, the camera trigger covers the
            // whole area that the scene offset lays out.
            view.center = new Vector3(512, 384, 0);
            view.size = new Vector3(1024, 768, 100);
            view.gameObject.AddComponent<CH_CameraTrigger>();

            // The goal sits on layer 5 at scene point (800, 100).
            GameObject goal = Node("Goal", layers[5].gameObject);
            goal.transform.localPosition = new Vector3(800, 100, 0);
            GameObject pan = Layer("GrpPan", goal);
            pan.AddComponent<Animation>();
            Child<ParticleSystem>("PSRotten", pan);
            Child<UISprite>("SprtArrow", goal);
            Child<UILabel>("LblReady", goal);
            foreach (string n in new[] { "LblComboFinish", "LblAllGold", "LblRicochet" }) Child<UILabel>(n, goal).gameObject.AddComponent<TweenScale>();
            foreach (string n in new[] { "PS_Disorder", "PS_Combo", "PS_GoldCombo" }) Child<ParticleSystem>(n, goal);
            // DropInGoal sends its trigger events to this object.
            l.GoalTrigger = Layer("Trigger", goal).AddComponent<TriggerUpwards>();
            l.GoalTrigger.gameObject.AddComponent<BoxCollider>().isTrigger = true;
            l.PanTap = Tappable("PanTap", goal);
            // The goal's fields are set through the CH_Goal component found on the goal object
            // right after CH_GoalPan is added.
            CH_Goal goalC = goal.AddComponent<CH_GoalPan>().GetComponent<CH_Goal>();
            goalC.SprtGoal = Child<UISprite>("SprtGoal", goal);
            // The pan centre is a child of the pan group, not of the goal itself.
            goalC.CurrentPanCenter = Layer("PanCenter", pan).transform;

            CH_PoolManager pools = Child<CH_PoolManager>("_ManageResources", root);
            // Each pool layer gets the scene layer with the same number.
            pools.Layer00 = layers[0]; pools.Layer01 = layers[1]; pools.Layer02 = layers[2]; pools.Layer03 = layers[3];
            pools.Layer04 = layers[4]; pools.Layer05 = layers[5]; pools.Layer06 = layers[6]; pools.Layer07 = layers[7];
            pools.Layer08 = layers[8]; pools.Layer09 = layers[9]; pools.Layer10 = layers[10];
            pools.SplatParent = splats.transform;
            pools.PDTrampoline = Pool(Trampoline().transform);
            pools.PDSplat = Pool(Prefab("Splat").AddComponent<UISprite>());
            pools.PDFeedbackTime = Pool(Feedback<CH_FeedbackTime>("FeedbackTime", true).transform);
            pools.PDFeedbackScore = Pool(Feedback<CH_FeedbackScore>("FeedbackScore", false).transform);
            pools.PDImpact = Pool(Prefab("Impact").AddComponent<ParticleSystem>());
            pools.PDPowerup = Pool(Powerup().transform); pools.PDCutter = Pool(Prefab("Cutter").transform);
            pools.PDGear = Pool(Prefab("Gear").transform); pools.PDFly = Pool(Prefab("Fly").transform);
            pools.PDSecretIngredient = Pool(Prefab("Secret").transform); pools.PDUIIngredient = Pool(IngredientSlot().transform);
            pools.PDPackage = Pool(Prefab("Package").transform); pools.PDStars = Pool(Prefab("Stars").transform);
            pools.PDSmoke = Pool(Prefab("Smoke").transform); pools.PDBoxParts = Pool(Prefab("BoxParts").transform);
            pools.IngredientBase = IngredientBase();
            pools.IngredientPrefabs = new System.Collections.Generic.List<CH_IngredientPrefab>();
            // Every enum value above Invalid gets a detail prefab, so Invalid and anything ordered
            // below it have none.
            foreach (Norlera.Model.Chef.Ingredient i in System.Enum.GetValues(typeof(Norlera.Model.Chef.Ingredient)))
                if (i > Norlera.Model.Chef.Ingredient.Invalid) pools.IngredientPrefabs.Add(IngredientDetail(i));

            // The fridge goes on layer 4, beneath the goal's layer 5.
            l.Fridge = Fridge(layers[4].gameObject);
            Child<CH_Spawner>("Spawner", root);
            Sounds<CH_AudioManager>("AudioManager", root);
            Sounds<VictoryAudioManager>("VictoryAudioManager", root);
            CH_UIIngredientManager slots = Child<CH_UIIngredientManager>("UIIngredientManager", root);
            slots.UIIngredientSettings = new CH_UIIngredientSettings[0];
            // The slot manager has no per-ingredient settings, only the slot prefab.
            slots.UIIngredientSlotPrefab = IngredientSlot();

            GameObject hud = Node("UI", root);
            CH_UIManager ui = l.UI = hud.AddComponent<CH_UIManager>();
            ui.BtnPause = Button("BtnPause", hud).gameObject;
            ui.LblTime = Child<UILabel>("LblTime", hud);
            ui.LblScore = Child<UILabel>("LblScore", hud);
            ui.Screens = Node("Screens", hud);
            ui.SprtScreenBg = Child<UISprite>("SprtScreenBg", hud);
            ui.SprtScreenBg.gameObject.AddComponent<TweenAlpha>();
            GameObject uiRecipe = Node("UIRecipe", hud);
            ui.UIRecipe = uiRecipe.AddComponent<CH_UIRecipe>();
            ui.UIRecipe.IngredientParent = uiRecipe.transform;
            ui.UIRecipe.SprtComboArrow = Child<UISprite>("SprtComboArrow", uiRecipe);
            ui.UIRecipe.SprtComboArrow.gameObject.AddComponent<TweenPosition>();
            GameObject intro = Node("UIIntro", hud);
            Child<UITexture>("SprtMenu", intro).material = Mat();
            Localized("LblName", intro);
            intro.AddComponent<TweenAlpha>().duration = 0.3f;
            ui.UIIntro = intro.AddComponent<CH_UIIntro>();
            GameObject paused = Node("UIPaused", hud);
            ui.UIPaused = paused.AddComponent<CH_UIPaused>();
            ui.UIPaused.BtnContinue = Button("BtnContinue", paused).gameObject;
            ui.UIPaused.BtnRetry = Button("BtnRetry", paused).gameObject;
            ui.UIPaused.BtnExit = Button("BtnExit", paused).gameObject;
            ui.UIPaused.AudioToggle = Child<UIAudioToggle>("AudioToggle", paused);
            // Each sound toggle gets On and Off children under its own object.
            ui.UIPaused.AudioToggle.On = Node("On", ui.UIPaused.AudioToggle.gameObject);
            ui.UIPaused.AudioToggle.Off = Node("Off", ui.UIPaused.AudioToggle.gameObject);
            ui.UIPaused.MusicToggle = Child<UIMusicToggle>("MusicToggle", paused);
            ui.UIPaused.MusicToggle.On = Node("On", ui.UIPaused.MusicToggle.gameObject);
            ui.UIPaused.MusicToggle.Off = Node("Off", ui.UIPaused.MusicToggle.gameObject);
            GameObject victory = Node("UIVictory", hud);
            Child<UITexture>("SprtMenu", victory);
            Child<UILabel>("LblName", victory);
            Child<UILabel>("LblNumScore", Node("GrpScore", victory));
            Child<UILabel>("LblNumCompleted", Node("GrpCompleted", victory));
            Child<UILabel>("LblHighscoreOthers", Node("HighscoreOthersParent", victory)).gameObject.AddComponent<UILabelShadow>();
            GameObject stars = Node("Stars", victory);
            Star("Star", stars, EnchGameId.CH);
            Node("Glow", stars);
            // The highscore animation gets a default clip made in code, named "NewHighscore" and
            // one second long.
            Child<Animation>("NewHighscore", Node("AnchorRight", victory)).clip = new AnimationClip { name = "NewHighscore", length = 1 };
            GameObject buttons = Node("Buttons", victory);
            Child<UISprite>("SprtNext", buttons);
            CH_UIVictory uiVictory = ui.UIVictory = victory.AddComponent<CH_UIVictory>();
            uiVictory.BtnNext = Button("BtnNext", buttons).gameObject;
            uiVictory.BtnRetry = Button("BtnRetry", buttons).gameObject;
            uiVictory.BtnExit = Button("BtnExit", buttons).gameObject;
            l.Achievements = SessionAchievements(root);

            GameObject game = Node("CH_Game", root);
            l.Dish = game.AddComponent<CH_Dish>();
            // The dish is added disabled, the state the summary above gives for it.
            l.Dish.enabled = false;
            // The tutorial callback runs before CH_Controller is added, so anything it adds (the
            // tutorial controller) already exists. It can also find the scene nodes built above.
            if (tutorial != null) tutorial(game);
            // Without a callback, no CH_TutorialController is present and GetComponent leaves
            // Tutorial null.
            l.Tutorial = game.GetComponent<CH_TutorialController>();
            l.Controller = game.AddComponent<CH_Controller>();
            l.Controller.UIManager = ui;
            // The flag follows whether a callback was given, so only Tutorial() builds a tutorial
            // level.
            l.Controller.IsTutorial = tutorial != null;
            // The score and closet targets both sit on layer 8, at its origin.
            l.Controller.ScoreTarget = Layer("ScoreTarget", layers[8].gameObject).transform;
            l.Controller.ClosetTarget = Layer("ClosetTarget", layers[8].gameObject).transform;

            root.SetActive(true);
            // One frame after activation, so the level has started when the test gets it.
            UnityHost.Frame();
            return l;
        }

        /// <summary>
        /// CH_Tutorial: the level scene with the tutorial controller, its recipe (two recipe ingredients, the
        /// three extra ones the fridge shows), six instructions, ten screens, the two drag targets (scene points
        /// (300, 300) and (600, 300)), the fridge tweens and the goal sprite, and a bonus that always gives 5 s.
        /// </summary>
        public static Level Tutorial()
        {
            return Day(game =>
            {
                CH_TutorialController t = game.AddComponent<CH_TutorialController>();
                // One tutorial recipe: two recipe ingredients plus three extra ones.
                t.TutorialRecipes = new[] { new CH_TutorialRecipeEntry {
                    Ingredients = new[] { Norlera.Model.Chef.Ingredient.Rat, Norlera.Model.Chef.Ingredient.Bacon },
                    ExtraIngredients = new[] { Norlera.Model.Chef.Ingredient.GOOD4_BULB, Norlera.Model.Chef.Ingredient.GOOD1_YOLK, Norlera.Model.Chef.Ingredient.GOOD1_SAUSAGE } } };
                GameObject help = Node("Tutorial", game);
                t.Instructions = new GameObject[6];
                // The instructions are named Instruction0 to Instruction5 under the "Tutorial"
                // node of the game object.
                for (int i = 0; i < t.Instructions.Length; i++) t.Instructions[i] = Node("Instruction" + i, help);
                t.Screens = new GameObject[10];
                for (int i = 0; i < t.Screens.Length; i++) t.Screens[i] = Node("Screen" + i, help);
                // One entry with chance 1 is the whole list, so TimePlus5 is the only bonus type
                // available.
                t.TutorialChanceEntries = new[] { new CH_PowerupChanceEntry { PUType = CH_PowerupType.TimePlus5, Chance = 1 } };
                // The game object's parent is the level root, and Day has already built "UI
                // Root/Scene" under it before this callback runs.
                Transform scene = game.transform.parent.FindChild("UI Root/Scene");
                t.DragTarget1 = Node("DragTarget1", scene.gameObject).transform;
                // The drag targets are children of the scene node, so their positions are scene
                // points.
                t.DragTarget1.localPosition = new Vector3(300, 300, 0);
                t.DragTarget2 = Node("DragTarget2", scene.gameObject).transform;
                t.DragTarget2.localPosition = new Vector3(600, 300, 0);
                // The tutorial has a single fridge tween, a TweenPosition under the tutorial node.
                t.FridgeTweens = new UITweener[] { Child<TweenPosition>("FridgeTween", help) };
                t.SprtGoal = Child<UISprite>("SprtGoalHint", help);
            });
        }

        /// <summary>A finger drag between two screen points, as the host feeds it: down, moved in steps, released.</summary>
        public static void Drag(Vector2 from, Vector2 to)
        {
            // Five pressed frames at fractions 0, 0.25, 0.5, 0.75 and 1 of the way. From (0, 0) to
            // (400, 0) the finger passes 0, 100, 200, 300 and 400.
            for (int i = 0; i <= 4; i++)
            {
                UnityHost.SetMouse(Vector2.Lerp(from, to, i / 4f), true);
                UnityHost.Frame();
            }
            // The release comes in a sixth frame at the end point, after the finger has already
            // pressed there once.
            UnityHost.SetMouse(to, false);
            UnityHost.Frame();
        }

        /// <summary>A finger tap at a screen point, as the host feeds it: pressed one frame, released the next.</summary>
        public static void Tap(Vector2 screen)
        {
            // The press and the release each get their own frame, so the game sees the touch begin
            // and then end.
            UnityHost.SetMouse(screen, true);
            UnityHost.Frame();
            UnityHost.SetMouse(screen, false);
            UnityHost.Frame();
        }

        /// <summary>Runs frames until the spawner has put an ingredient of one of the given kinds in play (falling, not in the pan).</summary>
        public static CH_Ingredient Spawned(bool rotten, params Norlera.Model.Chef.Ingredient[] types)
        {
            // The first scan happens before any frame runs. After each scan that finds nothing,
            // one more frame runs, up to 3000 frames. The first match is returned: an enabled
            // ingredient of a listed kind, with the requested rotten flag, not in the pan. With no
            // kinds given, nothing can match.
            for (int n = 0; n < 3000; n++, UnityHost.Frame())
                foreach (CH_Ingredient i in Object.FindObjectsOfType(typeof(CH_Ingredient)))
                    if (i.enabled && System.Array.IndexOf(types, i.IngredientData.IngredientType) >= 0 && i.IngredientData.IsRotten == rotten && i.CurrentState != CH_Ingredient.State.InPan)
                        return i;
            // After 3000 frames without a match the test fails, and the message lists the
            // requested kinds.
            throw new Xunit.Sdk.XunitException("none of " + string.Join(", ", types) + " spawned");
        }

        /// <summary>The item's collider enters the goal's trigger, as the host physics reports it.</summary>
        public static CH_Ingredient DropInGoal(Level l, CH_Ingredient item)
        {
            // The collider comes from the item's "Collider" child and is passed to OnTriggerEnter
            // on the trigger object. No frame runs here. The item is returned so calls can chain.
            l.GoalTrigger.SendMessage("OnTriggerEnter", item.transform.FindChild("Collider").collider);
            return item;
        }

        /// <summary>The trampolines drawn and standing (alive).</summary>
        public static CH_Trampoline[] Trampolines()
        {
            // FindAll returns a new array holding only the trampolines whose state is Alive.
            return System.Array.FindAll((CH_Trampoline[])Object.FindObjectsOfType(typeof(CH_Trampoline)), t => t.CurrentState == CH_Trampoline.State.Alive);
        }

        /// <summary>The item's collider hits the trampoline's, as the host physics reports it to the trampoline.</summary>
        public static void Bounce(CH_Trampoline trampoline, CH_Ingredient item)
        {
            // The trampoline's side is the first BoxCollider found under it, and the item's side
            // is its "Collider" child.
            Collider mine = trampoline.GetComponentInChildren<BoxCollider>(), other = item.transform.FindChild("Collider").collider;
            // The collision is built with a downward normal and one contact at the item collider's
            // position. It is delivered straight to the trampoline's OnCollisionEnter with no
            // physics step.
            trampoline.SendMessage("OnCollisionEnter", new Collision(other, Vector3.down, new ContactPoint(other.transform.position, Vector3.down, mine, other)));
        }

        /// <summary>A tap on the pan (its scene position is its screen position: the UI maps 768 screen pixels to 768 scene units).</summary>
        public static void TapPan(Level l)
        {
            Vector3 p = l.PanTap.transform.position;
            // The pan's world position is turned into a scene point by CH_ScaleInfo and used as
            // the tap's screen point.
            Tap(CH_ScaleInfo.WorldToLBScene(p));
            // Fifty more frames run after the tap, so what the tap sets off can play out before
            // the test checks.
            UnityHost.Frames(50);
        }

        /// <summary>A finger tap at a world point, as the host feeds it: pressed one frame, released the next.</summary>
        public static void TapAt(Vector3 world)
        {
            // This goes through Camera.main, so it taps in the scene whose camera carries the
            // MainCamera tag, such as the menu camera in LevelSelection.
            Vector3 screen = Camera.main.WorldToScreenPoint(world);
            UnityHost.SetMouse(screen, true);
            UnityHost.Frame();
            UnityHost.SetMouse(screen, false);
            UnityHost.Frame();
        }
    }
}
