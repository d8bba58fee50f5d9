/*
 * Stat names as constants, for use wherever a stat is looked up by name.
 */
namespace TELVEZO
{
#pragma warning disable 1591

    public class PlayerStatDefinitions
    {

        public const string health = "health";
        public const string lives = "lives";
        public const string level = "level";
        public const string max_unlocked_level = "max_unlocked_level";
        /// <summary>
        /// Score, Hydration, Satiety, Wood and Air start with a capital letter while the rest are
        /// lower case, so the exact value matters.
        /// </summary>
        public const string score = "Score";
        public const string time = "time";
        public const string completionPercent = "completionPercent";
        public const string none = "none";
        public const string hydration = "Hydration";
        public const string satiety = "Satiety";
        public const string wood = "Wood";
        public const string air = "Air";




    }
#pragma warning restore 1591
}
