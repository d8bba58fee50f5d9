/*
 * Keeps a single player avatar in the scene and a set of child AvatarSetup components, one of
 * which is current at a time and handles movement and parenting. Awake makes the first child setup
 * current, restores the scene avatar index saved in PlayerPrefs, activates that setup, moves the
 * player to the starting location and then shows or hides the avatar. Later avatar changes come
 * from the settings event or direct calls. Each change passes through SetCurrentAvatar, which
 * carries the old avatar's pose over and notifies the current setup. Visibility requests from the
 * presence event reach ActivateAvatar.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

namespace TELVEZO
{
	public class AvatarManager : SingletonInstance<AvatarManager>
	{
		#region variables

		/// <summary>
		/// When true, ActivateAvatar keeps the avatar visible even when asked to hide it.
		/// </summary>
		public bool avatarAlwaysActive = false;
		protected GameObject _currentAvatarPrefab;
		protected GameObject _currentAvatar;
		Transform _startingLocation;
		public Transform gameInitLocation; //main menu
		public GameObject loadedStartingLocation; //load game level to this location
		public List<GameObject> sceneAvatars = new List<GameObject>();
		public List<GameObject> avatarPrefabs = new List<GameObject>();
		public List<GameObject> multiplayerAvatarPrefabs = new List<GameObject>();
		public bool startWithAvatarActive = true;
		public List<Transform> multiplayerStartingLocations = new List<Transform>();

		protected AvatarSetup currentSetup;
		protected List<AvatarSetup> setups = new List<AvatarSetup>();
		public Transform avatarParent;

		#endregion

		#region unity methods

		protected void Awake()
		{
			setups = GetComponentsInChildren<AvatarSetup>().ToList();
			// The setup must be assigned before FindSceneAvatar, because SetCurrentAvatar calls
			// currentSetup.ChangedAvatar.
			currentSetup = setups[0];
			FindSceneAvatar();
			currentSetup.Activate(Vector3.zero, Vector3.zero);
			// The show or hide choice waits for the move callback, so the avatar's visibility
			// changes only once the player is at the starting location.
			TeleportPlayerToLocation(currentStartingLocation, () =>
			{
				if(startWithAvatarActive)
				{
					ShowAvatar();
				}
				else
				{
					HideAvatar();
				}
			});
			EventManager.RegisterEvent<GameSetting>(EventNameHelper.GetSettingChangeEventName("avatarSetting"), AvatarSettingChanged);
			// The presence switcher shows or hides the avatar through this event.
			EventManager.RegisterEvent<bool>(HelperEventTypes.ShowAvatar, ActivateAvatar);
		}

		#endregion

		#region avatar settings

		protected void AvatarSettingChanged(GameSetting setting)
		{
			ChangeSceneAvatar(setting.intValue);
		}

		public void DeactivateCurrentSetup()
		{
			currentSetup.Deactivate();
		}

		public void ChangeAvatarSetup(AvatarSetupType type)
		{
			// A type with no matching child, or the type already in use, leaves everything
			// unchanged.
			AvatarSetup setup = setups.FirstOrDefault(s => s.setupType == type);
			if(setup == null || setup == currentSetup)
			{
				return;
			}
			// The new setup starts 0.5 units above the old avatar and with the same rotation; an
			// avatar at (2, 0, 3) gives (2, 0.5, 3).
			Vector3 pos = AvatarManager.Instance.currentAvatarSetup.currentAvatarPosition + new Vector3(0, 0.5f, 0);
			Vector3 rot = AvatarManager.Instance.currentAvatarSetup.currentAvatarRotation;

			currentSetup.Deactivate();
			currentSetup = setup;
			currentSetup.Activate(pos, rot);
		}

		protected void FindSceneAvatar()
		{
			// Reads the same key that ChangeSceneAvatar writes, so the last chosen index survives
			// restarts; with nothing saved it uses 0.
			int currentAvatarSetting = PlayerPrefs.GetInt("avatarSetting", 0);
			ChangeSceneAvatar(currentAvatarSetting);
		}

		public void ChangeSceneAvatar(int idx)
		{
			// Only indexes that are too high are replaced. With three scene avatars, index 5
			// becomes 0, and 0 is what gets saved.
			if(idx >= sceneAvatars.Count)
			{
				DebugLogger.Log(string.Format("Cannot set scene avatar with index: {0} will set to 0", idx), GetType().Name);
				idx = 0;
			}
			SetCurrentAvatar(sceneAvatars[idx]);
			PlayerPrefs.SetInt("avatarSetting", idx);
			PlayerPrefs.Save();
		}

		public void ChangeAvatarPrefab(int idx)
		{
			// Only records which prefab to use; nothing is instantiated here.
			if(idx >= avatarPrefabs.Count)
			{
				DebugLogger.Log(string.Format("Requested avatar with index {0} will set to 0", idx), GetType().Name);
				_currentAvatarPrefab = avatarPrefabs[0];
				return;
			}
			_currentAvatarPrefab = avatarPrefabs[idx];
		}

		public void ChangeMultiplayerAvatarPrefab(int idx)
		{
			if(idx >= multiplayerAvatarPrefabs.Count)
			{
				DebugLogger.Log(string.Format("Requested avatar with index {0} will set to 0", idx), GetType().Name);
				_currentAvatarPrefab = multiplayerAvatarPrefabs[0];
				return;
			}
			_currentAvatarPrefab = multiplayerAvatarPrefabs[idx];
		}

		public void SetCurrentAvatar(GameObject go, bool destroyOld = false)
		{
			// Choosing the avatar already in use sends no change events.
			if(currentAvatar == go)
			{
				return;
			}

			DebugLogger.Log("Changing Avatar", GetType().Name);
			EventManager.ExecuteEvent(GameEventType.OnAvatarWillChange.ToString());
			if(currentAvatar)
			{
				// The new avatar takes over the old one's position and rotation. It is not
				// activated here; visibility is left to ActivateAvatar.
				go.transform.position = currentAvatar.transform.position;
				go.transform.rotation = currentAvatar.transform.rotation;
				currentAvatar.SetActive(false);
				if(destroyOld)
				{
					// DestroyCurrentAvatar only destroys objects outside sceneAvatars, so scene
					// avatars are only deactivated.
					DestroyCurrentAvatar();
				}
			}
			_currentAvatar = go;
			currentSetup.ChangedAvatar();
			EventManager.ExecuteEvent(GameEventType.OnAvatarDidChange.ToString());
		}

		public void DestroyMultiplayerAvatar()
		{
			DestroyCurrentAvatar();
			// Falls back to scene avatar 0 and also stores 0 as the saved setting.
			ChangeSceneAvatar(0);
		}

		protected void DestroyCurrentAvatar()
		{
			if(currentAvatar && !sceneAvatars.Contains(currentAvatar))
			{
				Destroy(currentAvatar);
			}
		}

		public void UpdateAvatarSettings(int idx)
		{
			ChangeSceneAvatar(idx);
		}

		#endregion

		#region positions

		public void ResetStartingLocation()
		{
			_startingLocation = gameInitLocation;
		}

		public void SetStartingLocation(Transform tr)
		{
			_startingLocation = tr;
		}

		public void SetLoadedStartingLocation(Transform tr)
		{
			loadedStartingLocation = tr.gameObject;
		}

		public void ClearLoadedStartingLocation()
		{
			if(loadedStartingLocation)
			{
				// Unity's truth test treats a destroyed object as missing, so
				// currentStartingLocation then falls back to _startingLocation.
				Destroy(loadedStartingLocation);
			}
		}


		public void MovePlayerToLoadingLocation(Action callback = null)
		{
			currentSetup.MovePlayerToLocation(gameInitLocation, false, callback);
		}

		public void MovePlayerToStartingLocation(Action callback = null)
		{
			currentSetup.MovePlayerToLocation(currentStartingLocation, false, callback);
		}

		public void MovePlayerToLocationNoCallback(Transform loc, bool hideCamera)
		{
			currentSetup.MovePlayerToLocation(loc, hideCamera);
		}

		public void MovePlayerToLocation(Transform loc, Action callback = null)
		{
			// Unlike TeleportPlayerToLocation, this passes true for the flag that
			// MovePlayerToLocationNoCallback calls hideCamera.
			currentSetup.MovePlayerToLocation(loc, true, callback);
		}

		public void SetAvatarParent(Transform parent)
		{
			avatarParent = parent;
			currentSetup.SetAvatarParent();
		}

		public void TeleportPlayerToLocation(Transform loc, Action callback = null)
		{
			currentSetup.MovePlayerToLocation(loc, false, callback);
		}

		#endregion

		#region visibility

		public void ShowAvatar()
		{
			ActivateAvatar(true);
		}

		public void HideAvatar()
		{
			DebugLogger.Log("Hiding Avatar", GetType().Name);
			ActivateAvatar(false);
		}

		public void ActivateAvatar(bool active)
		{
			if(avatarAlwaysActive)
			{
				currentAvatar.SetActive(true);
				return;
			}
			currentAvatar.SetActive(active);
		}

		#endregion

		#region properties

		public Transform currentStartingLocation
		{
			get
			{
				// A loaded starting location takes priority. Without one, an unset starting
				// location is filled from gameInitLocation on first read.
				if(loadedStartingLocation)
				{
					return loadedStartingLocation.transform;
				}
				if(!_startingLocation)
				{
					_startingLocation = gameInitLocation;
				}
				return _startingLocation;
			}
		}

		public GameObject currentAvatarPrefab
		{
			get
			{
				return _currentAvatarPrefab;
			}
		}

		public GameObject currentAvatar
		{
			get
			{
				return _currentAvatar;
			}
		}

		public Transform currentAvatarTransform
		{
			get
			{
				return currentSetup.currentAvatarMasterTransform;
			}
		}

		public AvatarSetup currentAvatarSetup
		{
			get
			{
				return currentSetup;
			}
		}

		#endregion
	}
}
