/*
 * Tracks how close a piece of fuel is to igniting and, once lit, holds the Fire attached to it.
 * Each TryCatchFire call subtracts a random amount between min and max from catchFireTime. It
 * reports ignition only on the call that finds the value already at or below zero, and the caller
 * then creates the fire and hands it to SetOnFire.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class FireFuel:MonoBehaviour {
        public Material burningMaterial;
        public float catchFireTime = 100f;
        private Material originalMaterial;

        private Fire fire;

        /// <summary>
        /// Example: with catchFireTime 8 and min 10, the first call drops it to at most -2 and
        /// returns false; the next call returns true. Fuel that is already lit always returns
        /// false.
        /// </summary>
        public bool TryCatchFire(float min = 10f, float max = 20f) {
            if (!fire) {
                if (catchFireTime <= 0) {
                    return true;
                } else {
                    catchFireTime -= Random.Range(min, max);
                    return false;
                }
            } else {
                return false;
            }
        }

        /// <summary>
        /// Parents the fire to this fuel, centres it and scales it 1.5. If burningMaterial is set,
        /// the first child MeshRenderer switches to it, and the old material is kept in
        /// originalMaterial.
        /// </summary>
        public void SetOnFire(Fire f) {
            fire = f;
            fire.transform.parent = this.transform;
            fire.transform.localPosition = Vector3.zero;
            fire.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);

            if (burningMaterial) {
                originalMaterial = GetComponentInChildren<MeshRenderer>().material;
                GetComponentInChildren<MeshRenderer>().material = burningMaterial;
            }
        }

        public bool IsBurning() {
            return fire != null;
        }
    }
    
}
