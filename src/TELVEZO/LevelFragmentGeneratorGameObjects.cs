/*
 * Builds a fragment by cloning a hidden prototype under a newly created parent, then claims the
 * clone's savables and restores them from the save game. Delete destroys that parent and forgets
 * the savables. At Start the prototype itself is deactivated, and its own savables are claimed and
 * told to unload.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Generator used when loading a prototype and all its child savable components
    /// </summary>
    public class LevelFragmentGeneratorGameObjects : LevelFragmentGenerator
    {
        public GameObject prototype;

        protected GameObject currentParent;

        public override string instanceKey
        {
            get { return "go"; }
        }

        protected override void Start()
        {
            base.Start();
            prototype.SetActive(false);

            // Inactive children are included because the prototype was just deactivated; its
            // savables are claimed and unloaded because the template is never the live copy.
            Savable[] childSavables = prototype.GetComponentsInChildren<Savable>(true);
            foreach (var childSavable in childSavables)
            {
                childSavable.SetOwner(this);
                childSavable.OnBeforeUnload();
            }
        }

        protected override void Generate()
        {
            // The parent is created once and reused until Delete destroys it.
            if (!currentParent)
            {
                currentParent = new GameObject(string.Format("{0}_GameObjects", this.name));
            }

            GameObject spawnedPrototype = CreatePrototype();

            FindAndAddSavables(spawnedPrototype);

            // Restore comes after FindAndAddSavables, since RestoreData only reaches savables that
            // are already in the list.
            RestoreData(SaveManager.Instance.currentSaveGame.GetData(key));

            FragmentGenerated();
        }

        protected GameObject CreatePrototype()
        {
            // The clone takes the prototype's world position and rotation and is then activated,
            // because it would otherwise inherit the prototype's inactive state.
            GameObject spawnedPrototype = Instantiate(prototype, prototype.transform.position, prototype.transform.rotation);
            spawnedPrototype.SetActive(true);
            spawnedPrototype.transform.parent = currentParent.transform;
            return spawnedPrototype;
        }

        protected override void Delete()
        {
            if (currentParent)
            {
                Destroy(currentParent);
            }

            // A new list replaces the old one, which referred to objects under the parent just
            // destroyed.
            savables = new List<Savable>();
        }
    }
}
