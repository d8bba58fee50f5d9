/*
 * A harvestable whose resource type is ROCK, set after the base Awake has hidden the death-drop
 * points.
 */
namespace TELVEZO.SurvivalSystem
{
    public class HarvestableMineable : Harvestable
    {
        protected override void Awake()
        {
            base.Awake();
            resourceType = ResourceType.ROCK;
        }
    }
}
