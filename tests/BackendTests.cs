/*
 * Exercises the PlayFab backend manager end to end through a scene that BackendTest builds
 * inactive in its constructor, so each test can add buttons or screens before Open activates
 * everything. Tests act as a player would, clicking buttons by name through UnityHost and filling
 * input fields, or they call the backend directly, and then let the answers arrive with Run.
 * Results are checked in three places: the managers' state (PlayerManager, GameData, GameManager),
 * the title state held by PlayFabTitle, and the API methods recorded from the backend's success
 * and error events. Alerts are read through Alert, which also dismisses them.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRTK;
using Xunit;

namespace TELVEZO.Tests
{
    /// <summary>
    /// A scene with the managers, the PlayFab backend on an empty title, and the canvas with the loading, tip, dialog
    /// and sign-in screens. It is built inactive, so a test can add what else it needs before Open().
    /// </summary>
    public abstract class BackendTest : GameTest
    {
        protected readonly GameObject scene, managers, canvas;
        protected readonly BackendManagerPlayfab backend;
        protected readonly LoadingScreen loading;
        protected readonly DialogScreen dialog;
        protected readonly AuthModeSelectScreen modeSelect;
        protected readonly AuthLoginScreen login;
        protected readonly AuthSignupScreen signup;
        protected readonly AuthResetPasswordScreen reset;
        /// <summary>
        /// Filled by the backend's success and error events in the order the answers arrive; xUnit
        /// makes a new instance for each test, so both lists start empty in every test.
        /// </summary>
        protected readonly List<APIMethod> succeeded = new List<APIMethod>(), failed = new List<APIMethod>();

        protected BackendTest()
        {
            // Static state is reset first (the title, the Facebook user and the Steam sign-in), so
            // nothing from an earlier test carries into this one.
            PlayFabTitle.Reset();
            PlayFabSettings.TitleId = "5EA1";
            FB.User = null;
            SteamLocalUser.SignOut();
            scene = new GameObject("Scene");
            // Deactivated before any component is added, so Unity holds back every Awake and
            // OnEnable until Open activates the scene, by which time the test has added its own
            // parts.
            scene.SetActive(false);
            var game = Child(scene, "GameManager");
            // Disabled, so Unity still calls its Awake when the scene opens but not OnEnable,
            // Start or Update.
            game.AddComponent<GameManager>().enabled = false;
            Child(game, "HeadsetFade").AddComponent<VRTK_HeadsetFade>();
            managers = Child(game, "Managers");
            foreach (var type in new[] { typeof(UIManager), typeof(VRManager), typeof(DataCache), typeof(GameData), typeof(PlayerManager), typeof(WordValidator),
                typeof(Serializer), typeof(HighscoreManager), typeof(StoreManager) })
                managers.AddComponent(type);
            // Added after the other managers and hooked to record each call's outcome into
            // succeeded or failed.
            backend = managers.AddComponent<BackendManagerPlayfab>();
            backend.OnApiCallbackSuccess += (m, d) => succeeded.Add(m);
            backend.OnApiCallbackError += (m, d) => failed.Add(m);

            canvas = Child(scene, "MasterCanvas");
            loading = ScreenTests.AddScreen<LoadingScreen>(canvas, "LoadingScreen", false);
            loading.gameObject.AddComponent<Canvas>();
            Child(loading.gameObject, "LoadingBig");
            Child(loading.gameObject, "LoadingSmall");
            Child(ScreenTests.AddScreen<TipScreen>(canvas, "TipScreen").gameObject, "Tip").AddComponent<TextMeshProUGUI>();
            dialog = ScreenTests.AddScreen<DialogScreen>(canvas, "DialogScreen");
            dialog.mainText = Child(dialog.gameObject, "MainText");
            dialog.mainText.AddComponent<TextMeshProUGUI>();
            // UnityHost.Click is called with these names: Alert clicks "UIB - Confirm", and the
            // tests click "Play", "Facebook", "Log in", "Sign up" and "Reset password", so
            // renaming any of these buttons breaks those steps.
            dialog.confirmButton = ScreenTests.AddButton(dialog.gameObject, "UIB - Confirm");
            dialog.denyButton = ScreenTests.AddButton(dialog.gameObject, "UIB - Deny");
            modeSelect = ScreenTests.AddScreen<AuthModeSelectScreen>(canvas, "AuthModeSelectScreen");
            modeSelect.playButton = ScreenTests.AddButton(modeSelect.gameObject, "Play");
            modeSelect.facebookLoginButton = ScreenTests.AddButton(modeSelect.gameObject, "Facebook");
            login = ScreenTests.AddScreen<AuthLoginScreen>(canvas, "AuthLoginScreen");
            login.emailField = Field(login, "Email");
            login.password1Field = Field(login, "Password");
            login.loginButton = ScreenTests.AddButton(login.gameObject, "Log in");
            signup = ScreenTests.AddScreen<AuthSignupScreen>(canvas, "AuthSignupScreen");
            signup.usernameField = Field(signup, "New username");
            signup.emailField = Field(signup, "New email");
            signup.password1Field = Field(signup, "New password");
            signup.password2Field = Field(signup, "Repeat password");
            signup.signupButton = ScreenTests.AddButton(signup.gameObject, "Sign up");
            reset = ScreenTests.AddScreen<AuthResetPasswordScreen>(canvas, "AuthResetPasswordScreen");
            reset.emailField = Field(reset, "Recovery email");
            reset.resetPasswordButton = ScreenTests.AddButton(reset.gameObject, "Reset password");
        }

        protected static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        static InputField Field(UIScreen screen, string name) => Child(screen.gameObject, name).AddComponent<InputField>();

        /// Opens the scene: everything wakes, the screens but the loading screen hidden.
        protected void Open()
        {
            // Added only now, after every screen is under the canvas and while the scene is still
            // inactive, so it wakes together with them.
            canvas.AddComponent<MasterCanvasDoozyUI>();
            scene.SetActive(true);
            // A single step follows activation; the spinner test shows that one step is also
            // enough to deliver answers that are already pending.
            UnityHost.Step();
        }

        /// Lets the backend's answers, and the calls they lead to, arrive.
        protected static void Run() => UnityHost.Run(0.2f);

        protected static PlayerAccountInfoBase Account => PlayerManager.Instance.currentPlayerAccountInfo;

        /// The alert shown to the player, or null when none is up; OK closes it.
        protected string Alert
        {
            get
            {
                // Reading has a side effect: when the dialog is up, its text is taken and the
                // confirm button clicked, so each alert is read once, and Assert.Null(Alert)
                // checks that no dialog is showing.
                if (!dialog.isVisible) return null;
                string text = dialog.mainText.GetComponent<TMP_Text>().text;
                UnityHost.Click("UIB - Confirm");
                return text;
            }
        }

        /// Signs a new player in with the device, as the Play button does.
        protected void SignInNewPlayer(string deviceId = null)
        {
            // A distinct deviceId stored before LoginAnonymous gives a distinct anonymous player,
            // and reusing one signs that player back in, as the leaderboard test does with "Nova";
            // null leaves whatever id is already stored.
            if (deviceId != null) PlayerPrefs.SetString("deviceId", deviceId);
            backend.LoginAnonymous();
            Run();
        }

        protected static void Fill(InputField field, string text) => field.text = text;
    }

    /// <summary>
    /// Sign-in, accounts, the startup data fetch, saving, leaderboards and the Steam avatar on the PlayFab backend.
    /// </summary>
    public class BackendTests : BackendTest
    {
        [Fact]
        public void StartupShowsTheSignInChoiceForANewDeviceAndSignsInSilentlyOnceItHasAnAccount()
        {
            // A new device: Authenticate finds no account, so the sign-in choice is shown with no
            // alert and nobody is logged in.
            Open();
            backend.Authenticate();
            Run();
            Assert.True(modeSelect.isVisible);
            Assert.False(PlayerManager.Instance.isLoggedIn);
            Assert.Null(Alert);

            // Play signs in as a new player, and GenericLogin is recorded among the successes.
            UnityHost.Click("Play");
            Run();
            Assert.False(modeSelect.isVisible);
            Assert.True(PlayerManager.Instance.isLoggedIn);
            Assert.Contains(APIMethod.GenericLogin, succeeded);
            string player = Account.playerId;

            // Dropping the credentials and the account info acts like a restart on the same
            // device: Authenticate now signs in silently to the same player, through the custom id
            // linked from SystemInfo.deviceUniqueIdentifier.
            PlayFabClientAPI.ForgetAllCredentials();
            PlayerManager.Instance.SetPlayerAccountInfo(null);
            backend.Authenticate();
            Run();
            Assert.Equal(player, Account.playerId);
            Assert.Equal(SystemInfo.deviceUniqueIdentifier, Account.linkedLoginMethods["CustomIdInfo"]);
        }

        [Fact]
        public void StartupSignsInWithSteamOrAStoredFacebookTokenAndAlertsOnOtherErrors()
        {
            Open();
            // Windows with Steam login on, while the constructor has signed Steam out: the ticket
            // is rejected, an alert is shown, and neither a sign-in nor the choice screen follows.
            Application.platform = RuntimePlatform.WindowsPlayer;
            backend.useSteamLogin = true;
            backend.Authenticate();
            Run();
            Assert.Equal("Steam ticket could not be validated", Alert);
            Assert.False(PlayerManager.Instance.isLoggedIn || modeSelect.isVisible);

            // With a Steam user signed in, the account links the Steam id as a string and takes
            // the Steam name as its display name.
            SteamLocalUser.SignIn(76561197960287930, "Nebula Rider");
            backend.Authenticate();
            Run();
            Assert.Equal("76561197960287930", Account.linkedLoginMethods["SteamInfo"]);
            Assert.Equal("Nebula Rider", PlayerManager.Instance.currentPlayerPlayerProfile.displayName);
            string steamPlayer = Account.playerId;

            // Facebook on Android with a Facebook user gives a player other than the Steam one and
            // stores a token under the fbtoken pref.
            Application.platform = RuntimePlatform.Android;
            backend.useSteamLogin = false;
            backend.useFacebookLogin = true;
            FB.User = "10158";
            modeSelect.Show();
            UnityHost.Click("Facebook");
            Run();
            string facebookPlayer = Account.playerId;
            Assert.NotEqual(steamPlayer, facebookPlayer);
            Assert.NotEmpty(PlayerPrefs.GetString("fbtoken"));

            // With no Facebook user and no credentials, Authenticate signs back in to the Facebook
            // player from the stored token alone.
            FB.User = null;
            PlayFabClientAPI.ForgetAllCredentials();
            backend.Authenticate();
            Run();
            Assert.Equal(facebookPlayer, Account.playerId);
            Assert.Equal("10158", Account.linkedLoginMethods["FacebookInfo"]);
        }

        [Fact]
        public void FacebookSignInCancelledBringsTheChoiceBack()
        {
            // FB.User is null from the constructor, and the Facebook button then brings the choice
            // back without a single API call succeeding or failing.
            Open();
            modeSelect.Show();
            UnityHost.Click("Facebook");
            Run();
            Assert.True(modeSelect.isVisible);
            Assert.False(PlayerManager.Instance.isLoggedIn);
            Assert.Empty(succeeded.Concat(failed));
        }

        [Fact]
        public void SignUpLogInAndPasswordResetScreensValidateThenCallTheBackend()
        {
            Open();
            signup.Show();
            Fill(signup.usernameField, "pilot");
            // The email has spaces around it; the linked email asserted below has them trimmed.
            Fill(signup.emailField, " pilot@example.com ");
            Fill(signup.password1Field, "stardust");
            Fill(signup.password2Field, "stardusk");
            UnityHost.Click("Sign up");
            Run();
            // The passwords differ by one letter, so the screen alerts and makes no backend call
            // at all.
            Assert.Equal("Passwords must match", Alert);
            Assert.Empty(succeeded.Concat(failed));

            Fill(signup.password2Field, "stardust");
            UnityHost.Click("Sign up");
            Run();
            // Assert.Equal on the list checks order too: registration, then the password login,
            // then the generic login.
            Assert.Equal(new[] { APIMethod.RegisterUser, APIMethod.LoginWithPassword, APIMethod.GenericLogin }, succeeded);
            Assert.Equal("pilot@example.com", Account.linkedLoginMethods["Email"]);
            string player = Account.playerId;

            // Only the credentials are dropped; the log-in screen signs back in to the same player
            // once the right password is given.
            PlayFabClientAPI.ForgetAllCredentials();
            login.Show();
            Fill(login.emailField, "pilot@example.com");
            Fill(login.password1Field, "moondust");
            UnityHost.Click("Log in");
            Run();
            Assert.Equal("Invalid email address or password", Alert);
            Fill(login.password1Field, "stardust");
            UnityHost.Click("Log in");
            Run();
            Assert.Equal(player, Account.playerId);

            reset.Show();
            Fill(reset.emailField, "nobody@example.com");
            UnityHost.Click("Reset password");
            Run();
            Assert.Equal("No account with that email address", Alert);
            Fill(reset.emailField, "pilot@example.com");
            UnityHost.Click("Reset password");
            Run();
            // The failed reset for the unknown address is not recorded, so RecoveryEmails holds
            // just the known one.
            Assert.Equal(new[] { "pilot@example.com" }, PlayFabTitle.RecoveryEmails);
        }

        [Fact]
        public void LinkButtonsAddAUsernameAndPasswordAndToggleFacebook()
        {
            // Both link buttons are added before Open so they wake with the scene; the first keeps
            // its default service type, and the second is set to Facebook.
            var idButton = ScreenTests.AddButton(canvas, "Link ID", false).gameObject.AddComponent<LinkAccountButton>();
            var fbButton = ScreenTests.AddButton(canvas, "Link FB", false);
            fbButton.gameObject.AddComponent<LinkAccountButton>().type = ServiceType.FACEBOOK;
            Open();
            SignInNewPlayer();
            var idLabel = idButton.GetComponentInChildren<Text>();
            var fbLabel = fbButton.GetComponentInChildren<Text>();
            // The ID button shows a text of its own, while the Facebook one reads "Link FB", the
            // text it has whenever no Facebook account is linked, as the toggles below show.
            Assert.Equal("Link Orvelo ID", idLabel.text);
            Assert.Equal("Link FB", fbLabel.text);

            // Link ID followed by the sign-up screen adds an email and password to the signed-in
            // account; the screen closes with no alert.
            UnityHost.Click("Link ID");
            signup.Show();
            Fill(signup.usernameField, "ace");
            Fill(signup.emailField, "ace@example.com");
            Fill(signup.password1Field, "hunter22");
            Fill(signup.password2Field, "hunter22");
            UnityHost.Click("Sign up");
            Run();
            Assert.Equal("ace@example.com", Account.linkedLoginMethods["Email"]);
            Assert.False(signup.isVisible);
            Assert.Null(Alert);

            // With no Facebook user the link attempt changes nothing; with one, it links and the
            // label flips to Unlink, and a third click unlinks and removes FacebookInfo.
            UnityHost.Click("Link FB");
            Run();
            Assert.Equal("Link FB", fbLabel.text);
            FB.User = "2207";
            UnityHost.Click("Link FB");
            Run();
            Assert.Equal("Unlink FB", fbLabel.text);
            Assert.Equal("2207", Account.linkedLoginMethods["FacebookInfo"]);
            UnityHost.Click("Link FB");
            Run();
            Assert.Equal("Link FB", fbLabel.text);
            Assert.False(Account.linkedLoginMethods.ContainsKey("FacebookInfo"));
        }

        [Fact]
        public void LogoutReturnsToTheSignInChoiceAndSigningInAgainLoadsTheGame()
        {
            // The news item and the empty local store are set on the title for the game load after
            // the second sign-in, whose news is asserted at the end.
            ScreenTests.AddButton(canvas, "Log out").gameObject.AddComponent<LogoutButton>();
            PlayFabTitle.News.Add(new TitleNewsItem { Title = "Tip", Body = "Dodge left" });
            PlayFabTitle.Stores["Local"] = new List<StoreItem>();
            Open();
            SignInNewPlayer();
            // An item is put into the inventory so the logout can be seen to clear it.
            GameData.Instance.inventory.UpdatePlayerInventory(new List<ItemInstanceBase> { new ItemInstanceBase { itemId = "laser" } });
            UnityHost.Click("Log out");
            Run();
            Assert.False(PlayerManager.Instance.isLoggedIn);
            Assert.Empty(GameData.Instance.inventory.items);
            // Logout sends the game back to its initializing state and shows the sign-in choice.
            Assert.IsType<GameState_Initializing>(GameManager.Instance.currentGameState);
            Assert.True(modeSelect.isVisible);

            UnityHost.Click("Play");
            // RunUntil waits for the main menu state instead of a fixed Run.
            RunUntil(() => GameManager.Instance.currentGameState is GameState_MainMenu);
            Assert.True(PlayerManager.Instance.isLoggedIn);
            Assert.Equal("Dodge left", GameData.Instance.gameNews.Single().text);
        }

        [Fact]
        public void TheSmallSpinnerShowsWhileBackendCallsArePending()
        {
            Open();
            var spinner = loading.loadingScreenSmall;
            SignInNewPlayer();
            // The sign-in's own calls are all answered within SignInNewPlayer's Run, so the
            // spinner is off.
            Assert.False(spinner.activeSelf);
            backend.GetTitleData();
            backend.GetTitleNews();
            // Two pending calls turn the spinner on, and a single step answers both and turns it
            // off.
            Assert.True(spinner.activeSelf);
            UnityHost.Step();
            Assert.False(spinner.activeSelf);

            // Offline play is allowed, but the device is unreachable and no account is known, and
            // Authenticate still ends in the reachability alert with the spinner hidden.
            GameData.Instance.allowOfflinePlay = true;
            Application.internetReachability = NetworkReachability.NotReachable;
            PlayerManager.Instance.SetPlayerAccountInfo(null);
            backend.Authenticate();
            Run();
            Assert.Equal("Cannot reach the PlayFab service", Alert);
            Assert.False(spinner.activeSelf);
        }

        [Fact]
        public void StartupDataLoadsIntoGameDataAndAnOfflineStartReadsItBackFromTheCache()
        {
            // Title data, one tip news item, a catalog item, a local store selling it for 40 GC
            // and a starting balance of 100 GC are set on the title before the scene opens.
            PlayFabTitle.Data["MaxLevel"] = "12";
            PlayFabTitle.News.Add(new TitleNewsItem { Title = "Tip", Body = "Shields recharge in cover" });
            PlayFabTitle.Catalog.Add(new CatalogItem { ItemId = "laser", DisplayName = "Laser" });
            PlayFabTitle.Stores["Local"] = new List<StoreItem> { new StoreItem { ItemId = "laser", VirtualCurrencyPrices = { ["GC"] = 40 } } };
            PlayFabTitle.InitialCurrency["GC"] = 100;
            Open();
            var data = GameData.Instance;
            data.allowOfflinePlay = true;
            SignInNewPlayer();
            backend.SavePlayerData(new Dictionary<string, string> { ["ship"] = "Falcon" }, true);
            Run();
            LoadAll();
            Assert.Equal("12", data.titleData["MaxLevel"]);
            Assert.Equal(TitleNewsType.Tip, data.gameNews.Single().type);
            Assert.Equal("Laser", data.localStoreItemDefinitions["laser"].catalogItem.displayName);
            Assert.Equal("Falcon", data.playerData["ship"]);
            Assert.Equal(100, data.inventory.currencies["GC"]);

            // Offline from here: the change to Comet is saved while the service cannot be reached.
            Application.internetReachability = NetworkReachability.NotReachable;
            data.playerData["ship"] = "Comet";
            backend.SaveAllPlayerData();
            // GameData and PlayerManager are destroyed and new ones added on the same object, so
            // everything the offline start reads below must come back from the cache rather than
            // from memory.
            Object.DestroyImmediate(data);
            Object.DestroyImmediate(PlayerManager.Instance);
            managers.AddComponent<PlayerManager>();
            data = managers.AddComponent<GameData>();
            data.allowOfflinePlay = true;
            backend.Authenticate();
            UnityHost.Run(1.1f);
            // The sign-in succeeds offline, and LoadAll fills the new GameData from the cache,
            // including the Comet saved offline.
            Assert.True(PlayerManager.Instance.isLoggedIn);
            Assert.Contains(APIMethod.GenericLogin, succeeded);
            LoadAll();
            Assert.Equal("12", data.titleData["MaxLevel"]);
            Assert.Equal("Laser", data.allItems.Single().displayName);
            Assert.Equal("Shields recharge in cover", data.gameNews.Single().text);
            Assert.Equal("Comet", data.playerData["ship"]);

            // Back online, fetching player data keeps Comet; saving then sends it up, and after
            // the local copy is cleared, both GetAllPlayerData and GetPlayerCombinedInfo bring
            // Comet and the 100 GC back from the title.
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            backend.GetAllPlayerData(() => { });
            Run();
            Assert.Equal("Comet", data.playerData["ship"]);
            backend.SaveAllPlayerData();
            Run();
            data.SetPlayerData(null, 0);
            backend.GetAllPlayerData();
            Run();
            Assert.Equal("Comet", data.playerData["ship"]);
            data.SetPlayerData(null, 0);
            data.inventory.Clear();
            backend.GetPlayerCombinedInfo();
            Run();
            Assert.Equal("Comet", data.playerData["ship"]);
            Assert.Equal(100, data.inventory.currencies["GC"]);
            Assert.False(loading.loadingScreenSmall.activeSelf);
        }

        void LoadAll()
        {
            // Each call starts in the previous one's callback, so they run one after another:
            // title data, news, catalog, local store, player data, then inventory; the store comes
            // after the catalog, and the test reads a catalog item's name through the store
            // definition.
            backend.GetTitleData(() => backend.GetTitleNews(() => backend.GetItemsCatalog(() => backend.GetLocalStoreItems(() =>
                backend.GetAllPlayerData(() => backend.GetPlayerInventory())))));
            Run();
        }

        [Fact]
        public void StatisticsDisplayNameCloudFunctionsAndEventsReachTheTitle()
        {
            // A cloud function on the title that echoes its argument, so calling it with 3 gives
            // "granted 3".
            PlayFabTitle.CloudScript["grantDaily"] = (player, arg) => "granted " + arg;
            Open();
            SignInNewPlayer();
            // Two statistics are saved and read back, and Score comes back as 420.
            backend.SavePlayerStats(new Dictionary<string, int> { ["Score"] = 420, ["Kills"] = 7 });
            Run();
            backend.GetPlayerStats();
            Run();
            Assert.Equal(420, GameData.Instance.playerStatistics["Score"]);

            int nameChanges = 0;
            // The counter shows that the name-changed event fires exactly once for the change to
            // Ace.
            EventManager.RegisterEvent(HelperEventTypes.OnPlayerNameChanged, () => nameChanges++);
            backend.ChangeUsername("Ace");
            Run();
            Assert.Equal("Ace", PlayerManager.Instance.currentPlayerPlayerProfile.displayName);
            Assert.Equal(1, nameChanges);
            // A one-letter name is refused, with the 3 to 25 character rule as the alert.
            backend.ChangeUsername("A");
            Run();
            Assert.Equal("DisplayName must be between 3 and 25 characters", Alert);

            object answer = null;
            backend.CallFunction("grantDaily", 3, r => answer = r);
            Run();
            Assert.Equal("granted 3", answer);

            // The player event carries the player's id and the global event none; the third event
            // is logged while the service is unreachable and never reaches the title, while the
            // two before it do.
            backend.LogPlayerEvent("level_won", new Dictionary<string, object> { ["level"] = 2 });
            backend.LogGlobalEvent("season_started", null);
            Application.internetReachability = NetworkReachability.NotReachable;
            backend.LogPlayerEvent("dropped", null);
            Run();
            Assert.Equal(new[] { (Account.playerId, "level_won"), (null, "season_started") }, PlayFabTitle.Events.Select(e => (e.PlayFabId, e.EventName)));
        }

        [Fact]
        public void LeaderboardScreenShowsTheGlobalAndFriendsBoardsRanked()
        {
            // The screen is built by hand: a header text, a list view holding one row whose rank,
            // name and score labels Rows reads, and Global and Friends buttons.
            var screen = ScreenTests.AddScreen<LeaderboardScreen>(canvas, "LeaderboardScreen");
            screen.currentlyShowingText = new GameObject("Header").AddComponent<TextMeshProUGUI>();
            screen.listView = new GameObject("List").AddComponent<ListView>();
            screen.listView.transform.SetParent(screen.transform);
            var row = new GameObject("Row").AddComponent<LeaderboardEntryListItemView>();
            row.transform.SetParent(screen.listView.transform);
            row.rankText = row.gameObject.AddComponent<TextMeshProUGUI>();
            row.nameText = Label(row, "Name");
            row.scoreText = Label(row, "Score");
            ScreenTests.AddButton(screen.gameObject, "Global");
            ScreenTests.AddButton(screen.gameObject, "Friends");
            Open();
            var players = new Dictionary<string, string>();
            // Each player signs in on its own device id, takes its name as display name and saves
            // its score.
            foreach (var (name, score) in new[] { ("Vega", 300), ("Orion", 900), ("Lyra", 0), ("Nova", 500) })
            {
                SignInNewPlayer(name);
                backend.ChangeUsername(name);
                backend.SavePlayerStats(new Dictionary<string, int> { ["Score"] = score });
                Run();
                players[name] = Account.playerId;
            }
            // A player with 700, the second highest score, but no display name.
            SignInNewPlayer("Nameless");
            backend.SavePlayerStats(new Dictionary<string, int> { ["Score"] = 700 });
            // Nova and Vega are made friends, and Nova is signed back in on its device id, so both
            // boards are seen as Nova.
            PlayFabTitle.AddFriends(players["Nova"], players["Vega"]);
            SignInNewPlayer("Nova");

            screen.Show();
            Run();
            Assert.Equal("TOP GLOBAL SCORES", screen.currentlyShowingText.text);
            // Worked through: by score, Orion 900 is first, the nameless 700 second, Nova 500
            // third and Vega 300 fourth; there is no row for the nameless player or for Lyra's 0,
            // yet the rows keep those ranks, so rank 2 is missing.
            Assert.Equal(new[] { "1 Orion 900", "3 Nova 500", "4 Vega 300" }, Rows(screen));

            UnityHost.Click("Friends");
            Run();
            Assert.Equal("TOP FRIEND SCORES", screen.currentlyShowingText.text);
            // The friends board holds only Nova and Vega, ranked 1 and 2 among themselves.
            Assert.Equal(new[] { "1 Nova 500", "2 Vega 300" }, Rows(screen));

            // The global board still on its way when the friends board is asked for (and cannot come) is not shown.
            UnityHost.Click("Global");
            Application.internetReachability = NetworkReachability.NotReachable;
            UnityHost.Click("Friends");
            Run();
            Assert.Equal("TOP FRIEND SCORES", screen.currentlyShowingText.text);
            Assert.Equal(new[] { "1 Nova 500", "2 Vega 300" }, Rows(screen));
        }

        static TMP_Text Label(Component parent, string name)
        {
            var label = new GameObject(name).AddComponent<TextMeshProUGUI>();
            label.transform.SetParent(parent.transform);
            return label;
        }

        /// <summary>
        /// Each row is rank, name and score joined by spaces, e.g. "1 Orion 900".
        /// </summary>
        static IEnumerable<string> Rows(LeaderboardScreen screen) => screen.GetComponentsInChildren<LeaderboardEntryListItemView>()
            .Select(r => r.rankText.text + " " + r.nameText.text + " " + r.scoreText.text);

        [Fact]
        public void SteamAvatarBecomesASpriteInUnityRowOrder()
        {
            // 1x2 image, top row red, bottom row blue, as Steam gives it.
            SteamLocalUser.SignIn(76561197960287930, "Nebula Rider", 1, 2, new byte[] { 255, 0, 0, 255, 0, 0, 255, 255 });
            // GetSteamPhoto answers at once here, as the asserts follow the call with no Run.
            Sprite avatar = null;
            backend.GetSteamPhoto(s => avatar = s);
            // Unity textures count rows from the bottom, so Steam's top red row lands at y 1 and
            // its blue bottom row at y 0.
            Assert.Equal(Color.blue, avatar.texture.GetPixel(0, 0));
            Assert.Equal(Color.red, avatar.texture.GetPixel(0, 1));

            // Signed in with no image data, the callback gets null.
            SteamLocalUser.SignIn(76561197960287930, "Nebula Rider");
            backend.GetSteamPhoto(s => avatar = s);
            Assert.Null(avatar);
        }
    }
}
