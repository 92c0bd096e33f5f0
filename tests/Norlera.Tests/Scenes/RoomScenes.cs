/*
 * Builds one tree-house room in code for tests and wraps its objects in RoomScene. RoomScene also
 * drives them: Contact sends trigger messages as the player's collider, Reach and Press pair that
 * with a button and a wait, and TapScreen and Drag feed touches one frame at a time.
 * RoomScenes.Open loads the room's scene first, then builds under one inactive root in a fixed
 * order: the controller before the parts that read it, the cameras before the player. Rewards and
 * mission counts come from the profile's room data in DataController. The root is activated last
 * and one frame runs.
 */
using System.Collections.Generic;
using Norlera.Controller;
using UnityEngine;
using static Norlera.Tests.SceneParts;

namespace Norlera.Tests
{
    /// <summary>A tree-house room scene as built by RoomScenes.Open: the objects the tests drive and look at.</summary>
    public class RoomScene
    {
        public TH_Controller Controller;
        public TH_UIManager UI;
        public TH_CharGotTo Player;
        public Collider PlayerCollider;
        public Camera MainCamera;
        public TH_ThunderView ThunderView;
        public UIButtonEvent InfoButton, Back, Tap;
        public UILocalize InfoText;
        public GameObject Mission, Tutorial;
        /// <summary>
        /// Keyed by tap item, so each item appears only once. Reward trophies all share
        /// TH_TapItem.Reward, so they are kept out of this dictionary and found through Rewards by
        /// their achievement.
        /// </summary>
        public readonly Dictionary<TH_TapItem, TH_InteractiveItem> Items = new Dictionary<TH_TapItem, TH_InteractiveItem>();
        public readonly Dictionary<AchievementId, TH_Reward> Rewards = new Dictionary<AchievementId, TH_Reward>();
        public readonly List<TH_PuzzlePiece> Pieces = new List<TH_PuzzlePiece>();
        public readonly List<TH_PuzzlePieceDing> DingPieces = new List<TH_PuzzlePieceDing>();

        public TH_Controller.State State { get { return Controller.CurrentState; } }

