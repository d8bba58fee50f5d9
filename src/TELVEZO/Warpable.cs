/*
 * Raises OnWarp to any subscribers when Warp is called.
 */
using System;
using UnityEngine;

namespace TELVEZO
{
  public class Warpable : MonoBehaviour
  {
    public event Action OnWarp;

    public void Warp()
    {
      if (OnWarp != null)
      {
        OnWarp();
      }
    }
  }
}
