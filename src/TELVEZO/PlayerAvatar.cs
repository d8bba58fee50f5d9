/*
 * Holds an avatar's Animator and its left and right hand target transforms. Setup finds the hand
 * targets among the avatar's joint markers.
 */
using UnityEngine;
namespace TELVEZO
{
	public class PlayerAvatar : MonoBehaviour
	{
		protected virtual void Awake()
		{
			this._animator = base.GetComponent<Animator>();
		}
		public virtual void Setup()
		{
			// Inactive children are searched too. If several joints carry the same hand tag, the
			// last one found is kept.
			AvatarJointTransform[] joints = base.GetComponentsInChildren<AvatarJointTransform>(true);
			for (int i = 0; i < joints.Length; i++)
			{
				if (joints[i].joint == AvatarJointTransform.AvatarJoint.HAND_LEFT)
				{
					this._leftHandTarget = joints[i].transform;
				}
				else
				{
					if (joints[i].joint == AvatarJointTransform.AvatarJoint.HAND_RIGHT)
					{
						this._rightHandTarget = joints[i].transform;
					}
				}
			}
		}
		public virtual void EnterVehicle(Transform targetLocation)
		{
		}
		public virtual Transform GetTargetTransformForHand(GameObject targetHand)
		{
			// Returns the right hand target whatever the targetHand argument is.
			return this.rightHandTarget;
		}
		public virtual Transform leftHandTarget
		{
			get
			{
				return this._leftHandTarget;
			}
		}
		public virtual Transform rightHandTarget
		{
			get
			{
				return this._rightHandTarget;
			}
		}
		protected const string GRIP_LEFT_KEY = "GripLeft";
		protected const string GRIP_RIGHT_KEY = "GripRight";
		protected Animator _animator;
		protected Transform _leftHandTarget;
		protected Transform _rightHandTarget;
	}
}
