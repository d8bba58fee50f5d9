using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TELVEZO
{
    public class SpawnableObjectList : MonoBehaviour
    {
        public string category = "Default";
        private List<SpawnableObject> _prototypes = new List<SpawnableObject>();

        public List<SpawnableObject> prototypes
        {
            get
            {
                // Fills from children only on first use while the list is empty; children added
                // later are not seen.
                if (_prototypes.Count == 0)
                    _prototypes = GetComponentsInChildren<SpawnableObject>().ToList();

                return _prototypes;
            }
        }

        public GameObject GetRandomGameObject()
        {
            List<int> weightedPrototypes = new List<int>();
            int i = 0;
            foreach (var weight in prototypes.Select(p => p.weight))
            {
                // Adds one index per unit of weight; weight 2.5 adds three.
                for (int n = 0; n < weight; n++)
                    weightedPrototypes.Add(i);

                i++;
            }

            weightedPrototypes.Shuffle();
            // The int Range's upper bound is exclusive, so Count lets every weighted slot be picked.
            return prototypes[weightedPrototypes[Random.Range(0, weightedPrototypes.Count)]].objectToSpawn;
        }

        public GameObject GetRandomGameObjectLooped()
        {
            // Index 0 (the last pick) is never chosen again at once; the pick is swapped to the front.
            int i = Random.Range(1, prototypes.Count);
            SpawnableObject obj = prototypes[i];
            prototypes[i] = prototypes[0];
            prototypes[0] = obj;

            return obj.objectToSpawn;
        }

        /// <summary>
        /// Keeps the object's name equal to category in the editor.
        /// </summary>
        void OnValidate()
        {
            if (name != category)
            {
                name = category;
            }
        }
    }
}
