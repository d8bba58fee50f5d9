/*
 * Component whose Start and Update callbacks have no effect.
 */
using UnityEngine;

public class SteamworksNET : MonoBehaviour
{
  void Start()
  {
  }

  void Update()
  {
  }
}
