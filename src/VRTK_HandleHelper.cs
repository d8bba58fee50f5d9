using UnityEngine;
using VRTK;
using VRTK.Controllables.ArtificialBased;
using Leap.Unity;
using Leap.Unity.Interaction.VRTK;

/// <summary>
/// Has no members; the attribute makes Unity run its callbacks in edit mode too.
/// </summary>
[ExecuteInEditMode]
public class VRTK_HandleHelper : MonoBehaviour {

	
}
