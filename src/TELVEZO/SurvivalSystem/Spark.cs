/*
 * A one-shot igniter. On entering a trigger whose collider or parents hold FireFuel, it tries to
 * ignite the fuel with a wear-down of 10 to 20. On success it spawns a fire at its own position,
 * which SetOnFire then moves onto the fuel. After one success canMakeFire stays false, so later
 * contacts do nothing, while failed tries still wear the fuel down.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
    public class Spark:MonoBehaviour {
        public GameObject firePrefab;
        private bool canMakeFire = true;
        private void OnTriggerEnter(Collider other) {
            FireFuel fuel = other.GetComponentInParent<FireFuel>();
            if(fuel != null && canMakeFire && fuel.TryCatchFire(10, 20)) {
                Fire f = Instantiate(firePrefab, transform.position, Quaternion.identity).GetComponent<Fire>();
                fuel.SetOnFire(f);
                canMakeFire = false;
            }
        }
    }
    
}
