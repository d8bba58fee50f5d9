using UnityEngine;
namespace TELVEZO
{
	public class PlayerAvatar : MonoBehaviour
	{
		protected virtual void Awake()
		{
			// Null when the object has no Animator.
			this._animator = base.GetComponent<Animator>();
		}
		public virtual void Setup()
		{
			// Includes inactive children. If several joints name the same hand, the last one found
			// wins. A hand with no joint keeps its previous target, null at first.
			AvatarJointTransform[] componentsInChildren = base.GetComponentsInChildren<AvatarJointTransform>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				bool flag = componentsInChildren[i].joint == AvatarJointTransform.AvatarJoint.HAND_LEFT;
				if (flag)
				{
					this._leftHandTarget = componentsInChildren[i].transform;
				}
				else
				{
					bool flag2 = componentsInChildren[i].joint == AvatarJointTransform.AvatarJoint.HAND_RIGHT;
					if (flag2)
					{
						this._rightHandTarget = componentsInChildren[i].transform;
					}
				}
			}
		}
		public virtual void EnterVehicle(Transform targetLocation)
		{
		}
		public virtual Transform GetTargetTransformForHand(GameObject targetHand)
		{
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
