/*
 * Drives the save system on the example host's scene and checks what comes back. Each test builds
 * or starts the scene and changes game state: stats, the avatar's position, crates placed by level
 * generators, or slots. It then quits, saves, loads or queries the SaveManager. The constructor
 * records the four save and load events in firing order, so a test can assert their sequence.
 * SavableCrate and CompletionSaveListener act as game components that take part in a save. Slot
 * queries return their answers through callbacks, and the tests read them right after the call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DoozyUI;
using TELVEZO.Host;
using UnityEngine;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>A designer's savable: keeps its object's place.</summary>
    public class SavableCrate : Savable
    {
        /// <summary>
        /// Records position, euler angles and scale as one serialized SavableTransformData string.
        /// </summary>
        public override string RecordData() => Serializer.Instance.Serialize(new SavableTransformData { pos = transform.position, rot = transform.eulerAngles, scale = transform.localScale });

        /// <summary>
        /// Applies only the position from the record, so rotation and scale stay as they already
        /// are on the object.
        /// </summary>
        public override void RestoreData(string data) => transform.position = Serializer.Instance.Deserialize<SavableTransformData>(data).pos;
    }

    /// <summary>A designer's listener: fills in how far the game got when it is about to be saved.</summary>
    public class CompletionSaveListener : SaveListener
    {
        /// <summary>
        /// Runs as a save is about to be made. SaveListenerRecordsItsValueIntoTheSaveBeingMade
        /// expects 75 in slot 0's info afterwards, so this value must be set before the slot info
        /// is taken.
        /// </summary>
        protected override void RecordValue() => PlayerStatusManager.Instance.GetStat("completionPercent").SetValue(75);
    }

    /// <summary>
    /// Saving and loading on the example host's scene: slots, the saved game's stats, position and level contents.
    /// </summary>
    public class SaveTests : GameTest
    {
        /// <summary>
        /// Event names in the order they fired. xUnit makes a new class instance for each test, so
        /// every test starts with an empty list.
        /// </summary>
        readonly List<string> heard = new List<string>();

        public SaveTests()
        {
            // The foreach variable is fresh on each pass, so each registered lambda adds its own
            // event's name.
            foreach (var e in new[] { GameEventType.OnGameWillSave, GameEventType.OnGameDidSave, GameEventType.OnGameWillLoad, GameEventType.OnGameDidLoad })
                EventManager.RegisterEvent(e.ToString(), () => heard.Add(e.ToString()));
        }

        static GameManager game => GameManager.Instance;
        static SaveManager saves => SaveManager.Instance;
        /// <summary>
        /// FindObjectsOfType returns only active objects, so an inactive prefab is never counted
        /// among the crates.
        /// </summary>
        static SavableCrate[] Crates() => UnityEngine.Object.FindObjectsOfType<SavableCrate>();

        /// <summary>
        /// Each crate carries an explicit UniqueId, and tests rely on that id staying fixed from
        /// save to load.
        /// </summary>
        static GameObject Crate(string name, string id)
        {
            var crate = new GameObject(name);
            crate.AddComponent<UniqueId>().uniqueId = id;
            crate.AddComponent<SavableCrate>();
            return crate;
        }

        /// A generator of one crate in level 1 of the host's scene, listed by the level as a scene would hold it.
        static T AddGenerator<T>(string id) where T : LevelFragmentGeneratorGameObjects
        {
            // Found by its path in the built scene, so Scene.Build must have run before this
            // helper is called.
            var level = GameObject.Find("Scene/GameManager/LevelManager/Level 1");
            var go = new GameObject("Generator");
            go.transform.SetParent(level.transform);
            go.AddComponent<UniqueId>().uniqueId = id;
            var generator = go.AddComponent<T>();
            // The prototype crate, with id "crate-1", is parented under the generator, so it lives
            // inside level 1's hierarchy.
            generator.prototype = Crate("Crate", "crate-1");
            generator.prototype.transform.SetParent(go.transform);
            // The level's Awake is sent again now that the generator is its child, so the level's
            // start-up runs with the generator in place.
            level.SendMessage("Awake");
            return generator;
        }

        static void PlayFromMainMenu()
        {
            // Waits for the main menu state first, because a click on Play before the menu is up
            // would not start the game.
            RunUntil(() => game.currentGameState is GameState_MainMenu);
            UnityHost.Click("UIB - Play");
            RunUntil(() => game.levelInProgress);
        }

        static void QuitToMainMenuAndPlay()
        {
            // Quitting saves the running game, and Play from the menu continues the most recent
            // save. The reload in these tests depends on both.
            game.QuitGame();
            PlayFromMainMenu();
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void QuitSavesAndPlayContinuesWithStatsPositionAndLevelContents(bool compressed)
        {
            Scene.Build();
            // The theory runs the whole round trip twice, once with a plain save and once with a
            // compressed one.
            saves.compressSavedGame = compressed;
            AddGenerator<LevelFragmentGeneratorGameObjects>("hall");
            PlayFromMainMenu();
            // Set only after play has started, so loading the game cannot overwrite it before the
            // quit saves it.
            PlayerStatusManager.Instance.maxUnlockedLevel = 3;
            var spot = new GameObject("Spot").transform;
            spot.position = new Vector3(3, 0, 4);
            AvatarManager.Instance.TeleportPlayerToLocation(spot);
            Crates().Single().transform.position = new Vector3(5, 0, 5);

            QuitToMainMenuAndPlay();

            // Quit produces only the will/did save pair, and Play produces only the will/did load
            // pair, in that order.
            Assert.Equal(new[] { "OnGameWillSave", "OnGameDidSave", "OnGameWillLoad", "OnGameDidLoad" }, heard);
            Assert.Equal(3, PlayerStatusManager.Instance.maxUnlockedLevel);
            // The expected height is one unit above the spot the avatar was teleported to, while x
            // and z match it exactly.
            Assert.Equal(new Vector3(3, 1, 4), AvatarManager.Instance.currentAvatar.transform.position);
            Assert.Equal(new Vector3(5, 0, 5), Crates().Single().transform.position);
        }

        [Fact]
        public void SaveScreenWritesIntoTheChosenSlotAndLoadScreenListsFilledSlotsAndPlaysTheChosenOne()
        {
            Scene.Build();
            var canvas = new GameObject("SlotsCanvas");
            // The canvas stays inactive while the screen and its slot buttons are added, so their
            // components wake only once the hierarchy is complete.
            canvas.SetActive(false);
            var screen = ScreenTests.AddScreen<SlotSaveSlotsScreen>(canvas, "SaveSlotsScreen");
            // The screen stays active while hidden, so its slot buttons and labels can still be
            // reached after it closes.
            screen.GetComponent<UIElement>().disableWhenHidden = false;
            // Three slot buttons, matching saveSlotCount below. Each label is a TMP text, which is
            // read back later.
            var slots = Enumerable.Range(0, 3).Select(i => ScreenTests.AddButton(screen.gameObject, "Slot " + i).gameObject.AddComponent<SaveSlot>()).ToArray();
            canvas.SetActive(true);
            canvas.AddComponent<MasterCanvasDoozyUI>();
            saves.saveSlotCount = 3;
            var gameMenu = GameObject.Find("Scene/MasterCanvas").transform.Find("GameMenuScreen").gameObject;
            var openSave = ScreenTests.AddButton(gameMenu, "UIB - Save").gameObject.AddComponent<UIButton>();
            openSave.onClickNavigation.show.Add(new NavigationPointer("Scene0", "SaveSlotsScreen"));
            openSave.onClickNavigation.hide.Add(new NavigationPointer("Scene0", "GameMenuScreen"));
            openSave.onClickNavigation.addToNavigationHistory = true;
            PlayFromMainMenu();
            PlayerStatusManager.Instance.completionPercent = 40;

            // Escape opens the game menu. The key is held for one step so it is seen as pressed.
            UnityHost.Press("Escape");
            UnityHost.Step();
            UnityHost.Release("Escape");
            // Set just before the screen opens, so a click on a slot writes into it rather than
            // loading it.
            screen.isSaveScreen = true;
            UnityHost.Click("UIB - Save");
            // Saves into slot 1 with 40 % completion. Clicking a slot is expected to close the
            // slots screen and return to the game menu.
            Assert.True(UnityHost.Click("Slot 1"));
            UnityHost.Step();
            Assert.True(gameMenu.GetComponent<UIScreen>().isVisible && !screen.isVisible);
            PlayerStatusManager.Instance.completionPercent = 60;
            // Quitting saves again, now at 60 %, and this save goes into slot 0. Slot 1 keeps its
            // 40 %.
            game.QuitGame();
            RunUntil(() => game.currentGameState is GameState_MainMenu);

            screen.ShowSlotsToLoad();
            var labels = slots.Select(s => s.GetComponentInChildren<TMPro.TMP_Text>().text).ToArray();
            Assert.EndsWith("Completed 60 %", labels[0]);
            // A filled slot's label shows the save time and date, two spaces, then the completion.
            Assert.Matches(@"^\d\d:\d\d \d\d \w+,\d{4}  Completed 40 %$", labels[1]);
            Assert.Equal("Empty", labels[2]);
            // Slot 2 is empty, so clicking it must leave the game in the main menu.
            UnityHost.Click("Slot 2");
            Assert.IsType<GameState_MainMenu>(game.currentGameState);
            UnityHost.Click("Slot 1");
            RunUntil(() => game.levelInProgress);
            Assert.Equal(1, saves.currentLoadedSlot);
            Assert.Equal(40, PlayerStatusManager.Instance.completionPercent);
        }

        [Fact]
        public void MostRecentSlotIsTheLastSavedAndDeletedSavesAreGone()
        {
            StartToMainMenu();
            saves.saveSlotCount = 3;
            saves.Save(2);
            // Gives the two saves different save times, so the most recent slot is unambiguous.
            System.Threading.Thread.Sleep(5);
            saves.Save(0);
            int recent = -1, filled = -1;
            bool hasSave = true;
            saves.GetMostRecentSlot(s => recent = s);
            Assert.Equal(0, recent);

            // After slot 0 is deleted, slot 2 becomes the most recent and is the only filled slot.
            // Deleting slot 2 as well leaves no saved game.
            saves.DeleteSaveGameData(0);
            saves.GetMostRecentSlot(s => recent = s);
            saves.GetFilledSlotsCount(n => filled = n);
            Assert.Equal(2, recent);
            Assert.Equal(1, filled);
            saves.DeleteSaveGameData(2);
            saves.HasSavedGame(h => hasSave = h);
            Assert.False(hasSave);
        }

        [Fact]
        public void SpawnedObjectsComeBackByNameAndDestroyedOnesStayDestroyed()
        {
            Scene.Build();
            var prefab = Crate("Crate", "crate-1");
            // The prefab stays inactive, so it is neither counted by Crates nor run as a live
            // crate.
            prefab.SetActive(false);
            new GameObject("Spawnables").AddComponent<SpawnableObjectManager>().spawnableObjects.Add(prefab);
            AddGenerator<LevelFragmentGeneratorGameObjectsSpawnable>("yard");
            PlayFromMainMenu();
            var made = Crates().Single();
            // A second crate is spawned from the prefab at (7,0,7). The step lets the game notice
            // the new object before the generated crate is destroyed.
            UnityEngine.Object.Instantiate(prefab, new Vector3(7, 0, 7), Quaternion.identity).SetActive(true);
            UnityHost.Step();
            // Destroy takes effect at the end of the frame, so the following step is needed before
            // saving.
            UnityEngine.Object.Destroy(made.gameObject);
            UnityHost.Step();

            QuitToMainMenuAndPlay();
            UnityHost.Step();

            // Only the spawned crate returns. The destroyed one stays gone, and the spawned one is
            // put back under a parent whose name is built from the generator id "yard".
            var back = Crates().Single();
            Assert.Equal(new Vector3(7, 0, 7), back.transform.position);
            Assert.Equal("@yard_spw@_SpawnedObjects", back.transform.parent.name);
        }

        [Fact]
        public void SaveListenerRecordsItsValueIntoTheSaveBeingMade()
        {
            PlayLevel();
            new GameObject("Listener").AddComponent<CompletionSaveListener>();
            SaveGameInfo info = null;
            saves.SaveCurrentGame();
            saves.GetSaveSlotsInfo(i => info = i[0]);
            Assert.Equal(75, info.completionPercent);
        }

        [Fact]
        public void QuittingTheApplicationWithALevelInProgressSavesTheGame()
        {
            // With a level in progress, quitting the application is expected to save to slot 0.
            // The score is then read back from that save's "stats" list.
            PlayLevel();
            PlayerStatusManager.Instance.score = 50;
            Application.Quit();
            saves.Load(0);
            Assert.Equal(50, saves.currentSaveGame.Get<List<SavableStatData>>("stats").Single(s => s.name == "Score").value);
        }

        [Fact]
        public void UnfinishedTutorialsMultiplayerGamesAndUnreadableSlotsSaveAndLoadNothing()
        {
            StartToMainMenu();
            int called = 0, filled = -1;
            // Called from the main menu with the tutorial unfinished. The callback still runs, but
            // nothing is written.
            saves.SaveCurrentGame(() => called++);
            TutorialManager.Instance.isTutorialFinished = true;
            game.isGameMultiplayer = true;
            // Even with the tutorial finished, a multiplayer game saves nothing either. Both
            // callbacks run, and no slot fills.
            saves.SaveCurrentGame(() => called++);
            saves.GetFilledSlotsCount(n => filled = n);
            Assert.Equal(2, called);
            Assert.Equal(0, filled);

            // Slot 0's stored text is made unreadable. Loading it is expected to give empty data
            // rather than throw.
            PlayerPrefs.SetString("save_0", "{broken");
            saves.Load(0);
            Assert.Empty(saves.currentSaveGame.data);
        }

        [Fact]
        public void SerializerKeepsNestedDataDatesAndVectorsSkipsNonSerializedAndReadsBadInputAsNull()
        {
            var serializer = Make<Serializer>();
            var when = new DateTime(2019, 5, 1, 10, 0, 0, DateTimeKind.Local);
            var save = new SaveGameData { saveInfo = new SaveGameInfo { completionPercent = 40, saveTime = when } };
            save.AddData("playerPos", serializer.Serialize(new SavableTransformData { pos = new Vector3(1, 2, 3), scale = Vector3.one }));
            save.AddData("when", "2019-05-01T10:00:00");
            save.AddData("level", serializer.Serialize(new Dictionary<string, List<string>> { ["Crate"] = new List<string> { "a", "b" } }));

            foreach (var compressed in new[] { false, true })
            {
                // The same save is round-tripped both plain and compressed, and each pass must
                // give the same results.
                var back = compressed ? serializer.DeserializeCompressed<SaveGameData>(serializer.SerializeCompressed(save)) : serializer.Deserialize<SaveGameData>(serializer.Serialize(save));
                // saveInfo does not survive a SaveGameData round trip. Only the data entries do.
                Assert.Null(back.saveInfo);
                Assert.Equal("2019-05-01T10:00:00", back.GetData("when"));
                Assert.Equal(new Vector3(1, 2, 3), back.Get<SavableTransformData>("playerPos").pos);
                Assert.Equal(new[] { "a", "b" }, back.Get<Dictionary<string, List<string>>>("level")["Crate"]);
            }
            // SaveGameInfo round-trips on its own, and the local DateTime comes back equal.
            Assert.Equal(when, serializer.DeserializeCompressed<SaveGameInfo>(serializer.SerializeCompressed(save.saveInfo)).saveTime);

            Assert.Null(save.Get<SavableTransformData>("missing"));
            Assert.Null(serializer.Deserialize<SavableTransformData>("{not json"));
            Assert.Null(serializer.DeserializeCompressed<SavableTransformData>("not base64!"));
            // Plain JSON passed to the compressed reader yields null too, so the two formats
            // cannot be mixed.
            Assert.Null(serializer.DeserializeCompressed<SavableTransformData>(save.GetData("playerPos")));
        }
    }
}
