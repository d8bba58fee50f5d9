/*
 * Names for custom events sent through EventManager, kept as constants so that senders and
 * listeners share one spelling. Every value equals its identifier.
 */
namespace TELVEZO
{
    public class HelperEventTypes
    {
   
        public const string OnShowSettings = "OnShowSettings";
        public const string OnHideSettings = "OnHideSettings";
        public const string OnApplySettings = "OnApplySettings";
        public const string OnPlayerNameChanged = "OnPlayerNameChanged";
        public const string OnShowHint = "OnShowHint";
        public const string OnHideHint = "OnHideHint";
        public const string ShowScrollingMessage = "ShowScrollingMessage";
        public const string OnContainerOpened = "OnContainerOpened";
        /// <summary>
        /// ItemPurchasedEventListener registers this name with an ItemInstanceBase argument, so a
        /// sender of this name must pass that same type.
        /// </summary>
        public const string OnItemPurchased = "OnItemPurchased";
        public const string OnInventoryChanged = "OnInventoryChanged";
        public const string OnCurrencyChanged = "OnCurrencyChanged";
        public const string OnTitleNewsChanged = "OnTitleNewsChanged";
        public const string OnShowAnimatedText = "OnShowAnimatedText";
        public const string OnOfferAd = "OnOfferAd";
        public const string OnShowAd = "OnShowAd";
        /// <summary>
        /// Enabling and disabling use separate names rather than one name carrying a bool.
        /// </summary>
        public const string EnableVRLocomotion = "EnableVRLocomotion";
        public const string DisableVRLocomotion = "DisableVRLocomotion";
        public const string OnToggleObjectGroup = "OnToggleObjectGroup";
        public const string ShowAvatar = "ShowAvatar";
        public const string OnLoadedInventoryPro = "OnLoadedInventoryPro";
        public const string OnItemTakenFromBackpack = "OnItemTakenFromBackpack";
        public const string OnToggleBuildingPlacement = "OnToggleBuildingPlacement";
        public const string OnToggleBuildingPartSelection = "OnToggleBuildingPartSelection";
        /// <summary>
        /// The lobby names are distinct, so a listener for one does not hear the others.
        /// </summary>
        public const string OnRoomListUpdated = "OnRoomListUpdated";
        public const string OnLobbyPlayerListChanged= "OnLobbyPlayerListChanged";
        public const string OnLobbyPlayerUpdated= "OnLobbyPlayerUpdated";

    }
}
