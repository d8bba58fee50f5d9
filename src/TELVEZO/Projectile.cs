/*
 * Drives a fired projectile. Start spawns its flight effect as a child and an optional muzzle
 * flash, pushes the rigidbody forward once and schedules its own destruction after lifeTime.
 * Collisions always forward damage through SendMessage. Triggers count only when
 * ignoreTriggerEnter is off and the other tag differs from ignoreTriggerTag. Hit acts once, and
 * only while a level is in progress: it detaches the trails so they linger, destroys the
 * projectile, and takes damage from player health when an enemy shot hits the player.
 */
using TELVEZO;
using TELVEZO.SuperPivot;
using UnityEngine;

namespace TELVEZO
{
  public class Projectile : MonoBehaviour
  {
    public GameObject impactParticle;
    public GameObject projectileParticle;
    public GameObject muzzleParticle;
    public GameObject[] trailParticles;

    public bool isEnemyProjectile;
    bool hasCollided;

    public string damageMethodName = "ApplyDamage";
    public float damage = 100;
    public float speed = 1000;
    public float lifeTime = 1.5f;
    public bool ignoreTriggerEnter = true;
    public string ignoreTriggerTag = string.Empty;

    private void Start()
    {
      // The prefab field is replaced by the spawned instance, so the trail lookup and the Destroy
      // calls in Hit work on that instance.
      projectileParticle = Instantiate(projectileParticle, transform.position, transform.rotation);
      projectileParticle.transform.parent = transform;

      if (muzzleParticle)
      {
        muzzleParticle = Instantiate(muzzleParticle, transform.position, transform.rotation);
        Destroy(muzzleParticle, 1.5f);
      }

      GetComponent<Rigidbody>().AddForce(transform.forward * speed, ForceMode.Impulse);

      Destroy(gameObject, lifeTime);
    }

    private void OnTriggerEnter(Collider other)
    {
      if (!ignoreTriggerEnter && !other.CompareTag(ignoreTriggerTag))
      {
        Hit(transform.eulerAngles, other);
      }
    }

    private void OnCollisionEnter(Collision collision)
    {
      Hit(collision.contacts[0].normal, collision.collider);

      collision.collider.gameObject.SendMessage(damageMethodName, damage, SendMessageOptions.DontRequireReceiver);
    }

    void Hit(Vector3 normal, Collider other)
    {
      if (!SingletonInstance<GameManager>.Instance || !SingletonInstance<GameManager>.Instance.levelInProgress)
      {
        return;
      }

      if (!hasCollided)
      {
        hasCollided = true;

        impactParticle = Instantiate(impactParticle, transform.position, Quaternion.FromToRotation(Vector3.up, normal));

        foreach (var p in trailParticles)
        {
          // Each trail is found by path under the spawned flight effect, so every trail prefab
          // name must match one of that effect's children.
          var trail = transform.Find(projectileParticle.name + "/" + p.name).gameObject;
          trail.transform.parent = null;
          Destroy(trail, 3f);
        }

        Destroy(projectileParticle, 3f);
        Destroy(impactParticle, 5f);
        Destroy(gameObject);
        if (isEnemyProjectile && other.CompareTag(Tags.TAG_PLAYER))
        {
          // Only enemy projectiles that hit the player hurt the player, by the full damage.
          SingletonInstance<PlayerStatusManager>.Instance.health -= damage;
        }
      }
    }
  }
}
