/*
 * Central string constants for UI screen and button ids, store and item tag names, and keys for
 * device, player data, save and cache entries, plus two lists that gather the screen and button
 * ids. Because they are const, the values are compiled into the code that uses them, while the two
 * lists are single shared static instances that can be changed. Ids are plain strings, so a
 * difference in spelling or case is not caught by the compiler.
 */
using System.Collections.Generic;
using UnityEngine;


namespace TELVEZO
{
    /// <summary>
    /// All hardcoded ids for prefabs, wrappers, screens and buttons should be placed here.
    /// 
    /// </summary>
	public class GlobalStringDefinitions
    {
      
        public const string DEVICE_ID_KEY = "deviceId";
        
        
        /// <summary>
        /// This is not in screenNames, which holds only the screen id constants.
        /// </summary>
        public const string MAIN_UI_CATEGORY = "Scene0";
        public const string AuthModeSelect_SCREEN = "AuthModeSelectScreen";
        public const string AuthLogin_SCREEN = "AuthLoginScreen";
        public const string AuthResetPassword_SCREEN = "AuthResetPasswordScreen";
        public const string AuthSignup_SCREEN = "AuthSignupScreen";
        public const string Ad_SCREEN = "AdScreen";
        public const string Loading_SCREEN = "LoadingScreen";
        public const string MainMenu_SCREEN = "MainMenuScreen";
        public const string PlaySelect_SCREEN = "PlaySelectScreen";
        public const string SaveSlots_SCREEN = "SaveSlotsScreen";
        public const string LevelSelect_SCREEN = "LevelSelectScreen";
        public const string Game_SCREEN = "GameScreen";
        public const string GameMenu_SCREEN = "GameMenuScreen";
        public const string Settings_SCREEN = "SettingsScreen";
        public const string Leaderboard_SCREEN = "LeaderboardScreen";
        public const string Dialog_SCREEN = "DialogScreen";
        public const string Store_SCREEN = "StoreScreen";
        public const string Tip_SCREEN = "TipScreen";
        public const string PlayerProfile_SCREEN = "PlayerProfileScreen";
        public const string PlayerInventory_SCREEN = "PlayerInventoryScreen";
        public const string Friends_SCREEN = "FriendsScreen";
        public const string MultiplayerPlaySelectScreen_Screen = "MultiplayerPlaySelectScreen";

        /// <summary>
        /// Holds all 21 screen constants, in an order that differs from their declarations. A new
        /// screen needs both a constant and an entry here to be included.
        /// </summary>
        public static List<string> screenNames = new List<string>() {
           AuthModeSelect_SCREEN,
           AuthLogin_SCREEN,
           AuthResetPassword_SCREEN,
           AuthSignup_SCREEN,
           Ad_SCREEN,
           Dialog_SCREEN,
           Game_SCREEN,
           GameMenu_SCREEN,
           Leaderboard_SCREEN,
           LevelSelect_SCREEN,
           Loading_SCREEN,
           MainMenu_SCREEN,
           PlaySelect_SCREEN,
           Settings_SCREEN,
           SaveSlots_SCREEN,
           Store_SCREEN,
           Tip_SCREEN,      
           PlayerProfile_SCREEN,      
           PlayerInventory_SCREEN,
           Friends_SCREEN,
           MultiplayerPlaySelectScreen_Screen,


                                                };


        /// <summary>
        /// Declared in alphabetical order; buttonNames repeats all 13 in that same order.
        /// </summary>
        public const string BUTTON_Back = "Back";
        public const string BUTTON_ContinueGame = "ContinueGame";
        public const string BUTTON_ExitGame = "ExitGame";
        public const string BUTTON_Leaderboard = "Leaderboard";
        public const string BUTTON_LoadGame = "LoadGame";
        public const string BUTTON_NewGame = "NewGame";
        public const string BUTTON_PauseMenu = "PauseMenu";
        public const string BUTTON_Play = "Play";
        public const string BUTTON_PlayMultiplayer = "PlayMultiplayer";
        public const string BUTTON_SelectLevel = "SelectLevel";
        public const string BUTTON_SelectSaveSlot = "SelectSaveSlot";
        public const string BUTTON_Settings = "Settings";
        public const string BUTTON_Store = "Store";

        /// <summary>
        /// As a plain List, entries added or removed at runtime are seen by every user of the list.
        /// </summary>
        public static List<string> buttonNames = new List<string>() {
            BUTTON_Back,
            BUTTON_ContinueGame,
            BUTTON_ExitGame,
            BUTTON_Leaderboard,
            BUTTON_LoadGame,
            BUTTON_NewGame,
            BUTTON_PauseMenu,
            BUTTON_Play,
            BUTTON_PlayMultiplayer,
            BUTTON_SelectLevel,
            BUTTON_SelectSaveSlot,
            BUTTON_Settings,
            BUTTON_Store
        };

        public const string ITEM_TAG_CONSUMABLE = "consumable";
        public const string ITEM_TAG_DURABLE = "durable";
        public const string ITEM_TAG_SINGLE_PURCHASE = "single";
        /// <summary>
        /// ITEM_TAG_SINGLE_PURCHASE and ITEM_TAG_MANAGED hold the same value, so comparing a tag
        /// against either one matches both.
        /// </summary>
        public const string ITEM_TAG_MANAGED = "single";
        public const string STORE_DEFAULT = "Default";
        public const string STORE_PREMIUM = "Premium";
        public const string STORE_SPECIALS = "Specials";
        public const string STORE_LOCAL = "Local";
        /// <summary>
        /// These values are abbreviations that differ from their identifiers, so data keyed by them
        /// shows the short value, not the constant's name.
        /// </summary>
        public const string INVENTORY_MANAGED_CURRENCY_KEY = "umc";
        public const string INVENTORY_MANAGED_ITEM_KEY = "managed";
       
        public const string PLAYER_DATA_INVENTORY_KEY = "inventory";
        public const string PLAYER_DATA_CURRENCY_KEY = "currency";
        public const string ALLOW_OFFLINE_PLAY_KEY = "aop";
        public const string STATS_SAVE_GAME_KEY = "stats";
        public const string PLAYER_POS_SAVE_GAME_KEY = "playerPos";

        /// <summary>
        /// Each cache key's value matches the suffix of its identifier, except the player data
        /// version, whose value is short.
        /// </summary>
        public const string CACHE_KEY_AccountInfo = "AccountInfo";
        public const string CACHE_KEY_PlayerProfile = "PlayerProfile";
        public const string CACHE_KEY_TitleData = "TitleData";
        public const string CACHE_KEY_ItemsCatalog = "ItemsCatalog";          
        public const string CACHE_KEY_LocalStore = "LocalStore";            
        public const string CACHE_KEY_TitleNews = "TitleNews";            
        public const string CACHE_KEY_PlayerData = "PlayerData";            
        public const string CACHE_KEY_PlayerDataVersion = "pdv";            



        public const string VRLocomotion = "VRLocomotion";

        public const string maxHealth = "maxHealth";
    }

}
