/*
 * Each time it is enabled, points the weapon's forward axis at Target when Target is active.
 */
using UnityEngine;


namespace SolvoVik
{
    public class RayShootAimBot : WeaponBase
    {
        void OnEnable()
        {
            if (Target != null && Target.activeInHierarchy)
            {
                transform.forward = (Target.transform.position - transform.position).normalized;
            }
        }
    }
}
