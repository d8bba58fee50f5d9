/*
 * Places the player and avatar for a VRTK rig. While an SDK setup is loaded, the avatar master
 * transform is that setup's actualBoundaries transform; otherwise it is the current avatar's own
 * transform, and the position and rotation properties switch the same way. Activate subscribes to
 * headset collisions, and Deactivate unparents the SDK manager and unsubscribes. SetAvatarParent
 * anchors either the whole rig or just the master transform at AvatarManager's avatarParent.
 */
using System;
using UnityEngine;
using VRTK;
namespace TELVEZO
{
	public class AvatarSetupVRTK : AvatarSetup
	{
		protected override void Awake()
		{
			base.Awake();
			this._setupType = AvatarSetupType.VRTK;
		}
		public override void Activate(Vector3 pos, Vector3 rot)
		{
			base.Activate(pos, rot);
			// The collision component is looked up under VRManager on each call, so Deactivate
			// must find this same component for the handler to come off.
			VRManager.Instance.GetComponentInChildren<VRTK_HeadsetCollision>().HeadsetCollisionDetect += new HeadsetCollisionEventHandler(this.HeadsetCollide);
		}
		private void HeadsetCollide(object sender, HeadsetCollisionEventArgs e)
		{
			if (this.stayInPlace)
			{
				this.SetAvatarParent();
			}
		}
		public override void Deactivate()
		{
			base.Deactivate();
			VRTK_SDKManager.instance.transform.parent = null;
			VRTK_SDKManager.instance.transform.localEulerAngles = Vector3.zero;
			// A new delegate for the same instance and method compares equal, so this removes the
			// handler added in Activate.
			VRManager.Instance.GetComponentInChildren<VRTK_HeadsetCollision>().HeadsetCollisionDetect -= new HeadsetCollisionEventHandler(this.HeadsetCollide);
		}
		public override void SetAvatarParent()
		{
			DebugLogger.Log(string.Format("set avatar parent  instance {0}  setup {1} ", VRTK_SDKManager.instance, VRTK_SDKManager.instance.loadedSetup), string.Empty);
			// The avatar is zeroed onto the master transform only when a setup is loaded, which is
			// when the master is the boundaries transform rather than the avatar itself.
			if (VRTK_SDKManager.instance.loadedSetup)
			{
				AvatarManager.Instance.currentAvatar.transform.parent = this.currentAvatarMasterTransform;
				AvatarManager.Instance.currentAvatar.transform.localPosition = Vector3.zero;
				AvatarManager.Instance.currentAvatar.transform.localEulerAngles = Vector3.zero;
			}
			if (AvatarManager.Instance.avatarParent)
			{
				// The SDK manager becomes a child of avatarParent with a zero local pose. The play
				// area is then shifted so the headset, not the play area origin, sits over
				// avatarParent, and its height is avatarParent.y because that position is also
				// passed as the default.
				if (this.staticRig)
				{
					VRTK_SDKManager.instance.transform.parent = AvatarManager.Instance.avatarParent;
					VRTK_SDKManager.instance.transform.localPosition = Vector3.zero;
					VRTK_SDKManager.instance.transform.localEulerAngles = Vector3.zero;
					this.currentAvatarMasterTransform.localPosition = Vector3.zero;
					this.currentAvatarMasterTransform.localEulerAngles = Vector3.zero;
					VRTK_DeviceFinder.PlayAreaTransform().transform.position = this.GetCompensatedPosition(AvatarManager.Instance.avatarParent.position, AvatarManager.Instance.avatarParent.position);
					VRTK_DeviceFinder.PlayAreaTransform().transform.localEulerAngles = Vector3.zero;
					return;
				}
				// Without staticRig, only the master transform takes avatarParent's world pose,
				// and the SDK manager stays where it is.
				this.currentAvatarMasterTransform.transform.position = AvatarManager.Instance.avatarParent.position;
				this.currentAvatarMasterTransform.transform.rotation = AvatarManager.Instance.avatarParent.rotation;
				return;
			}
			else
			{
				VRTK_SDKManager.instance.transform.parent = null;
				VRTK_SDKManager.instance.transform.localEulerAngles = Vector3.zero;
			}
		}
		/// <summary>
		/// Shifts givenPosition on X and Z by the headset's horizontal offset from the play area
		/// and takes Y from defaultPosition. For example, given (5, 0, 5), a headset at (1.2, 1.7,
		/// 0.5) and a play area at (1, 0, 0) give (4.8, defaultPosition.y, 4.5). If either rig
		/// object is missing, the result is Vector3.zero.
		/// </summary>
		protected virtual Vector3 GetCompensatedPosition(Vector3 givenPosition, Vector3 defaultPosition)
		{
			float x = 0f;
			float y = 0f;
			float z = 0f;
			Transform playArea = VRTK_DeviceFinder.PlayAreaTransform();
			Transform headset = VRTK_DeviceFinder.HeadsetTransform();
			if (this.ValidRigObjects(playArea, headset))
			{
				x = givenPosition.x - (headset.position.x - playArea.position.x);
				y = defaultPosition.y;
				z = givenPosition.z - (headset.position.z - playArea.position.z);
			}
			return new Vector3(x, y, z);
		}
		/// <summary>
		/// The headset is checked first, so when both objects are null only the headset warning is
		/// logged.
		/// </summary>
		protected virtual bool ValidRigObjects(Transform playArea, Transform headset)
		{
			bool result;
			if (headset == null)
			{
				VRTK_Logger.Warn(VRTK_Logger.GetCommonMessage(VRTK_Logger.CommonMessageKeys.REQUIRED_COMPONENT_MISSING_FROM_SCENE, new object[]
				{
					"VRTK_BasicTeleport",
					"rig headset",
					". Are you trying to access the headset before the SDK Manager has initialised it?"
				}));
				result = false;
			}
			else
			{
				if (playArea == null)
				{
					VRTK_Logger.Warn(VRTK_Logger.GetCommonMessage(VRTK_Logger.CommonMessageKeys.REQUIRED_COMPONENT_MISSING_FROM_SCENE, new object[]
					{
						"VRTK_BasicTeleport",
						"rig boundaries",
						". Are you trying to access the boundaries before the SDK Manager has initialised it?"
					}));
					result = false;
				}
				else
				{
					result = true;
				}
			}
			return result;
		}
		/// <summary>
		/// The move runs synchronously between showing and hiding the loading screen. The callback
		/// is invoked here, after the screen is hidden, in both branches.
		/// </summary>
		public override void MovePlayerToLocation(Transform loc, bool hideCamera, Action callback = null)
		{
		    if (hideCamera)
		    {
		        SingletonInstance<UIManager>.Instance.ShowLoadingScreen();
		    }
			if (VRTK_SDKManager.instance.loadedSetup)
			{
				DebugLogger.Log(string.Format("Move Player to Location  instance {0}  setup {1}  boundaries {2}", VRTK_SDKManager.instance, VRTK_SDKManager.instance.loadedSetup, VRTK_SDKManager.instance.loadedSetup.actualBoundaries), string.Empty);
				base.SetAvatarTransform(loc.position, loc.eulerAngles);
			}
			else
			{
				base.MovePlayerToLocation(loc, hideCamera);
			}
			if (hideCamera)
			{
				SingletonInstance<UIManager>.Instance.HideLoadingScreen();
			}
			if (callback != null)
			{
				callback();
			}
		}
		public override Vector3 currentAvatarPosition
		{
			get
			{
				Vector3 result;
				// With a loaded setup, the boundaries position is read live. Otherwise a cached
				// lastPosition takes priority over the avatar transform whenever it has a value.
				if (VRTK_SDKManager.instance.loadedSetup)
				{
					result = this.currentAvatarMasterTransform.position;
				}
				else
				{
					if (this.lastPosition != null)
					{
						result = this.lastPosition.Value;
					}
					else
					{
						result = this.currentAvatarMasterTransform.position;
					}
				}
				return result;
			}
		}
		public override Vector3 currentAvatarRotation
		{
			get
			{
				Vector3 result;
				if (VRTK_SDKManager.instance.loadedSetup)
				{
					result = this.currentAvatarMasterTransform.eulerAngles;
				}
				else
				{
					if (this.lastRotation != null)
					{
						result = this.lastRotation.Value;
					}
					else
					{
						result = this.currentAvatarMasterTransform.eulerAngles;
					}
				}
				return result;
			}
		}
		public override Transform currentAvatarMasterTransform
		{
			get
			{
				Transform result;
				// Every member above that uses currentAvatarMasterTransform follows this switch on
				// whether a setup is loaded.
				if (VRTK_SDKManager.instance.loadedSetup)
				{
					result = VRTK_SDKManager.instance.loadedSetup.actualBoundaries.transform;
				}
				else
				{
					result = AvatarManager.Instance.currentAvatar.transform;
				}
				return result;
			}
		}
		/// <summary>
		/// When set, SetAvatarParent moves the whole SDK manager under avatarParent instead of only
		/// the master transform.
		/// </summary>
		public bool staticRig;
		/// <summary>
		/// When set, each headset collision re-runs SetAvatarParent.
		/// </summary>
		public bool stayInPlace;
	}
}
