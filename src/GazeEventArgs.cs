/*
 * Passes a single distance value to gaze event handlers through the delegate below.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public struct GazeEventArgs
{
    public float distance;
}


public delegate void GazeEventHandler(object sender, GazeEventArgs e);
