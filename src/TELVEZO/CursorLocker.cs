/*
 * While locking is enabled, Escape frees the cursor, and clicks made while it is free lock it
 * again, hiding it if hideWhenLocked is set.
 */
using UnityEngine;

namespace TELVEZO
{
	public class CursorLocker : MonoBehaviour
	{
		public bool cursorLockingActive;
		public bool hideWhenLocked;

		protected int taps;

		protected virtual void Update()
		{
			CheckLock();
		}

		void CheckLock()
		{
			if (cursorLockingActive) {
				
				if (Input.GetKeyDown(KeyCode.Escape)) {
					Cursor.lockState = CursorLockMode.None;
					if (hideWhenLocked) {
						Cursor.visible = true;
					}
					taps = 0;
				} else if (Cursor.lockState == CursorLockMode.None) {
					if (Input.GetMouseButtonDown(0)) {
						// After Escape, taps is 0, so two clicks are needed: click one raises it
						// to 1 and click two locks it. Locking resets taps to 0 and the increment
						// below leaves it at 1, so if the lock is lost without Escape, a single
						// click relocks.
						if (taps >= 1) {
							Cursor.lockState = CursorLockMode.Locked;
							if (hideWhenLocked) {
								Cursor.visible = false;
							}
							taps = 0;
						}
						taps++;
					}

				}


			}

		}
	}
}
