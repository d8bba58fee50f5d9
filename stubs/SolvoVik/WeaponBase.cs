// Stand-in for the SolvoVik weapons kit's WeaponBase: a weapon's target.
using UnityEngine;

namespace SolvoVik
{
    public class WeaponBase : MonoBehaviour
    {
        public GameObject Target;
    }
}
