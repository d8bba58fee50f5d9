/*
 * An NPC that adds nothing to the base fields.
 */
namespace TELVEZO.SurvivalSystem
{
	public class NPCHumanoid:NPC {
	}
}
