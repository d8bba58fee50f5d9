/*
 * Rock that spawns its spark at the first contact point when it hits another rock; each rock in
 * the collision that has a spark does this.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem {
    public class ResourceRock : Resource { 
      public GameObject spark;

      protected override void OnCollisionEnter (Collision collision)
      {
          base.OnCollisionEnter(collision);
          if (collision.gameObject.GetComponent<ResourceRock>() && spark)
              Instantiate(spark, collision.contacts[0].point, Quaternion.identity);
      }
    }
}
