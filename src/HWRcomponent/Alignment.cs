/*
 * Names corner and middle-edge anchor positions, with None meaning no alignment.
 */
using UnityEngine;

namespace HWRcomponent
{
    public enum Alignment
    {
        None,
        LeftTop,
        RightTop,
        LeftBot,
        RightBot,
        MiddleTop,
        MiddleBot
    }
}
