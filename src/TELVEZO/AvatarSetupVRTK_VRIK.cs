/*
 * Extends the VRTK avatar setup with tracker transforms and calibration settings. Start builds the
 * cached wait from checkInterval.
 */
using UnityEngine;
using VRTK;
namespace TELVEZO
{
	public class AvatarSetupVRTK_VRIK : AvatarSetupVRTK
	{
		protected override void Start()
		{
			base.Start();
			// Built once here, so changing checkInterval after Start does not change checkTime.
			this.checkTime = new WaitForSeconds(this.checkInterval);
		}
		public Transform headTracker;
		public Transform leftHandTracker;
		public Transform rightHandTracker;
		public float deltaDistance = 0.15f;
		public float checkInterval = 3f;
		public float minScale = 0.85f;
		public float maxScale = 1.15f;
		public bool continuous;
		private WaitForSeconds checkTime;
		private WaitForSeconds continuousCheckTime = new WaitForSeconds(0.25f);
		private float originalHeadHeight = 1.75f;
		private float lastCheckTime;
		private Coroutine calibrateCoroutine;
	}
}
