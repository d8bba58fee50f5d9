/*
 * Enabling this component activates the synced objects, and disabling it deactivates them.
 */
using UnityEngine;

namespace TELVEZO
{
	public class ActiveStateSync : StateSync
	{
		protected void OnEnable()
		{
			ActivateObjects();
		}

		protected void OnDisable()
		{
			DeactivateObjects();
		}
	}
}
