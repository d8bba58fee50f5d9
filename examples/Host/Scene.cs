/*
 * Builds the game's scene in code under one root after filling the in-memory PlayFab title. Child
 * parents every object, Screen pairs a UIElement with a UIScreen, and BuildCanvas, BuildVR,
 * BuildLevels and BuildWaves each fill one branch. Objects refer to one another by reference and
 * by names that must agree: the store name and SKUs with the title's "Default" store, the "Scene0"
 * category with the close button's navigation pointer, and the "Scene/MasterCanvas" path with
 * WireStats' lookup. Activation comes before the pause reset and the stat wiring.
 */
using System.Linq;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRTK;

namespace TELVEZO.Host
{
    /// <summary>
    /// Builds in code the scene that the game's start needs, with the values an inspector would hold: the canvas
    /// and its screens, the GameManager with the managers beneath it, the levels, the wave game and a camera.
    /// Everything is built under an inactive root and switched on at the end, as a scene loads.
    /// </summary>
    public static class Scene
    {
        /// <summary>
        /// With the default of 3, BuildLevels makes the levels "1", "2", "3" and "Infinite".
        /// </summary>
        public static GameObject Build(int levelCount = 3)
        {
            // The title is reset and filled before any object of the scene exists.
            Title.Fill();
            var root = new GameObject("Scene");
            // While the root is inactive, Unity holds back Awake and OnEnable of every component
            // added below it; they run at SetActive(true), when every reference set here is
            // already in place.
            root.SetActive(false);
            var camera = Child(root, "Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            BuildCanvas(root);
            var game = Child(root, "GameManager");
            game.AddComponent<GameManager>();
            game.AddComponent<GameState_GameOver>().deleteSavedGameOnGameOver = false;
            Child(game, "HeadsetFade").AddComponent<VRTK_HeadsetFade>();
            Child(game, "UIManager").AddComponent<UIManager>();
            Child(game, "BackendManager").AddComponent<BackendManagerPlayfab>();
            Child(game, "GameData").AddComponent<GameData>();
            Child(game, "PlayerManager").AddComponent<PlayerManager>();
            Child(game, "DataCache").AddComponent<DataCache>();
            Child(game, "WordValidator").AddComponent<WordValidator>();
            Child(game, "Serializer").AddComponent<Serializer>();
            Child(game, "HighscoreManager").AddComponent<HighscoreManager>();
            Child(game, "StoreManager").AddComponent<StoreManager>();
            // "Default" is the key Title.Fill gives the store holding laser, shield and fuel.
            Child(game, "Store").AddComponent<PlayfabStore>().storeName = "Default";
            Child(game, "SoundManager").AddComponent<SoundManager>();
            Child(game, "TutorialManager").AddComponent<TutorialManager>();
            Child(game, "SettingsManager").AddComponent<SettingsManager>();
            var save = Child(game, "SaveManager");
            save.AddComponent<Saver>();
            save.AddComponent<SaveManager>();
            var network = Child(game, "NetworkManager");
            network.AddComponent<MultiplayerConnection>();
            // Two players start a match; the two spawn position and avatar prefab entries are as
            // many as the multiplayer start locations and avatars BuildVR adds.
            network.AddComponent<NetworkManager>().playerCountToStart = 2;
            var match = network.AddComponent<MultiplayerGameConfig>().config;
            match.spawnPositions.AddRange(new[] { 0, 1 });
            match.avatarPrefabs.AddRange(new[] { 0, 1 });
            BuildVR(game);
            BuildLevels(game, levelCount);
            // The stats and hooks are kept for WireStats, which runs only once the root is active.
            var stats = Child(game, "PlayerStatusManager").AddComponent<PlayerStatusManager>();
            var pool = Child(game, "PoolManager").AddComponent<PoolManager>();
            var hooks = BuildWaves(game);
            // Every held-back Awake and OnEnable call runs here.
            root.SetActive(true);
            // SendMessage calls each method named Reset on the components of the pause button's
            // object, after activation.
            GamePauseMenuButton.Instance.SendMessage("Reset");
            // WireStats finds the canvas with GameObject.Find, which returns only active objects,
            // so it must follow SetActive(true).
            WireStats(stats, hooks);
            return root;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            // With worldPositionStays false the new object keeps its zero local position and
            // rotation, so it sits at its parent's origin.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>
        /// Element and screen get the same startHidden; only LoadingScreen passes false and shows
        /// at start. Category "Scene0" with elementName equal to the object's name is the pair the
        /// store's close button points at.
        /// </summary>
        static T Screen<T>(GameObject canvas, string name, bool startHidden = true) where T : UIScreen
        {
            var go = Child(canvas, name);
            var element = go.AddComponent<UIElement>();
            element.elementCategory = "Scene0";
            element.elementName = name;
            element.disableWhenHidden = true;
            var screen = go.AddComponent<T>();
            screen.startHidden = startHidden;
            element.startHidden = startHidden;
            return screen;
        }

        static Button Button(GameObject parent, string name)
        {
            var button = Child(parent, name).AddComponent<Button>();
            // Each button gets a "Label" child with a TextMeshProUGUI for its text.
            Child(button.gameObject, "Label").AddComponent<TextMeshProUGUI>();
            return button;
        }

        static void BuildCanvas(GameObject root)
        {
            var canvas = Child(root, "MasterCanvas");
            canvas.AddComponent<Canvas>();
            canvas.AddComponent<CursorLocker>();
            var loading = Screen<LoadingScreen>(canvas, "LoadingScreen", false);
            // The loading screen gets a Canvas of its own, nested in the master canvas.
            loading.gameObject.AddComponent<Canvas>();
            Child(loading.gameObject, "LoadingBig");
            Child(loading.gameObject, "LoadingSmall");
            var tips = Screen<TipScreen>(canvas, "TipScreen");
            tips.textMeshText = Child(tips.gameObject, "Tip").AddComponent<TextMeshProUGUI>();
            var menu = Screen<MainMenuScreen>(canvas, "MainMenuScreen");
            // Makes "UIB - Play", "UIB - NewGame", "UIB - PlayMultiplayer" and "UIB - ExitGame";
            // the menu's store button comes from BuildStore.
            foreach (var name in new[] { "Play", "NewGame", "PlayMultiplayer", "ExitGame" }) Button(menu.gameObject, "UIB - " + name);
            BuildStore(canvas, menu.gameObject);
            // With no buttons the sign-in choice signs a new device in anonymously.
            Screen<AuthModeSelectScreen>(canvas, "AuthModeSelectScreen");
            var rooms = Screen<MultiplayerPlaySelectScreen>(canvas, "MultiplayerPlaySelectScreen");
            rooms.startHostingImmediately = true;
            rooms.quickPlayButton = Button(rooms.gameObject, "UIB - QuickPlay");
            rooms.createRoomButton = Button(rooms.gameObject, "UIB - CreateRoom");
            // Four slot buttons, "UIB - Room 0" to "UIB - Room 3", each carry a RoomSelectSlot.
            for (int i = 0; i < 4; i++) Button(rooms.gameObject, "UIB - Room " + i).gameObject.AddComponent<RoomSelectSlot>();
            var gameScreen = Screen<GameScreen>(canvas, "GameScreen");
            // The game screen's pause button carries both a UIButton and the only
            // GamePauseMenuButton in the scene.
            var pause = Child(gameScreen.gameObject, "UIB - PauseMenu");
            pause.AddComponent<UIButton>();
            pause.AddComponent<GamePauseMenuButton>();
            var gameMenu = Screen<GameMenuScreen>(canvas, "GameMenuScreen");
            Button(gameMenu.gameObject, "UIB - ExitGame");
            var dialog = Screen<DialogScreen>(canvas, "DialogScreen");
            dialog.mainText = Child(dialog.gameObject, "MainText");
            dialog.mainText.AddComponent<TextMeshProUGUI>();
            dialog.confirmButton = Button(dialog.gameObject, "UIB - Confirm");
            dialog.denyButton = Button(dialog.gameObject, "UIB - Deny");
            // MasterCanvasDoozyUI goes on after every screen under the canvas exists.
            canvas.AddComponent<MasterCanvasDoozyUI>();
        }

        /// <summary>
        /// The store screen with a view for each item of the "Default" store ("UIB - Buy laser" buys it), opened by the
        /// main menu's "UIB - Store" and closed by its "UIB - CloseStore".
        /// </summary>
        static void BuildStore(GameObject canvas, GameObject menu)
        {
            var store = Screen<StoreScreen>(canvas, "StoreScreen");
            // These three SKUs are exactly the items Title.Fill puts in the "Default" store.
            foreach (var sku in new[] { "laser", "shield", "fuel" })
            {
                var view = Child(store.gameObject, "Item " + sku).AddComponent<StoreItemView>();
                view.itemSku = sku;
                view.nameText = Child(view.gameObject, "Name").AddComponent<Text>();
                view.priceText = Child(view.gameObject, "Price").AddComponent<Text>();
                view.buyButton = Button(view.gameObject, "UIB - Buy " + sku);
            }
            // The hide pointer names the "Scene0" category and "StoreScreen" name that Screen gave
            // the store's UIElement.
            Child(store.gameObject, "UIB - CloseStore").AddComponent<UIButton>().onClickNavigation.hide.Add(new NavigationPointer("Scene0", "StoreScreen"));
            var open = Button(menu, "UIB - Store").gameObject.AddComponent<StoreButton>();
            open.storeScreen = store;
        }

        static void BuildVR(GameObject game)
        {
            var vr = Child(game, "VRManager");
            var manager = vr.AddComponent<VRManager>();
            Child(vr, "HeadsetCollision").AddComponent<VRTK_HeadsetCollision>();
            // Each controller gets its own VRTK_ControllerEvents; the host's "button two" command
            // reaches the right one through controllerRight.
            manager.controllerLeft = Child(vr, "LeftController");
            manager.controllerLeft.AddComponent<VRTK_ControllerEvents>();
            manager.controllerRight = Child(vr, "RightController");
            manager.controllerRight.AddComponent<VRTK_ControllerEvents>();
            var avatars = Child(game, "AvatarManager");
            var avatarManager = avatars.AddComponent<AvatarManager>();
            Child(avatars, "AvatarSetup").AddComponent<AvatarSetup>();
            avatarManager.gameInitLocation = Child(avatars, "GameInitLocation").transform;
            avatarManager.sceneAvatars.Add(Child(avatars, "Avatar"));
            // Two start locations and two avatar objects, as many as playerCountToStart.
            for (int i = 0; i < 2; i++)
            {
                avatarManager.multiplayerStartingLocations.Add(Child(avatars, "MultiplayerStart " + i).transform);
                avatarManager.multiplayerAvatarPrefabs.Add(Child(avatars, "MultiplayerAvatar " + i));
            }
        }

        static void BuildLevels(GameObject game, int levelCount)
        {
            var levels = Child(game, "LevelManager");
            // Names run from "1" to levelCount, then "Infinite"; with 0 only "Infinite" is made.
            foreach (var name in Enumerable.Range(1, levelCount).Select(i => i.ToString()).Append("Infinite"))
            {
                var level = Child(levels, "Level " + name).AddComponent<Level>();
                level.levelName = name;
                level.startingLocations.Add(Child(level.gameObject, "StartLocation").transform);
            }
            // LevelManager goes on after its Level children exist.
            levels.AddComponent<LevelManager>();
        }

        /// <summary>
        /// A wave game of UFOs flying at the player: one level of waves, repeated with growth, started by the asteroid rules.
        /// </summary>
        static AsteroidsVRGameEventHooks BuildWaves(GameObject game)
        {
            var waves = Child(game, "WaveManager");
            var manager = waves.AddComponent<WaveManager>();
            var enemy = Child(waves, "Ufo");
            // The UFO and its explosion stay inactive; they are only referenced by the spawn chain
            // below.
            enemy.SetActive(false);
            var explosion = Child(waves, "Explosion");
            explosion.SetActive(false);
            enemy.AddComponent<Ufo>().explosionVFX = explosion;
            enemy.AddComponent<Rigidbody>().useGravity = false;
            enemy.AddComponent<SphereCollider>();
            enemy.AddComponent<SolvoVik.ObjectPool>();
            // The chain runs wave setting, then "Pool::Enemies", then this list, then its one
            // SpawnableObject, then the UFO, so the list GetItemToSpawn picks from holds only the
            // UFO.
            var list = Child(waves, "Enemies").AddComponent<SpawnableObjectList>();
            Child(list.gameObject, "Ufo").AddComponent<SpawnableObject>().objectToSpawn = enemy;
            var items = Child(waves, "Pool::Enemies").AddComponent<BasePoolSpawnable>();
            items.spawnableObjects = list;
            var level = Child(waves, "Wave Level 1").AddComponent<WaveLevelSettings>();
            level.levelNumber = 1;
            // The spawner is a child of WaveManager, not of the level object, yet is listed among
            // the level's spawners.
            level.spawners.Add(Child(waves, "Spawner").AddComponent<SphereShellSpawner>());
            manager.levels.Add(level);
            var wave = Child(level.gameObject, "Wave 1").AddComponent<WaveSettings>();
            wave.waveSetting.waveNumber = 1;
            wave.waveSetting.itemToSpawn = items;
            // Each spawn gives 3 to 5 UFOs, with a timeToSpawn of 5, and the wave repeats up to
            // 100 times.
            wave.waveSetting.minToSpawn = 3;
            wave.waveSetting.maxToSpawn = 5;
            wave.waveSetting.timeToSpawn = 5;
            wave.waveSetting.repeatWave = true;
            wave.waveSetting.timesToRepeat = 100;
            level.waves.Add(wave);
            return Child(game, "GameEventHooks").AddComponent<AsteroidsVRGameEventHooks>();
        }

        /// <summary>
        /// The stats a designer sets up with PlayerStatusManager.AutoSetup, wired as the game plays: an empty health
        /// bar or timer loses the level and a life, no lives left loses the game, the score grants extra lives, and the
        /// game screen shows the score and health.
        /// </summary>
        static void WireStats(PlayerStatusManager stats, AsteroidsVRGameEventHooks hooks)
        {
            // AutoSetup runs first; the GetStat calls below use its stat names "lives", "health",
            // "time" and "Score" as they stand.
            stats.AutoSetup();
            var lives = stats.GetStat("lives");
            // Lives fall before LevelManager.LoseLevel runs.
            System.Action loseLevel = () =>
            {
                lives.Decrement();
                SingletonInstance<LevelManager>.Instance.LoseLevel();
            };
            foreach (var name in new[] { "health", "time" })
            {
                // GetComponent reuses the first listener already on the stat's object and switches
                // it to fire at the minimum, rather than adding one.
                var empty = stats.GetStat(name).GetComponent<PlayerStatEventListener>();
                empty.eventTime = PlayerStatEventType.ON_MIN;
                empty.action.AddListener(() => loseLevel());
            }
            // First throws if the lives stat has no ON_MIN listener; the one found ends the game
            // through GameManager.LoseGame.
            lives.GetComponents<PlayerStatEventListener>().First(l => l.eventTime == PlayerStatEventType.ON_MIN)
                .action.AddListener(() => SingletonInstance<GameManager>.Instance.LoseGame());
            // A new listener forwards each score change to the hooks' ScoreChanged.
            var score = stats.GetStat("Score").gameObject.AddComponent<PlayerStatEventListener>();
            score.eventTime = PlayerStatEventType.ON_CHANGE;
            score.action.AddListener(hooks.ScoreChanged);
            // GameObject.Find needs the active path "Scene/MasterCanvas"; transform.Find then
            // reaches GameScreen even if it is inactive.
            var gameScreen = GameObject.Find("Scene/MasterCanvas").transform.Find("GameScreen").gameObject;
            foreach (var name in new[] { "Score", "health" })
            {
                // Makes "ScoreText" and "healthText"; each listener writes the stat's new int
                // value, so a score of 42 shows as "42".
                var view = Child(gameScreen, name + "Text").AddComponent<TextMeshProUGUI>();
                var shown = stats.GetStat(name).gameObject.AddComponent<PlayerStatEventListener>();
                shown.eventTime = PlayerStatEventType.ON_CHANGE;
                shown.onStatEventInt.AddListener(v => view.text = v.ToString());
            }
        }
    }
}
