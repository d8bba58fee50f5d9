/*
 * Asset holding one string, created from the GameCore menu, that components read as a shared name.
 */
using UnityEngine;
namespace TELVEZO
{
    [CreateAssetMenu(fileName = "StringDefinition", menuName = "GameCore/StringDefinition", order = 1)]
    public class StringDefinition : ScriptableObject
    {
       
        public string stringValue = string.Empty;
    }
}