        /// <summary>What the host physics sends when the player walks into (or out of) a trigger.</summary>
        public void Contact(Component trigger, bool enter = true)
        {
            // SendMessage calls the named method on every script of the trigger's object, passing
            // the player's collider. DontRequireReceiver keeps the call silent when no script has
            // that method.
            trigger.gameObject.SendMessage(enter ? "OnTriggerEnter" : "OnTriggerExit", PlayerCollider, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>The player walks into the item's range; its interaction button then waits out its show tween.</summary>
        public void Reach(TH_TapItem item)
        {
            Contact(Items[item].Trigger);
            // Runs 40 frames. Wait, by contrast, turns seconds into ceil(seconds × 60) + 1 frames,
            // so 0.3 s gives 18 + 1 = 19 frames and 1 s gives 61.
            UnityHost.Frames(40);
        }

        /// <summary>Presses the interaction button offered for an item (slot 1: talk and doors, slot 2: trophies).</summary>
        public void Press(TH_UIInteract slot, int frames = 40)
        {
            // Grp/Btn is the path Interact builds: the button under the slot's Grp child. The
            // frame count is passed on to Click.
            Click(slot.transform.FindChild("Grp/Btn"), frames);
        }

        /// <summary>Runs the given seconds of frames.</summary>
        public static void Wait(float seconds) { UnityHost.Frames(Mathf.CeilToInt(seconds * 60f) + 1); }

        /// <summary>One finger tap at a screen point, as the host reports it (down one frame, up the next).</summary>
        public static void TapScreen(Vector2 pos)
        {
            // A drag with no steps: Began on one frame and Ended on the next. Drag then clears the
            // touches, and one more frame runs with no finger, three frames in all.
            Drag(pos, pos, 0);
            UnityHost.Frame();
        }

        /// <summary>A finger dragged across the screen from one point to another over some frames.</summary>
        public static void Drag(Vector2 from, Vector2 to, int steps)
        {
            UnityHost.SetTouches(new Touch { fingerId = 0, position = from, phase = TouchPhase.Began });
            UnityHost.Frame();
            // The Moved positions step evenly toward the end point. With 4 steps from (0, 0) to
            // (100, 0) they are 25, 50, 75 and 100, so the last Moved already sits on the end
            // point. With 0 steps the loop is skipped and nothing is divided by zero.
            for (int i = 1; i <= steps; i++)
            {
                UnityHost.SetTouches(new Touch { fingerId = 0, position = Vector2.Lerp(from, to, i / (float)steps), phase = TouchPhase.Moved });
                UnityHost.Frame();
            }
            UnityHost.SetTouches(new Touch { fingerId = 0, position = to, phase = TouchPhase.Ended });
            UnityHost.Frame();
            // Clears the touches after the Ended frame, so later frames see no finger.
            UnityHost.SetTouches();
        }
    }

    /// <summary>
    /// The five tree-house rooms (hall, garden, living, kitchen, basement), built the same way: the room's
    /// TH_Controller, UI, cameras, player with its NavMeshAgent, spawn points, doors, characters, rewards and
    /// puzzle pieces. Each room holds a door to every other room, the garden holds the trunk, each room holds
    /// one puzzle piece per mission of its own, and the living room also the piece of Twiggo's first mission
    /// (the one the tutorial finds there).
    /// </summary>
    public static class RoomScenes
    {
        /// <summary>
        /// The hall has no entry, so it gets no characters. SideChar must hold every room MainChar
        /// holds, because Open reads both with the same key.
        /// </summary>
        static readonly Dictionary<RoomId, TH_TapItem> MainChar = new Dictionary<RoomId, TH_TapItem> {
            { RoomId.Garden, TH_TapItem.Twiggy }, { RoomId.Kitchen, TH_TapItem.Chef }, { RoomId.Living, TH_TapItem.Stomp }, { RoomId.Basement, TH_TapItem.Edison } };
        static readonly Dictionary<RoomId, TH_TapItem> SideChar = new Dictionary<RoomId, TH_TapItem> {
            { RoomId.Garden, TH_TapItem.Twiggo }, { RoomId.Living, TH_TapItem.Clara }, { RoomId.Kitchen, TH_TapItem.Grammy }, { RoomId.Basement, TH_TapItem.Ding } };

        /// <summary>
        /// Loads the room's level and creates its objects under one inactive root, then activates it as
        /// the scene load does, and runs one frame (Start: entry states begin). The profile must exist.
        /// </summary>
        public static RoomScene Open(RoomId id)
        {
            // The scene load and its frame come before any object is made here, so loading the
            // level cannot remove the objects built below.
            Application.LoadLevel(GL_Loading.RoomToScene(id).ToString());
            UnityHost.Frame();
            var s = new RoomScene();
            // The root takes the room's name in capitals, for example GARDEN for the garden.
            GameObject root = new GameObject(id.ToString().ToUpper());
            root.SetActive(false);

            // The room controller comes first: pieces and NPCs read it in their Awake.
            TH_Controller ctrl = s.Controller = Child<TH_Controller>("TH_Controller", root);
            ctrl.Room = id;
            ctrl.RewardParent = Node("REWARDS", root).transform;
            ctrl.MainConversation = Conversation("MainConversation", root);
            ctrl.SideConversation = Conversation("SideConversation", root);

            Audio(root);
            Info(s, root);
            // Builds the arrow child first, then puts the TH_TutorialArrow component on its parent
            // node, once its UITexture child exists.
            Child<UITexture>("Arrow", Node("TH_TutorialArrow", root)).transform.parent.gameObject.AddComponent<TH_TutorialArrow>();
            UIManager(s, root, id);
            // Cameras must come before Player, because Player reads s.MainCamera and s.ThunderView
            // and looks up AdventureCamera by path, all made in Cameras.
            Cameras(s, root, ctrl.RewardParent);
            Player(s, root);

            // One spawn point for each place the player can come from. Only garden_menu is marked
            // as the default.
            foreach (Scenes_Ench from in new[] { Scenes_Ench.garden_menu, Scenes_Ench.hall, Scenes_Ench.garden, Scenes_Ench.living, Scenes_Ench.kitchen, Scenes_Ench.basement, Scenes_Ench.trunk })
            {
                var spawn = Child<TH_SpawnPoint>("Spawn_" + from, root);
                spawn.ComingFrom = from;
                spawn.DefaultSpawn = from == Scenes_Ench.garden_menu;
                // z is -10 times the enum value of from, so a value of 2 places that spawn at z =
                // -20 and every spawn gets its own spot.
                spawn.transform.position = new Vector3(0f, 0f, -10f * (int)from);  // all facing the pieces ahead (+z)
            }
            Child<BoxCollider>("Ground", root).size = new Vector3(200f, 1f, 200f);
            s.Tutorial = Node("TUTORIAL", root);
            // The three tutorial triggers are sphere triggers of radius 3.
            foreach (string t in new[] { "TriggerWalk", "TriggerTalk", "TriggerPuzzleRange" }) Trigger(t, s.Tutorial);

            foreach (RoomId other in new[] { RoomId.Hall, RoomId.Garden, RoomId.Living, RoomId.Kitchen, RoomId.Basement })
                if (other != id) Item(s, root, (TH_TapItem)System.Enum.Parse(typeof(TH_TapItem), "Door_" + other), TH_SelectIcon.Door);
            if (id == RoomId.Garden) Item(s, root, TH_TapItem.Trunk, TH_SelectIcon.Door);

            // Rooms missing from MainChar, the hall here, get neither character.
            if (MainChar.ContainsKey(id))
            {
                TH_InteractiveItem npc = Item(s, root, MainChar[id], TH_SelectIcon.SpeechBubble);
                npc.gameObject.AddComponent<TH_CharAnimation>();
                var anim = npc.GetComponent<TH_CharAnimation>();
                anim.Conversation = ctrl.MainConversation;
                // Each assignment inside the call sets an animation field and passes the same
                // string on as a clip name, so the fields always name clips that exist. Main
                // characters get one-second clips and side characters two-second ones.
                anim.Char = Animated("Char", npc.gameObject, 1f, anim.FirstCam = "first", anim.FistIdle = "firstIdle", anim.Idle = "idle", anim.Talk = "talk");
                TH_InteractiveItem side = Item(s, root, SideChar[id], TH_SelectIcon.SpeechBubble);
                Node("Questionmark", side.gameObject);
                var sideAnim = side.gameObject.AddComponent<TH_SideCharAnimation>();
                sideAnim.Conversation = ctrl.SideConversation;
                sideAnim.Char = Animated("Char", side.gameObject, 2f, sideAnim.FirstCam = "first", sideAnim.ClueIdle = "clue", sideAnim.Idle = "idle");
            }

            // The room's rewards and missions come from the loaded profile, so they follow the
            // saved game.
            RoomController room = DataController.Instance.GameData.AccountGlobalController.RoomListController.Room(id);
            foreach (RewardController r in room.Rewards)
            {
                // Each reward becomes a trophy item named RWD_ plus its achievement, under
                // RewardParent, with a camera and a particle system named after it.
                TH_InteractiveItem item = Item(s, ctrl.RewardParent.gameObject, TH_TapItem.Reward, TH_SelectIcon.Trophy, "RWD_" + r.LinkedAchievement);
                // A second reward with the same achievement would replace the first in Rewards.
                TH_Reward reward = s.Rewards[r.LinkedAchievement] = item.gameObject.AddComponent<TH_Reward>();
                reward.LinkedAchievement = r.LinkedAchievement;
                Child<Camera>(item.name + "_CAM", ctrl.RewardParent.gameObject).gameObject.AddComponent<TH_RewardCamera>();
                Child<ParticleSystem>(item.name + "_PS", ctrl.RewardParent.gameObject);
            }
            if (id == RoomId.Hall)
            {
                Child<Camera>("GOLD_TROPHY_CAM", root);
                Child<Camera>("REWARD_HALL_PAINTING_CAM", root);
                // The hall also gets gold trophies and paintings as trophy items, alongside their
                // own camera objects.
                Item(s, root, TH_TapItem.Hall_GoldTrophies, TH_SelectIcon.Trophy);
                Item(s, root, TH_TapItem.Hall_Paintings, TH_SelectIcon.Trophy);
            }

            // The piece count follows the room's mission count in the profile.
            Pieces(s, root, id, room.Missions.Count);
            // Slot 12 puts this extra piece in Holder12 at z = 30 + 10 × 12 = 150. That stays
            // clear of the living room's own slots, which start at 0, while the room has fewer
            // than 13 missions.
            if (id == RoomId.Living) Piece(s, root.transform.FindChild("PIECES").gameObject, RoomId.Garden, 1, 12);  // the tutorial finds Twiggo's first piece here
            root.SetActive(true);
            UnityHost.Frame();
            return s;
        }

        /// <summary>
        /// Creates a named child and switches it off before activation, so it stays off when the
        /// root turns on.
        /// </summary>
        static GameObject Hidden(string name, GameObject parent)
        {
            GameObject go = Node(name, parent);
            go.SetActive(false);
            return go;
        }

        static TH_Conversation Conversation(string name, GameObject root)
        {
            TH_Conversation c = Child<TH_Conversation>(name, root);
            // Each conversation gets a camera that starts off and a ThunderPos at world position
            // (1, 0, 1).
            Hidden("ConversationCamera", c.gameObject).AddComponent<Camera>();
            Node("ThunderPos", c.gameObject).transform.position = new Vector3(1f, 0f, 1f);
            return c;
        }

        static GameObject Animated(string name, GameObject parent, float length, params string[] clips)
        {
            Animation anim = Child<Animation>(name, parent);
            // Each clip's frames run from 0 to length × 60, rounded: 1 s gives 60 and 2 s gives
            // 120. Every name gets its own new, empty AnimationClip.
            foreach (string c in clips) anim.AddClip(new AnimationClip(), c, 0, Mathf.RoundToInt(length * 60f));
            return anim.gameObject;
        }

        /// <summary>
        /// A sphere trigger of radius 3 unless given; the basement's piece holders use 10.
        /// </summary>
        static TriggerUpwards Trigger(string name, GameObject parent, float radius = 3f)
        {
            TriggerUpwards t = Child<TriggerUpwards>(name, parent);
            var sphere = t.gameObject.AddComponent<SphereCollider>();
            sphere.radius = radius;
            sphere.isTrigger = true;
            return t;
        }

        /// <summary>An interactive item: tappable, trigger range child and place in the scene.</summary>
        static TH_InteractiveItem Item(RoomScene s, GameObject parent, TH_TapItem tap, TH_SelectIcon icon, string name = null)
        {
            GameObject go = Node(name ?? tap.ToString(), parent);
            // x steps by 5 for each item already in Items, so the first item sits at x = 0 and the
            // next at 5. Rewards are never added to Items, so they do not push later items along.
            go.transform.position = new Vector3(5f * s.Items.Count, 0f, 20f);
            TH_Tappable tappable = go.AddComponent<TH_Tappable>();
            tappable.TapItem = tap;
            tappable.Icon = icon;
            TH_InteractiveItem item = go.AddComponent<TH_InteractiveItem>();
            item.Trigger = Trigger("Range", go);
            if (tap != TH_TapItem.Reward) s.Items[tap] = item;
            return item;
        }

        /// <summary>
        /// A sound whose clip lasts the given number of seconds, one by default.
        /// </summary>
        static AudioData Sound(float length = 1f) { return new AudioData { AudioClip = new AudioClip { length = length } }; }

        static void Audio(GameObject root)
        {
            TH_AudioManager a = Child<TH_AudioManager>("TH_AudioManager", root);
            // Music and GizmosTheme last 60 s, DingSound 2 s, and the rest 1 s.
            a.AmbientSound = Sound(); a.Music = Sound(60f); a.GizmosTheme = Sound(60f); a.RewardUnlocked = Sound();
            a.OpenTrunk = Sound(); a.CloseTrunk = Sound(); a.PuzzlePieceFound = Sound(); a.PuzzlePieceInView = Sound();
            a.ThunderDestination = Sound(); a.ThunderViewOFF = Sound(); a.ThunderViewON = Sound(); a.DingSound = Sound(2f);
            a.GrammySounds = new List<AudioData>();
            // Twelve Grammy sounds of 3 s each.
            for (int i = 0; i < 12; i++) a.GrammySounds.Add(Sound(3f));
        }

        static void Info(RoomScene s, GameObject root)
        {
            GameObject info = Node("TH_GameInfo", root);
            GameObject grp = Node("Grp", info);
            grp.AddComponent<TweenAlpha>().duration = 0.3f;
            // The info label and button are kept as the handles the tests use.
            s.InfoText = Localized("Lbl", grp).GetComponent<UILocalize>();
            Child<UILabel>("LblBtn", grp);
            s.InfoButton = Button("Btn", grp);
            Child<UISprite>("SprtIconBtn", grp);
            info.AddComponent<TH_GameInfo>();
        }

        /// <summary>
        /// Adds a tweener with the given duration, 0.3 s unless given.
        /// </summary>
        static T Tween<T>(GameObject go, float duration = 0.3f) where T : UITweener
        {
            T t = go.AddComponent<T>();
            t.duration = duration;
            return t;
        }

        static TH_UIInteract Interact(string name, GameObject parent, params TH_SelectIcon[] icons)
        {
            GameObject go = Node(name, parent);
            GameObject grp = Node("Grp", go);
            Tween<TweenScale>(grp);
            Localized("Lbl", grp);
            Button("Btn", grp);
            // One sprite per icon, named from the enum: SprtSpeechBubble and SprtDoor on the first
            // slot, SprtTrophy on the second.
            foreach (TH_SelectIcon icon in icons) Child<UISprite>("Sprt" + icon, grp);
            TH_UIInteract ui = go.AddComponent<TH_UIInteract>();
            ui.Icons = icons;
            return ui;
        }

        static void UIManager(RoomScene s, GameObject root, RoomId id)
        {
            GameObject ui = Node("UI", root);
            TH_UIManager m = s.UI = ui.AddComponent<TH_UIManager>();
            // BtnBack sits inside GrpBack, and its UIButtonEvent becomes the test's Back.
            m.BtnBack = Node("BtnBack", Node("GrpBack", ui)).transform;
            s.Back = m.BtnBack.gameObject.AddComponent<UIButtonEvent>();
            m.TwnFade = Tween<TweenAlpha>(Node("Fade", ui));
            // The fade starts from alpha 0.
            m.TwnFade.from = 0f;
            m.BtnTap = Child<BoxCollider>("BtnTap", ui);
            s.Tap = m.BtnTap.gameObject.AddComponent<UIButtonEvent>();
            // The puzzle-found panel and both clue images start switched off.
            m.PuzzleFound = Hidden("PuzzleFound", ui);
            m.GoImgClueGarden = Hidden("ImgClueGarden", ui);
            m.GoImgClueLiving = Hidden("ImgClueLiving", ui);
            m.MatClueGarden = new Material(Shader.Find("Unlit/Texture"));
            m.MatClueLiving = new Material(Shader.Find("Unlit/Texture"));
            m.Interact1 = Interact("Interact1", ui, TH_SelectIcon.SpeechBubble, TH_SelectIcon.Door);
            m.Interact2 = Interact("Interact2", ui, TH_SelectIcon.Trophy);

            m.BtnPause = Button("BtnPause", ui);
            m.TwnBtnPause = Tween<TweenAlpha>(m.BtnPause.gameObject);
            m.BtnThunderView = Button("BtnThunderView", Node("GrpThunderView", ui));
            // The thunder view's tween drives the button's group rather than the button itself.
            m.TwnBtnThunderView = Tween<TweenAlpha>(m.BtnThunderView.transform.parent.gameObject);
            m.SprtThunderViewOn = Child<UISprite>("SprtOn", m.BtnThunderView.gameObject);
            m.SprtThunderViewOff = Child<UISprite>("SprtOff", m.BtnThunderView.gameObject);

            // Pause menu (active at load: TH_Controller finds its switches): continue and exit rows, audio and music switches.
            GameObject paused = Node("UIPaused", ui);
            m.TwnUIPaused = Tween<TweenAlpha>(paused);
            TH_UIPaused p = m.UIPaused = paused.AddComponent<TH_UIPaused>();
            p.BtnContinue = PauseRow("Continue", paused);
            p.BtnExit = PauseRow("Exit", paused);
            p.AudioToggle = Child<UIAudioToggle>("AudioToggle", paused);
            p.MusicToggle = Child<UIMusicToggle>("MusicToggle", paused);

            // Reward info: the achievement row, the reward name plate, the game name and the lock.
            GameObject info = Node("RewardInfo", ui);
            m.RewardInfo = info.AddComponent<TH_UIRewardInfo>();
            m.RewardInfo.TweenList = new List<UITweener> { Tween<TweenAlpha>(info) };
            // The achievement row comes from AchievementPrefab, is moved under the reward info and
            // is switched on.
            GameObject row = AchievementPrefab();
            row.transform.parent = info.transform;
            row.SetActive(true);
            GameObject plate = Node("TwnRewardName", Node("AnchRewardName", info));
            UILabel name = Localized("Lbl", Node("LblParent", plate));
            // The name plate's background is set to adjust to the name label.
            Child<UIAdjustToWidget>("Bg", plate).Target = name;
            GameObject ach = Node("TwnAch", info);
            Localized("LblGame", ach);
            Node("LockParent", ach);
            // Reward info is switched off only after its children are built, so it starts hidden
            // when the root activates.
            info.SetActive(false);

            // The side character's conversation panel: a clue picture (Twiggo, Clara) or a sound button (Grammy, Ding).
            m.ConversationSide = Hidden("ConversationSide", ui);
            s.Mission = Node("Mission", m.ConversationSide);
            Material clue = new Material(Shader.Find("Unlit/Texture"));
            // The garden and living room get a clue picture, named ST_TwiggooCluesRiddles or
            // ST_ClaraCluesPhoto. Every other room, the hall included, gets a sound button
            // instead. The clue material goes only to the Twiggo and Clara missions.
            if (id == RoomId.Garden || id == RoomId.Living) Node(id == RoomId.Garden ? "ST_TwiggooCluesRiddles" : "ST_ClaraCluesPhoto", Node("GrpClue", s.Mission));
            else Button("Btn", Node("GrpBtn", s.Mission));
            if (id == RoomId.Garden) s.Mission.AddComponent<TH_MissionTwiggo>().ClueMat = clue;
            if (id == RoomId.Living) s.Mission.AddComponent<TH_MissionClara>().ClueMat = clue;
            if (id == RoomId.Kitchen) s.Mission.AddComponent<TH_MissionGrammy>();
            if (id == RoomId.Basement) s.Mission.AddComponent<TH_MissionDing>();

            // Inventory: the toggle, the map button and one clue button per room with missions.
            GameObject inv = Node("UIInventory", ui);
            m.TwnUIInventory = Tween<TweenPosition>(inv);
            foreach (string grp in new[] { "GrpToggle", "GrpMap", "GrpClueGarden", "GrpClueKitchen", "GrpClueBasement", "GrpClueLiving" })
            {
                GameObject g = Node(grp, inv);
                Tween<TweenPosition>(g, 0.5f);
                Button("Btn", g);
                // Only GrpToggle starts switched on; the map and clue groups start off.
                g.SetActive(grp == "GrpToggle");
            }
            m.UIInventory = inv.AddComponent<TH_UIInventory>();

            // Map: one room each, with its lock and thunder marker, the show (group 0) and zoom (group 1) tweens.
            GameObject map = Node("UIMap", ui);
            foreach (RoomId r in new[] { RoomId.Hall, RoomId.Garden, RoomId.Living, RoomId.Kitchen, RoomId.Basement })
            {
                GameObject mr = Node("Map" + r, map);
                Button("Btn", mr);
                Child<UILabel>("Lbl", mr);
                Node("SprtThunder", mr);
                Node("PnlLock", mr);
                Tween<TweenScale>(mr);
                // The zoom tween takes 0.4 s and runs in tween group 1, while the scale tween
                // stays in the default group.
                Tween<TweenPosition>(mr, 0.4f).tweenGroup = 1;
                mr.AddComponent<TH_UIMapRoom>().Room = r;
            }
            GameObject choice = Node("GrpChoice", map);
            Button("Btn", Node("GrpEnter", choice));
            GameObject play = Node("GrpPlay", choice);
            Button("Btn", play);
            Child<UILabel>("Lbl", play);
            m.UIMap = map.AddComponent<TH_UIMap>();
        }

        static GameObject PauseRow(string name, GameObject parent)
        {
            GameObject row = Node("Grp" + name, parent);
            Child<UISprite>("Sprt" + name, row);
            // The label is localized with the key TH_ plus the row name, for example TH_Continue,
            // and takes its font from its own child.
            UILabel lbl = Localized("Lbl", row, "TH_" + name);
            lbl.font = Child<UIFont>("Font", row);
            GameObject btn = Node("Btn" + name, row);
            btn.AddComponent<UISlicedSprite>();
            btn.AddComponent<BoxCollider>();
            btn.AddComponent<UIButtonEvent>();
            // Returns the Btn object, which carries the sprite, collider and button event.
            return btn;
        }

        static void Cameras(RoomScene s, GameObject root, Transform rewards)
        {
            GameObject cams = Node("TH_CamManager", root);
            TH_CamManager cm = cams.AddComponent<TH_CamManager>();
            cm.RewardCamParent = rewards;
            // The fly camera starts switched off and carries a five-second fly clip.
            cm.CameraFly = Hidden("CameraFly", cams);
            cm.CameraFly.AddComponent<Camera>();
            cm.CameraFly.AddComponent<Animation>().clip = new AnimationClip { name = "fly", length = 5f };

            // The main camera is the thunder view's; the adventure camera moves the same camera.
            GameObject main = Node("Main Camera", cams);
            s.MainCamera = main.AddComponent<Camera>();
            main.AddComponent<UICamera>();
            main.transform.position = new Vector3(0f, 10f, -20f);
            TH_ThunderView tv = s.ThunderView = main.AddComponent<TH_ThunderView>();
            // One camera serves as both the main and the helper camera.
            tv.MainCamera = tv.HelperCamera = s.MainCamera;
            tv.HTweak = 180f;  // a drag across the screen turns half a turn
            tv.VTweak = 90f;

            TH_AdventureCamera adv = Child<TH_AdventureCamera>("AdventureCamera", cams);
            adv.MainCamera = s.MainCamera;
            TH_ThirdPersonFollow follow = Child<TH_ThirdPersonFollow>("ThirdPersonTarget", cams);
            // The follow target has a trigger sphere.
            follow.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            adv.ThirdPersonTarget = follow.transform;
            adv.SmoothTarget = Node("SmoothTarget", adv.gameObject).transform;
            adv.StartOutOfTriggerRange = true;
        }

        static void Player(RoomScene s, GameObject root)
        {
            GameObject parent = Node("PLAYER", root);
            GameObject thunder = Node("TH_Thunder", parent);
            thunder.tag = "Player";
            // The CharacterController is the collider that Contact passes to triggers.
            s.PlayerCollider = thunder.AddComponent<CharacterController>();
            thunder.AddComponent<NavMeshAgent>();
            // Model carries the four character clips, named by TH_CharGotTo's own constants.
            Animated("Model", thunder, 1f, TH_CharGotTo.StrIdleAnim, TH_CharGotTo.StrIdleTalkingAnim, TH_CharGotTo.StrWalkAnim, TH_CharGotTo.StrRunAnim);
            s.Player = thunder.AddComponent<TH_CharGotTo>();
            s.Player.MainCamera = s.MainCamera;
            s.Player.Allowed = 1;
            // 1 << 5 is 32, a mask holding only layer 5.
            s.Player.UIMask = 1 << 5;
            Animated("Paw", Node("TH_VisualMoveTarget", parent), 1f, TH_CharGotTo.StrPawAnim);
            s.ThunderView.Thunder = thunder;
            // This path resolves because Cameras has already built TH_CamManager with an
            // AdventureCamera child under root.
            root.transform.FindChild("TH_CamManager/AdventureCamera").GetComponent<TH_AdventureCamera>().Player = thunder.transform;
        }

        /// <summary>One puzzle piece per mission of the room (in the basement, the pieces of Ding's missions), and the helper they share.</summary>
        static void Pieces(RoomScene s, GameObject root, RoomId id, int missions)
        {
            GameObject helper = Node("TH_PuzzlePieceHelper", root);
            TH_PuzzlePieceHelper h = helper.AddComponent<TH_PuzzlePieceHelper>();
            h.PsStars = Child<ParticleSystem>("PsStars", helper);
            h.Appear = Node("Appear", helper);
            h.Appear.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
            // All three piece colours are white and differ only in alpha: 0 for transparent, 0.3
            // for out of range and 1 for visible.
            h.Transparent = new Color(1f, 1f, 1f, 0f);
            h.OutOfRange = new Color(1f, 1f, 1f, 0.3f);
            h.Visible = Color.white;
            GameObject pieces = Node("PIECES", root);
            for (int i = 0; i < missions; i++)
            {
                // Outside the basement, mission i takes slot i at z = 30 + 10i, so three missions
                // give pieces at z 30, 40 and 50.
                if (id != RoomId.Basement) { Piece(s, pieces, id, i, i); continue; }
                GameObject holder = Node("Holder" + i, pieces);
                // A basement piece has a radius-10 trigger on its holder and sits under a Lift
                // node with a 60-frame TH_PuzzleDing clip.
                Trigger("Piece" + i + "_TR", holder, 10f);
                GameObject go = Node("Piece" + i, Node("Lift" + i, holder));
                go.transform.position = new Vector3(0f, 1f, 30f + 10f * i);
                go.AddComponent<SphereCollider>().isTrigger = true;
                go.AddComponent<Animation>().AddClip(new AnimationClip(), "TH_PuzzleDing", 0, 60);
                s.DingPieces.Add(go.AddComponent<TH_PuzzlePieceDing>());
                // DingPieces starts empty and gains one entry on each pass, so index i is the
                // piece just added.
                s.DingPieces[i].MissionIndex = i;
            }
        }

        static TH_PuzzlePiece Piece(RoomScene s, GameObject pieces, RoomId id, int mission, int slot)
        {
            GameObject holder = Node("Holder" + slot, pieces);
            Trigger("Piece" + slot + "_TR", holder);
            GameObject go = Node("Piece" + slot, holder);
            go.transform.position = new Vector3(0f, 1f, 30f + 10f * slot);
            // Each regular piece gets its own Diffuse material and a trigger sphere. The piece
            // records its room and mission, which can differ from its slot.
            go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
            go.AddComponent<SphereCollider>().isTrigger = true;
            TH_PuzzlePiece p = go.AddComponent<TH_PuzzlePiece>();
            p.RoomId = id;
            p.MissionIndex = mission;
            s.Pieces.Add(p);
            return p;
        }
    }
}
