/*
 * Teleports the player rig to a set destination at start, and again each time the VR SDK setup
 * changes.
 */
using UnityEngine;

namespace VRTK.Examples
{
  public class StartAtLocation : MonoBehaviour
  {
    public VRTK_BasicTeleport teleport;
    public Transform destination;

    private void Start()
    {
      MoveToLocation();
      // Subscribing after the first move lets later setup changes reapply it. OnDestroy removes
      // the handler only if the SDK manager still exists.
      VRTK_SDKManager.instance.LoadedSetupChanged += VRTK_SDKManager_instance_LoadedSetupChanged;
    }

    private void OnDestroy()
    {
      if (VRTK_SDKManager.instance)
      {
        VRTK_SDKManager.instance.LoadedSetupChanged -= VRTK_SDKManager_instance_LoadedSetupChanged;
      }
    }

    private void VRTK_SDKManager_instance_LoadedSetupChanged(VRTK_SDKManager sender, VRTK_SDKManager.LoadedSetupChangeEventArgs e)
    {
      Invoke("MoveToLocation", 0.25f);
      Invoke("MoveToLocation", 0.30f);
    }

    public void MoveToLocation()
    {
      teleport.Teleport(destination, destination.position, destination.rotation);
    }
  }
}
