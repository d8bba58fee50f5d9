/*
 * Each frame, activates the synced objects while the current avatar exists and is active in the
 * hierarchy, and deactivates them otherwise.
 */
using UnityEngine;

namespace TELVEZO
{
	public class AvatarActiveStateSync : StateSync
	{
		void Update()
		{
			if (SingletonInstance<AvatarManager>.Instance.currentAvatar && SingletonInstance<AvatarManager>.Instance.currentAvatar.activeInHierarchy) {
				ActivateObjects();
			} else {
				DeactivateObjects();
			}
		}
	}
}
