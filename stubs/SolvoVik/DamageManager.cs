// Stand-in for the SolvoVik weapons kit's DamageManager: keeps HP, lowers it on damage and sends "OnDead" when it reaches zero.
using UnityEngine;

namespace SolvoVik
{
    public class DamageManager : MonoBehaviour
    {
        public int HP = 100;

        public virtual void ApplyDamage(int damage)
        {
            if (HP <= 0) return;
            HP = Mathf.Max(0, HP - damage);
            if (HP == 0) SendMessage("OnDead", SendMessageOptions.DontRequireReceiver);
        }

        public virtual void ApplyDamage(DamagePack damage) => ApplyDamage(damage.Damage);
    }
}
