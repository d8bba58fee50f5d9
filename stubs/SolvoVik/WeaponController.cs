// Stand-in for the SolvoVik weapons kit's WeaponController: launches its missile from its position, through the weapon pool when there is one.
using UnityEngine;

namespace SolvoVik
{
    public class WeaponController : MonoBehaviour
    {
        public GameObject Missile;

        public GameObject LaunchWeapon()
        {
            if (!Missile) return null;
            return WeaponSystem.Pool ? WeaponSystem.Pool.Instantiate(Missile, transform.position, transform.rotation)
                : Instantiate(Missile, transform.position, transform.rotation);
        }
    }
}
