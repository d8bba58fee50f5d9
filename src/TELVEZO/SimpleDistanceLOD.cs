/*
 * Every interval seconds, activates each listed object within activeDistance of the current avatar
 * and deactivates the rest.
 */
using UnityEngine;

namespace TELVEZO
{
	public class SimpleDistanceLOD : MonoBehaviour
	{
		public Transform[] gameobjects;
		public float activeDistance = 25.0f;
		public float interval = 5.0f;

		private float nextCheck;

		void Start()
		{
			// Start runs a pass by calling Update directly.
			Update();
		}

		void Update()
		{
			if (Time.time > nextCheck)
			{
				for (var i = 0; i < gameobjects.Length; i++)
				{
					if ((gameobjects[i].position - SingletonInstance<AvatarManager>.Instance.currentAvatar.transform.position)
					    .magnitude < activeDistance)
					{
						// The state checks mean SetActive is called only when an object should
						// change.
						if (!gameobjects[i].gameObject.activeInHierarchy)
						{
							gameobjects[i].gameObject.SetActive(true);
						}
					}
					else if (gameobjects[i].gameObject.activeInHierarchy)
					{
						gameobjects[i].gameObject.SetActive(false);
					}
				}
				// With interval 5, a check at 12 s schedules the next check for after 17 s.
				nextCheck = Time.time + interval;
			}
		}
	}
}
