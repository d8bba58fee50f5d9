/*
 * Carries a controller index, flag bits, hit distance and target transform to pointer event
 * handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public struct PointerEventArgs
{
    public uint controllerIndex;
    public uint flags;
    public float distance;
    public Transform target;
}

public delegate void PointerEventHandler(object sender, PointerEventArgs e);
