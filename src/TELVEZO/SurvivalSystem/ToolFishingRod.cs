using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    /// <summary>
    /// A fishing rod owning its bobber, reel and indicator. Using it casts the bobber from the rod tip and the
    /// line pays out as it flies; landing on water or anything else, or grabbing the reel, stops it. Turning
    /// the reel winds the line in, pulling a hooked fish along, and the fish is caught when the line is in;
    /// the indicator shows how far a hooked fish has been reeled.
    /// </summary>
    public class ToolFishingRod : Tool
    {
        public Transform rodTip;
        public float castSpeed = 10f;
        public float maxRopeLength = 20f;

        private FishingBobber bobber;
        private Rigidbody bobberBody;
        private FishingReel reel;
        private FishingIndicator indicator;
        private float ropeLength;
        private float hookedRopeLength;
        private bool fishHooked;

        private bool isCast
        {
            get { return bobber.transform.parent != rodTip; }
        }

        protected override void Awake()
        {
            base.Awake();

            bobber = GetComponentInChildren<FishingBobber>();
            bobberBody = bobber.GetComponent<Rigidbody>();
            reel = GetComponentInChildren<FishingReel>();
            indicator = GetComponentInChildren<FishingIndicator>();
            bobber.fishingRod = this;
            bobber.OnBobberHitWater += BobberHitWater;
            bobber.OnBobberCollide += StopBobber;
        }

        protected override void OnUsed()
        {
            base.OnUsed();

            if (isCast) return;
            bobber.transform.SetParent(null);
            SetBobberKinematic(false);
            bobberBody.velocity = rodTip.forward * castSpeed;
        }

        private void Update()
        {
            // The line pays out to the flying bobber, up to its full length.
            if (isCast && !bobberBody.isKinematic)
            {
                ropeLength = Mathf.Min(Vector3.Distance(rodTip.position, bobber.transform.position), maxRopeLength);
                reel.SetRopeLength(ropeLength);
            }
        }

        private void BobberHitWater()
        {
            StopBobber();
            bobber.FloatBobber();
        }

        private void StopBobber()
        {
            if (isCast) SetBobberKinematic(true);
        }

        private void SetBobberKinematic(bool kinematic)
        {
            bobberBody.isKinematic = kinematic;
            reel.SetBobberKinematic(kinematic);
        }

        public void StartReel()
        {
            StopBobber();
        }

        /// <summary>
        /// Positive units wind the line in, negative ones let it out.
        /// </summary>
        public void ReelRope(float units)
        {
            if (!isCast) return;

            ropeLength = Mathf.Clamp(ropeLength - units, 0f, maxRopeLength);
            bobber.transform.position = rodTip.position + (bobber.transform.position - rodTip.position).normalized * ropeLength;
            reel.SetRopeLength(ropeLength);
            if (fishHooked)
            {
                // The line drags the hooked fish along, and the bobber keeps following it.
                bobber.currentFish.transform.position = bobber.transform.position;
                indicator.SetSuccess(1f - ropeLength / hookedRopeLength);
            }
            if (ropeLength > 0f) return;

            // The line is in: a hooked fish is caught and the bobber hangs at the tip again.
            if (fishHooked) bobber.CatchFish();
            fishHooked = false;
            bobber.transform.SetParent(rodTip);
            bobber.transform.localPosition = Vector3.zero;
        }

        public void HookFish()
        {
            fishHooked = true;
            hookedRopeLength = ropeLength;
            indicator.SetSuccess(0f);
        }
    }
}
