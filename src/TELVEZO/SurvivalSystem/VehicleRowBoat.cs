/*
 * A row boat that spawns splash effects and pushes itself forward from the left or right oar
 * point.
 */
using UnityEngine;
using VRTK;

namespace TELVEZO.SurvivalSystem
{
	public class VehicleRowBoat : Vehicle
	{
		public GameObject splashVFX;
		public Transform splashLocLeft;
		public Transform splashLocRight;
		public Transform speedLocLeft;
		public Transform speedLocRight;

		Rigidbody[] childrenBodies;
		private bool addSpeedLeft;
		private bool addSpeedRight;

		public void Splash(bool left)
		{
			if (splashVFX) {
				if (left) {
					Instantiate(splashVFX, splashLocLeft.position, Quaternion.identity);
				} else {
					Instantiate(splashVFX, splashLocRight.position, Quaternion.identity);
				}
			}
		}

		public void AddSpeed(bool left)
		{
			if (left) {
				// VelocityChange ignores mass, so acceleration 2 adds 2 units/s of forward speed
				// per stroke. Applied at a point away from the centre of mass, the push also adds
				// spin.
				rigidBody.AddForceAtPosition(transform.forward * acceleration, speedLocLeft.position, ForceMode.VelocityChange);
			} else {
				rigidBody.AddForceAtPosition(transform.forward * acceleration, speedLocRight.position, ForceMode.VelocityChange);

			}
		}


	}
}
