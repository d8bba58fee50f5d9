/*
 * Gathers the TELVEZO enums that pick modes and name states and events: contact and creation
 * modes, follow timing, camera shake, destruction, network and game events, player stats,
 * powerups, reactions, services, news, tutorials and VR setup and interaction.
 */
using UnityEngine;

namespace TELVEZO
{
	public enum ContactMode { Collision, Trigger }
	public enum CreateMode { Awake, Start }
	/// <summary>
	/// Each member names one of Unity's update callbacks, choosing when following runs.
	/// </summary>
	public enum FollowMode {Update, FixedUpdate, LateUpdate }
	public enum CameraShakeState { FadingIn, FadingOut, Sustained, Inactive}
	public enum DestructionMode { Destroy, Deactivate }
	public enum DestructionTime { OnDisable, OnDestroy }
	public enum GameSettingType { Number, Bool, String }
	public enum LeaderboardPeriod { WEEKLY, MONTHLY, ALLTIME }
	public enum LoopType { Once, PingPong, Repeat }
	public enum LevelGeneratorType { Single, Multi, All }
	public enum ListItemArrangeType { TopToBottom, BottomToTop, LeftToRight, RightToLeft }
    /// <summary>
    /// Members take 0 to 11 in declared order, so inserting one shifts the values after it, which
    /// matters wherever the numbers are stored or compared.
    /// </summary>
    public enum NetworkState { INITIALIZING, CONNECTING_TO_SERVER, IN_LOBBY, CREATING_ROOM, ROOM_CREATED, JOINING_ROOM, ROOM_JOINED, PLAYING, SOME_PLAYER_CONNECTED, SOME_PLAYER_DISCONNECTED, LEFT_ROOM, DISCONNECTED} 

    /// <summary>
    /// NONE is 0, the default for an unset field of this type, and most events come in Will/Did
    /// pairs around one change.
    /// </summary>
    public enum GameEventType { 
		NONE,
		OnGameWillStart, OnGameDidStart, 
		OnGameWillEnd, OnGameDidEnd, 
		OnLevelWillStart, OnLevelDidStart, 
		OnLevelWillEnd, OnLevelDidEnd, 
		OnAvatarWillChange, OnAvatarDidChange, 
		OnLevelLost, OnLevelWon, 
		OnGameLost, OnGameWon, 
		OnNewGame, OnGamePaused, OnGameUnpaused,
		OnVRSetupChanged, OnVREnabled, OnVRDisabled,
		OnGameWillSave, OnGameDidSave, 
		OnGameWillLoad, OnGameDidLoad,
		OnInitialized, 
		OnMainMenu,
		OnTutorialDidStart, OnTutorialDidEnd,
	}

    /// <summary>
    /// ON_RESET is 0, so it is what a default-initialized value holds.
    /// </summary>
    public enum PlayerStatEventType { ON_RESET, ON_MIN, ON_MAX, ON_INCR, ON_DECR, ON_CHANGE }
	public enum PlayerStatZoneType { StartDecrement, StartIncrement, StopDecrement, StopIncrement, Pause }
    public enum PowerupState { None, Collectable, Collected, Expiring, Expired}
    public enum PresenceType { Controller, Hands, Avatar, AvatarAndHands }
    /// <summary>
    /// None is 4, not 0, so a default-initialized value of this type is Start.
    /// </summary>
    public enum ReactionType { 
		Start, Stop, 
		Use, UnUse,
		None, Enter, Exit,  
		Collide, UnCollide,  
		Touch, UnTouch,  
		Grab, UnGrab, 
		Open, Close, 
		LookAt, UnLookAt, 
		Pickup, Drop, 
		Show, Hide}
	public enum ServiceType { PLAYFAB, FACEBOOK }
	public enum TitleNewsType { Event, News, Image, Sale, Setting, SystemMessage, Tip }
	public enum TutorialTriggerType { OnEnable, OnTriggerEnter }
	public enum VRMovementType {Teleport, DashTeleport, ArmSwing, DragWorld, TouchpadWalk, TeleportAndRotate, None}
    /// <summary>
    /// This is not a flags enum, so ALL is the single value 5 and does not combine the other
    /// setups.
    /// </summary>
    public enum VRSetupType { NONE, CARDBOARD, DAYDREAM, STEAM, OCULUS, ALL }
    /// <summary>
    /// Values are given explicitly from 0 to 12, so reordering the lines keeps each number.
    /// </summary>
    public enum VRTKActionType
    {
        None = 0,
        OnNearTouch = 1,
        OnNearUnTouch = 2,
        OnTouch = 3,
        OnUntouch = 4,
        OnGrab = 5,
        OnUngrab = 6,
        OnUse = 7,
        OnUnuse = 8,
        OnEnterSnapZone = 9,
        OnExitSnapZone = 10,
        OnSnapToZone = 11,
        OnUnsnapFromZone = 12,
    }

    /// <summary>
    /// None is 0, the default, and the other members pair an action with its reverse.
    /// </summary>
    public enum HoldableObjectActionType { None, Grab, UnGrab, Use, UnUse}
}
