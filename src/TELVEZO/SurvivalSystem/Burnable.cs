/*
 * Swaps the first child MeshRenderer's material to burningMaterial after the object has stayed in
 * a fire for burnTime seconds, and leaving the fire before then cancels the swap. ExitFire stops
 * and clears the pending coroutine, so a later EnterFire starts the full wait again.
 */
using System.Collections;
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class Burnable:MonoBehaviour, IBurnable{
        public float burnTime;

        public Material burningMaterial;
        protected Material originalMaterial;
        private Coroutine burnCoroutine;

        private void Awake() {
            originalMaterial = GetComponentInChildren<MeshRenderer>().material;
        }

        public virtual void EnterFire() {
            // The coroutine field stays set after the wait finishes, so repeated EnterFire calls
            // start nothing until ExitFire clears it.
            if (burningMaterial && burnCoroutine == null) {
                burnCoroutine = StartCoroutine(Burn());
            }
        }

        public virtual void ExitFire() {
            if (burnCoroutine != null) {
                StopCoroutine(burnCoroutine);
                burnCoroutine = null;
            }
        }

        IEnumerator Burn() {
            yield return new WaitForSeconds(burnTime);
            GetComponentInChildren<MeshRenderer>().material = burningMaterial;
        }
    }    
}
