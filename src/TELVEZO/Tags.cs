/*
 * Unity tag name constants; "Player" matches Unity's built-in Player tag.
 */
namespace TELVEZO
{

#pragma warning disable 1591

    public class Tags
    {
        public const string TAG_PLAYER = "Player";
    }
#pragma warning restore 1591
}
