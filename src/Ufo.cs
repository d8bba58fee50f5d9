using UnityEngine;
using TELVEZO;
using TELVEZO.SuperPivot;

/// <summary>
/// Turns toward the player and is pushed at it, then shatters on a hit or on touching the player.
/// It returns to the pool afterwards.
/// </summary>
public class Ufo : MonoBehaviour
{
  // Explosion effect prefab
  public GameObject explosionVFX;

  // Speed at which the UFO moves toward the player
  public float speed = 2f;

  // How many points each UFO is worth
  public int points = 20;

  // Rotation speed of the UFO along all 3 axes
  protected Vector3 rotationSpeed;

  // True if the UFO has been shattered
  public bool dead = true;

  // Used for shorthand to optimize
  protected Transform meTransform;

  // Used for shorthand to optimize
  protected Collider meCollider;
  private Transform playerLocation;

  private float nextFireTime;
  private void Awake()
  {
    // Setup shorthands
    meCollider = GetComponent<Collider>();
  }

  public void Start()
  {
    // Random rotations along x, y, z axes
    rotationSpeed = new Vector3(Random.Range(5, 15), Random.Range(5, 15), Random.Range(5, 15));

    // Set transform shorthand
    meTransform = transform;
  }

  private void OnEnable()
  {
    // Reset on every enable, so a pooled UFO can shatter again.
    dead = false;
    // The player is looked up only here. With no avatar yet, the UFO neither turns nor flies.
    if (SingletonInstance<AvatarManager>.Instance.currentAvatar)
    {
      playerLocation = SingletonInstance<AvatarManager>.Instance.currentAvatar.transform;
    }

    // A single push per enable, 0.1 s after it.
    ScheduleManager.Schedule(0.1f, () => { FlyTowardPlayer(); });
  }

  void Update()
  {
    if (playerLocation)
    {
      // Slerp by deltaTime turns part of the way each frame. This only rotates and never moves the
      // UFO.
      transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(playerLocation.position - transform.position), Time.deltaTime);
    }
  }

  public void FlyTowardPlayer()
  {
    if (!playerLocation)
    {
      return;
    }

    var direction = (playerLocation.transform.position - transform.position).normalized;
    // Each axis is scaled by 1 to 2 on its own, so the heading wobbles and strength varies.
    direction.x = direction.x + direction.x * Random.value;
    direction.y = direction.y + direction.y * Random.value;
    direction.z = direction.z + direction.z * Random.value;

    GetComponent<Rigidbody>().AddForce(direction * speed, ForceMode.VelocityChange);
  }

  // Destroy self upon collision with player
  void OnTriggerEnter(Collider other)
  {
    if (other.CompareTag("Player"))
    {
      // Hit player - destroy self
      Shatter();
    }
  }

  // Destroy self when hit by weapon fire
  public void ApplyDamage(int amt)
  {
    Shatter();
  }

  /// <summary>
  /// Overloads let SendMessage from different weapons land. The amount is ignored; any hit
  /// shatters.
  /// </summary>
  public void ApplyDamage(float amt)
  {
    Shatter();
  }

  public void ApplyDamage(SolvoVik.DamagePack dmg)
  {
    Shatter();
  }

  public void Shatter()
  {
    if (dead)
    {
      // Several hits in a row score only once.
      return;
    }

    dead = true;

    SingletonInstance<PlayerStatusManager>.Instance.score += points;
    SingletonInstance<PoolManager>.Instance.Spawn(explosionVFX, meTransform.position, Quaternion.identity, null);
    // Needs an ObjectPool component on the object, which returns it to the pool.
    GetComponent<SolvoVik.ObjectPool>().Destroying();
  }

  // Extra helper function to get shorthand code for randomizing direction
  public Vector3 randomDirection
  {
    get
    {
      return Random.onUnitSphere;
    }
  }
}
