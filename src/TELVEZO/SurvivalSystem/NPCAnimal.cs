/*
 * Adds a mouth Transform to the shared NPC settings.
 */
using UnityEngine;

namespace TELVEZO.SurvivalSystem
{
	public class NPCAnimal:NPC {
		public Transform mouthTransform;
	}	
}
