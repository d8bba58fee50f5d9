/*
 * A screen type that adds no behaviour of its own to UIScreen.
 */
using UnityEngine;
using UnityEngine.UI;
using TELVEZO;

namespace TELVEZO
{
	public class AdScreen : UIScreen
	{
	}
}
