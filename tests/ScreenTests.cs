/*
 * Builds small DoozyUI hierarchies by hand and drives them through MasterCanvas, clicks, key
 * presses and simulated time. It checks visibility, active state, fired events and stored
 * preferences. The two internal helpers make screens and labelled buttons in the shape a scene
 * holds them, and SaveTests uses them too. The same approach also covers the VR canvas, dialogs,
 * animated text, hints, the cursor lock, setting events, offset sliders, tips and tutorial steps.
 * In most setups the canvas component or the game object is enabled only after all children exist,
 * so their start-up code sees the finished hierarchy.
 */
using System.Collections.Generic;
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// Screens on the DoozyUI canvas, dialogs, text pop-ups, hints and the cursor lock.
    /// </summary>
    public class ScreenTests : GameTest
    {
        /// A screen under the canvas as a scene holds it: its UIElement in category "Scene0", named after the object.
        internal static T AddScreen<T>(GameObject canvas, string name, bool startHidden = true) where T : UIScreen
        {
            // The object name, the UIElement name and the "Scene0" category together let a
            // NavigationPointer("Scene0", name) reach this screen.
            var go = new GameObject(name);
            go.transform.SetParent(canvas.transform);
            var ui = go.AddComponent<UIElement>();
            ui.elementCategory = "Scene0";
            ui.elementName = name;
            // Hidden screens turn their game object off. The first test asserts this through
            // activeSelf.
            ui.disableWhenHidden = true;
            var screen = go.AddComponent<T>();
            screen.startHidden = startHidden;
            return screen;
        }

        /// <summary>
        /// The button's label is a child named "Label". It is a TextMeshProUGUI by default, or a
        /// legacy Text when tmpLabel is false, and tests read it back with GetComponentInChildren
        /// of the matching type.
        /// </summary>
        internal static Button AddButton(GameObject parent, string name, bool tmpLabel = true)
        {
            var button = new GameObject(name).AddComponent<Button>();
            button.transform.SetParent(parent.transform);
            var label = new GameObject("Label");
            label.transform.SetParent(button.transform);
            if (tmpLabel) label.AddComponent<TextMeshProUGUI>(); else label.AddComponent<Text>();
            return button;
        }

        [Fact]
        public void ScreensShowAndHideByTypeAndButtonNavigationGoesBack()
        {
            var canvas = new GameObject("MasterCanvas");
            var home = AddScreen<UIScreen>(canvas, "HomeScreen", false);
            var settings = AddScreen<SettingsScreen>(canvas, "SettingsScreen");
            // This button shows Settings, hides Home and records the move in history, so the back
            // button can undo it.
            var settingsButton = AddButton(home.gameObject, "UIB - Settings").gameObject.AddComponent<UIButton>();
            settingsButton.onClickNavigation.show.Add(new NavigationPointer("Scene0", "SettingsScreen"));
            settingsButton.onClickNavigation.hide.Add(new NavigationPointer("Scene0", "HomeScreen"));
            settingsButton.onClickNavigation.addToNavigationHistory = true;
            // Added only after both screens exist, so the master canvas starts with the whole set.
            canvas.AddComponent<MasterCanvasDoozyUI>();
            var heard = new List<string>();
            EventManager.RegisterEvent("OnShowSettings", () => heard.Add("show"));
            EventManager.RegisterEvent("OnHideSettings", () => heard.Add("hide"));
            settings.onShowAction.AddListener(() => heard.Add("action"));
            UnityHost.Step();
            // After one step, the hidden screen is off and the screen created with startHidden
            // false is on.
            Assert.False(settings.gameObject.activeSelf);
            Assert.True(home.gameObject.activeSelf);

            MasterCanvas.Instance.ShowScreen<SettingsScreen>();
            Assert.True(settings.isVisible && settings.gameObject.activeSelf);
            MasterCanvas.Instance.HideScreen<SettingsScreen>();
            Assert.False(settings.isVisible || settings.gameObject.activeSelf);
            // Showing fires OnShowSettings and then the screen's onShowAction. Hiding fires
            // OnHideSettings.
            Assert.Equal(new[] { "show", "action", "hide" }, heard);

            Assert.True(UnityHost.Click("UIB - Settings"));
            Assert.True(settings.isVisible);
            Assert.False(home.isVisible || home.gameObject.activeSelf);
            // Back undoes the recorded navigation, bringing Home back and hiding Settings.
            DoozyUI.UIManager.BackButtonEvent();
            Assert.True(home.isVisible && home.gameObject.activeSelf);
            Assert.False(settings.isVisible);

            UnityHost.Click("UIB - Settings");
            // With the history cleared, back has nothing to undo, so Settings stays visible.
            MasterCanvas.Instance.ClearHistory();
            DoozyUI.UIManager.BackButtonEvent();
            Assert.True(settings.isVisible);
        }

        [Fact]
        public void MainMenuButtonsNavigateToSettingsLeaderboardAndLoadSlotsAndBack()
        {
            var game = new GameObject("GameManager");
            // The game object carries the save components, so the slots screen has a SaveManager
            // to read from.
            game.AddComponent<Serializer>();
            game.AddComponent<Saver>();
            game.AddComponent<SaveManager>();
            var canvas = new GameObject("MasterCanvas");
            canvas.SetActive(false);
            var menu = AddScreen<MainMenuScreen>(canvas, "MainMenuScreen", false);
            foreach (var name in new[] { "Play", "Settings", "Leaderboard", "SelectSaveSlot" }) AddButton(menu.gameObject, "UIB - " + name);
            var load = menu.transform.Find("UIB - SelectSaveSlot").gameObject.AddComponent<UIButton>();
            // Only SelectSaveSlot is given a UIButton with navigation. The Settings and
            // Leaderboard clicks below must open their screens without one, and back must return
            // to the menu.
            load.onClickNavigation.show.Add(new NavigationPointer("Scene0", "SlotSaveSlotsScreen"));
            var settings = AddScreen<SettingsScreen>(canvas, "SettingsScreen");
            var leaderboard = AddScreen<UIScreen>(canvas, "LeaderboardScreen");
            var slots = AddScreen<SlotSaveSlotsScreen>(canvas, "SlotSaveSlotsScreen");
            slots.isSaveScreen = true;
            canvas.AddComponent<MasterCanvasDoozyUI>();
            canvas.SetActive(true);
            UnityHost.Step();
            UnityHost.Click("UIB - SelectSaveSlot");
            Assert.True(slots.isVisible);
            // Opening the slots from the main menu makes it a load screen, even though it was set
            // to a save screen above.
            Assert.False(slots.isSaveScreen);

            UnityHost.Click("UIB - Settings");
            Assert.True(settings.isVisible);
            Assert.False(menu.gameObject.activeSelf);
            DoozyUI.UIManager.BackButtonEvent();
            Assert.True(menu.isVisible && !settings.isVisible);
            UnityHost.Click("UIB - Leaderboard");
            Assert.True(leaderboard.isVisible && !menu.isVisible);
            DoozyUI.UIManager.BackButtonEvent();
            Assert.True(menu.isVisible && !leaderboard.isVisible);
        }

        [Fact]
        public void VRCanvasTurnsToAWorldSpacePointerCanvasWhenAHeadsetSetupIsApplied()
        {
            var vr = Make<VRManager>();
            var go = new GameObject("HudCanvas");
            var canvas = go.AddComponent<Canvas>();
            // The pointer canvas is added next to the VRCanvas. The first step expects it disabled
            // because no headset setup has been applied yet.
            var pointerCanvas = go.AddComponent<VRTK.VRTK_UICanvas>();
            go.AddComponent<VRCanvas>();
            UnityHost.Step();
            Assert.False(pointerCanvas.enabled);
            // A STEAM setup turns the canvas into world space and enables pointer use. Applying
            // NONE disables the pointer canvas again.
            vr.ApplySetup(VRSetupType.STEAM);
            Assert.Equal(RenderMode.WorldSpace, canvas.renderMode);
            Assert.True(pointerCanvas.enabled);
            vr.ApplySetup(VRSetupType.NONE);
            Assert.False(pointerCanvas.enabled);
        }

        [Fact]
        public void DialogShowsTextPassesTheInputToItsActionAndEveryButtonClosesIt()
        {
            var canvas = new GameObject("MasterCanvas");
            var dialog = AddScreen<DialogScreen>(canvas, "DialogScreen");
            dialog.mainText = new GameObject("Text");
            dialog.mainText.transform.SetParent(dialog.transform);
            var text = dialog.mainText.AddComponent<TextMeshProUGUI>();
            dialog.inputField = new GameObject("Input").AddComponent<InputField>();
            dialog.inputField.transform.SetParent(dialog.transform);
            dialog.confirmButton = AddButton(dialog.gameObject, "Confirm");
            // Deny gets a legacy Text label, so its default text is read with Text rather than
            // TMP_Text.
            dialog.denyButton = AddButton(dialog.gameObject, "Deny", false);
            dialog.button3 = AddButton(dialog.gameObject, "Other");
            canvas.AddComponent<MasterCanvasDoozyUI>();
            UnityHost.Step();

            float amount = 0;
            // Only the text and confirm details are given. Deny falls back to "No", and the third
            // button stays hidden.
            dialog.ShowDialog(new DialogOptions
            {
                text = "How many?",
                inputPlaceholder = "3",
                confirmButtonDetails = new ButtonEventFloatDetails { text = "Buy", action = f => amount = f },
            });
            Assert.True(dialog.isVisible);
            Assert.Equal("How many?", text.text);
            Assert.Equal("No", dialog.denyButton.GetComponentInChildren<Text>().text);
            Assert.False(dialog.button3.gameObject.activeSelf);
            // The typed "5" reaches the float confirm action as 5f. Confirming also hides and
            // deactivates the dialog.
            dialog.inputField.text = "5";
            UnityHost.Click("Confirm");
            Assert.Equal(5f, amount);
            Assert.False(dialog.isVisible || dialog.gameObject.activeSelf);

            string name = null;
            bool denied = false;
            // The second dialog has a string confirm action and its own deny action. Clicking Deny
            // must run only the deny action and close the dialog.
            dialog.ShowDialog(new DialogOptions
            {
                text = "Name?",
                inputPlaceholder = "Ann",
                confirmButtonDetails = new ButtonEventStringDetails { text = "OK", action = s => name = s },
                denyButtonDetails = new ButtonEventDetails { text = "Cancel", action = () => denied = true },
            });
            Assert.Equal("OK", dialog.confirmButton.GetComponentInChildren<TMP_Text>().text);
            UnityHost.Click("Deny");
            Assert.True(denied);
            Assert.Null(name);
            Assert.False(dialog.isVisible);
        }

        [Fact]
        public void GlobalAnimatedTextPopsInAlongItsCurveAndScrollingMessagesAreSent()
        {
            var view = new GameObject("AnimatedText");
            // Inactive until the label child and isGlobal are set, so the view starts up already
            // global.
            view.SetActive(false);
            var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(view.transform);
            var animated = view.AddComponent<AnimatedTextView>();
            animated.isGlobal = true;
            view.SetActive(true);
            EventManager.ExecuteEvent("OnShowAnimatedText", "+10");
            // After 0.75 s run in 0.25 s steps, the text is shown and the scale is 0.5. After
            // another second, the text is cleared, the label is disabled and the scale is back to
            // 1.
            UnityHost.Run(0.75f, 0.25f);
            Assert.Equal("+10", label.text);
            Assert.Equal(0.5f, view.transform.localScale.x, 3);
            UnityHost.Run(1f, 0.25f);
            Assert.Equal("", label.text);
            Assert.False(label.enabled);
            Assert.Equal(1f, view.transform.localScale.x);

            List<string> shown = null;
            EventManager.RegisterEvent<List<string>>("ShowScrollingMessage", m => shown = m);
            // Asks for the message to be sent after 1 s. It is still unsent at 0.5 s and has
            // arrived by 1.1 s.
            Make<ShowGlobalScrollingMessage>().ShowScrollingMessage(new List<string> { "Wave 2" }, 1f);
            UnityHost.Run(0.5f);
            Assert.Null(shown);
            UnityHost.Run(0.6f);
            Assert.Equal(new[] { "Wave 2" }, shown);
        }

        [Fact]
        public void GlobalHintShowsOnEventAndHidesAfterItsDurationOrOnRequest()
        {
            var hint = new GameObject("Hint");
            hint.SetActive(false);
            var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(hint.transform);
            hint.AddComponent<HintView>().isGlobal = true;
            hint.SetActive(true);
            // A hint with a 2 s duration is shown at once and is gone by 2.1 s.
            EventManager.ExecuteEvent<string, Sprite, float>("OnShowHint", "Pull the trigger", null, 2f);
            Assert.True(hint.activeSelf);
            Assert.Equal("Pull the trigger", label.text);
            UnityHost.Run(2.1f);
            Assert.False(hint.activeSelf);

            // A zero duration keeps the hint up with no time limit, here still after 5 s, until
            // OnHideHint hides it at once.
            EventManager.ExecuteEvent<string, Sprite, float>("OnShowHint", "Grab it", null, 0f);
            UnityHost.Run(5f);
            Assert.True(hint.activeSelf);
            EventManager.ExecuteEvent("OnHideHint");
            Assert.False(hint.activeSelf);
        }

        [Fact]
        public void CursorLockerFreesOnEscapeAndRelocksOnTheSecondClick()
        {
            var locker = Make<CursorLocker>();
            locker.cursorLockingActive = true;
            locker.hideWhenLocked = true;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            // Escape frees and shows the cursor. The first click afterwards leaves it free, and
            // only the second click locks and hides it again.
            Press("Escape");
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Assert.True(Cursor.visible);
            Press("Mouse0");
            Assert.Equal(CursorLockMode.None, Cursor.lockState);
            Press("Mouse0");
            Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
            Assert.False(Cursor.visible);
        }

        [Fact]
        public void SettingChangeReachesTheListenersTypedEventsOncePerValue()
        {
            var settings = Make<SettingsManager>();
            var volume = new GameObject("Volume").AddComponent<GameSetting>();
            volume.transform.SetParent(settings.transform);
            volume.settingName = "musicVolume";
            var go = new GameObject("MusicListener");
            // The listener stays inactive until its event name and handlers are set, so its
            // start-up uses that name.
            go.SetActive(false);
            var listener = go.AddComponent<GameSettingEventListener>();
            listener.eventName = "musicVolume";
            var got = new List<object>();
            listener.onSettingEventFloat.AddListener(v => got.Add(v));
            listener.onSettingEventBool.AddListener(b => got.Add(b));
            listener.onSettingEventInt.AddListener(i => got.Add(i));
            go.SetActive(true);
            // Each distinct value reaches the bool, float and int handlers in that order. 0.75
            // becomes true, 0.75 and 1, and 0 becomes false, 0 and 0. The repeated 0.75 fires
            // nothing.
            volume.SetValue(0.75f);
            volume.SetValue(0.75f);
            volume.SetValue(0f);
            Assert.Equal(new object[] { true, 0.75f, 1, false, 0f, 0 }, got);
        }

        [Fact]
        public void OffsetSlidersShownWithTheSettingsMoveTheirTargetAndPersist()
        {
            Make<SettingsManager>();
            var canvas = new GameObject("MasterCanvas");
            AddScreen<SettingsScreen>(canvas, "SettingsScreen");
            canvas.AddComponent<MasterCanvasDoozyUI>();
            var prefab = new GameObject("SliderPrefab").AddComponent<VRTK.Controllables.ArtificialBased.VRTK_ArtificialSlider>();
            // The offset setting is expected to stay inactive until the settings screen shows.
            var offset = Make<LocalTransformShiftSetting>("PlaySpaceOffset");
            offset.target = new GameObject("PlayArea").transform;
            offset.sliderX = new GameObject("SliderX").AddComponent<Slider>();
            offset.vrtkSliderPrefab = prefab;
            offset.vrtkSliderZ = new GameObject("SliderZPlace").transform;
            UnityHost.Step();
            Assert.False(offset.gameObject.activeSelf);

            MasterCanvas.Instance.ShowScreen<SettingsScreen>();
            UnityHost.Step();
            offset.sliderX.value = 1f;
            // The Z slider is the copy spawned from the prefab. Setting it to 0.75 of the prefab's
            // maximum length reads as 0.75.
            offset.vrtkSliderZActual.GetComponent<VRTK.Controllables.ArtificialBased.VRTK_ArtificialSlider>().SetValue(0.75f * prefab.maximumLength);
            // Slider values 1 for x and 0.75 for z give a local offset of 0.5 and 0.25, which is
            // each value minus 0.5.
            Assert.Equal(new Vector3(0.5f, 0f, 0.25f), offset.target.localPosition);
            var spawned = offset.vrtkSliderZActual;
            MasterCanvas.Instance.HideScreen<SettingsScreen>();
            UnityHost.Step();
            // Hiding the settings destroys the spawned Z slider. Unity's destroyed-object check
            // makes it compare as false.
            Assert.False(spawned);
            Assert.Equal(1f, PlayerPrefs.GetFloat("offsetX"));
            Assert.Equal(0.75f, PlayerPrefs.GetFloat("offsetZ"), 3);

            // A new offset setting reads the stored offsets on its first step and moves its own
            // target to the same place.
            var next = Make<LocalTransformShiftSetting>("NextSession");
            next.target = new GameObject("PlayArea2").transform;
            UnityHost.Step();
            Assert.Equal(new Vector3(0.5f, 0f, 0.25f), next.target.localPosition);
        }

        [Fact]
        public void TipScreenShowsATipFromTheNewsEachTimeAndHidesAfterTenSeconds()
        {
            // Two news items, a sale and a tip. Only the tip's text is expected on the tip screen.
            Make<GameData>().gameNews = new List<TitleNewsBase>
            {
                new TitleNewsBase { type = TitleNewsType.Sale, text = "Half price" },
                new TitleNewsBase { type = TitleNewsType.Tip, text = "Reload with the grip" },
            };
            var canvas = new GameObject("MasterCanvas");
            var tips = AddScreen<TipScreen>(canvas, "TipScreen");
            var label = new GameObject("Label").AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(tips.transform);
            tips.textMeshText = label;
            canvas.AddComponent<MasterCanvasDoozyUI>();
            // Shown twice, with the label cleared before each show. This checks that every show
            // sets the tip again and that each hides between 9.9 s and 10.1 s.
            for (int i = 0; i < 2; i++)
            {
                label.text = "";
                MasterCanvas.Instance.ShowScreen<TipScreen>();
                Assert.Equal("Reload with the grip", label.text);
                UnityHost.Run(9.9f, 0.1f);
                Assert.True(tips.isVisible);
                UnityHost.Run(0.2f, 0.1f);
                Assert.False(tips.isVisible);
            }
        }

        [Fact]
        public void TutorialSectionStartsFromItsTriggerAndTheNextButtonStepsToTheEnd()
        {
            var tutorial = Make<TutorialManager>();
            var section = new GameObject("Boat");
            section.transform.SetParent(tutorial.transform);
            var steps = new TutorialStep[2];
            for (int i = 0; i < 2; i++)
            {
                steps[i] = new GameObject("Step" + i).AddComponent<TutorialStep>();
                // Indices run opposite to child order, so Step1, with index 0, is expected first.
                // This shows that steps follow stepIndex.
                steps[i].stepIndex = 1 - i;
                steps[i].transform.SetParent(section.transform);
            }
            var trigger = Make<TutorialTrigger>("Dock");
            trigger.type = TutorialTriggerType.OnTriggerEnter;
            // The name matches the section object "Boat", which is the link between the trigger
            // and its section.
            trigger.tutorialName = "Boat";
            trigger.delay = 1f;
            var zone = trigger.gameObject.AddComponent<BoxCollider>();
            zone.isTrigger = true;
            AddButton(new GameObject("Hud"), "Next").gameObject.AddComponent<TutorialNextStepButton>();
            int ended = 0;
            EventManager.RegisterEvent(GameEventType.OnTutorialDidEnd.ToString(), () => ended++);

            // Entering the trigger zone starts the section once its 1 s delay has passed. Hence
            // the 1.1 s run.
            UnityHost.Contact(zone, new GameObject("Player").AddComponent<SphereCollider>());
            UnityHost.Run(1.1f);
            Assert.True(steps[1].gameObject.activeSelf);
            Assert.False(steps[0].gameObject.activeSelf);
            UnityHost.Click("Next");
            Assert.True(steps[0].gameObject.activeSelf);
            Assert.Equal(0, ended);
            // Next on the last step closes it and ends the tutorial exactly once.
            UnityHost.Click("Next");
            Assert.False(steps[0].gameObject.activeSelf);
            Assert.Equal(1, ended);
        }

        /// <summary>
        /// The key is held for one step and released for the next, so scripts see a single press.
        /// </summary>
        internal static void Press(string key)
        {
            UnityHost.Press(key);
            UnityHost.Step();
            UnityHost.Release(key);
            UnityHost.Step();
        }
    }
}
