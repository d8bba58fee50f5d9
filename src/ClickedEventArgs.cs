/*
 * Carries a controller index, flag bits and pad coordinates to click event handlers.
 */
using UnityEngine;
using UnityEngine.Events;

public struct ClickedEventArgs
{
    public uint controllerIndex;
    public uint flags;
    public float padX;
    public float padY;
}

public delegate void ClickedEventHandler(object sender, ClickedEventArgs e);
