/*
 * Spawns an explosion at the first contact point of any collision, then destroys itself.
 */
using UnityEngine;

public class bullet : MonoBehaviour
{
  public GameObject explo;

  void Start()
  {

  }

  void Update()
  {

  }

  void OnCollisionEnter(Collision col)
  {
    Instantiate(explo, col.contacts[0].point, Quaternion.identity);
    Destroy(this.gameObject);
  }
}
