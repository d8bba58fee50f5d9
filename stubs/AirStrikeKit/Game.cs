// Stand-in for the AirStrikeKit flight plug-in's scene components that AirStrike.cs holds references to.
using UnityEngine;

namespace AirStrikeKit
{
    public class GameManager : MonoBehaviour { }
    public class GameUI : MonoBehaviour { }
    public class PlayerController : MonoBehaviour { }
    public class AIFinderPool : MonoBehaviour { }
}
