/*
 * Picks the loading indicator effect, either rotating or filling.
 */
using UnityEngine;

public enum LoadingEffectType
{
    Rotate,
    Filled
}
