/*
 * Empty component marked ExecuteInEditMode, with no fields or methods.
 */
using UnityEngine;
using VRTK;
using VRTK.Controllables.ArtificialBased;

[ExecuteInEditMode]
public class VRTK_HandleHelper : MonoBehaviour {

	
}
