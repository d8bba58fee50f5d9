/*
 * Collects the enabled fragment generators under this level object, asks each one to build its
 * fragment, and runs the caller's callback once the last one reports back. Cleanup asks each of
 * them to tear its fragment down again. Awake must run before Generate or Cleanup, because it
 * fills the fragment list they both use. In the editor, the level's name and its game object name
 * follow its position among its siblings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace TELVEZO
{
    public class Level : MonoBehaviour
    {
        public string levelName = string.Empty;
        public Level nextLevel;
        public bool autoStartNextLevel = true;

        List<LevelFragmentGenerator> fragments = new List<LevelFragmentGenerator>();

        public List<Transform> startingLocations;

        int fragmentsCreated = 0;

        void Awake()
        {
            // Only when no start location was assigned: takes the first transform in this object
            // or its children whose lower-cased name contains "loc", and adds nothing if none
            // matches.
            if (startingLocations.Count == 0)
            {
                Transform loc = GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name.ToLower().Contains("loc"));
                if (loc)
                {
                    startingLocations.Add(loc);
                }
            }

            // Disabled generators are left out here, so a generator enabled after Awake never
            // joins the level.
            fragments = GetComponentsInChildren<LevelFragmentGenerator>().ToList().Where(f => f.enabled).ToList();
        }

        public void Generate(System.Action callback = null)
        {
            // The counter restarts for every Generate call, since the lambda below compares it
            // with the list size.
            fragmentsCreated = 0;
            // With no fragments nothing would ever report back, so the callback is called
            // directly.
            if (fragments.Count == 0)
            {
                DebugLogger.Log(string.Format("{0} has 0 Level Fragments", levelName));
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            // Each fragment reports through this lambda, and the callback fires when the count
            // equals the list size, e.g. with 3 fragments on the third report; fragments that
            // report at once do so during this ForEach.
            fragments.ForEach(f=>f.GenerateFragment(()=>
            {
                fragmentsCreated++;
                DebugLogger.Log(string.Format("Fragments Created {0}/{1}", fragmentsCreated, fragments.Count));
                if (fragmentsCreated == fragments.Count)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            }));
        }

        public void Cleanup()
        {
            fragments.ForEach(f=>f.DeleteFragment());
        }

        void OnValidate()
        {
            int v;
            // A blank or purely numeric name counts as automatic and becomes the one-based sibling
            // index, e.g. the third child gets "3"; any other name is kept.
            if (string.IsNullOrEmpty(levelName) || int.TryParse(levelName, out v))
            {
                levelName = string.Format("{0}", transform.GetSiblingIndex() + 1);
            }

            gameObject.name = string.Format("Level::{0}", levelName);
        }
    }
}
