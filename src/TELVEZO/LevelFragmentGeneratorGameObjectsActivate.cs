using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Used to active a gameobject in the world when a level is loaded
    /// </summary>
    public class LevelFragmentGeneratorGameObjectsActivate : LevelFragmentGenerator
    {

        public GameObject prototype;

        public override string instanceKey
        {
            get { return "scgo"; }
        }

        protected override void Start()
        {
            base.Start();
            // Hidden until the level generates. Generate and Delete only toggle this same scene
            // object and register no savables.
            prototype.SetActive(false);
        }

        protected override void Generate()
        {
            prototype.SetActive(true);
            FragmentGenerated();
        }

        protected override void Delete()
        {
            prototype.SetActive(false);
        }
    }
}
