/*
 * Pairs a damage amount with its owning object, and holds one shared static object pool.
 */
using UnityEngine;

namespace SolvoVik
{
    public struct DamagePack
    {
        public int Damage;
        public GameObject Owner;
    }

    public static class WeaponSystem
    {
        public static ObjectPoolManager Pool;
    }
}
