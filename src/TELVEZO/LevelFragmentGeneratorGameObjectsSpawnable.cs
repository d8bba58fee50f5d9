/*
 * Fragment for grabbable objects whose number can change during play. While generated, it
 * registers itself with the save manager as the spawned-object manager, and SpawnedObject adopts
 * newly spawned savables. Its save data groups each savable's recorded data under its game object
 * name, as one list per name. Restoring respawns one object per entry through
 * SpawnableObjectManager and feeds it that data. Only when the save game has no entry for its key
 * does it clone the prototype once instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Used when a prototype should spawn a object to be grabbable
    /// </summary>
    public class LevelFragmentGeneratorGameObjectsSpawnable : LevelFragmentGeneratorGameObjects, ISpawnedObjectManager
    {
        public override string instanceKey
        {
            get { return "spw"; }
        }

        #region Generation

        protected override void Generate()
        {
            if (!currentParent)
            {
                // Named after key, not after the object's name as in the base class.
                currentParent = new GameObject(string.Format("{0}_SpawnedObjects", key));
            }

            SaveManager.Instance.SetSpawnedObjectManager(this);

            // Any saved entry, even an empty string, means the objects are rebuilt from it instead
            // of from the prototype; an empty entry spawns nothing.
            if (SaveManager.Instance.currentSaveGame.data.ContainsKey(key))
            {
                RestoreData(SaveManager.Instance.currentSaveGame.GetData(key));
            }
            else
            {
                GameObject spawnedPrototype = CreatePrototype();
                FindAndAddSavables(spawnedPrototype);
            }

            FragmentGenerated();
        }

        public override string RecordData()
        {
            if (isFragmentActive)
            {
                // Example: two savables on objects named "Box" and one on "Key" serialize as
                // {"Box":[d1,d2],"Key":[d3]}.
                var dict = new Dictionary<string, List<string>>();
                foreach (var savable in savables)
                {
                    if (savable.ShouldRecord(this))
                    {
                        string goName = savable.gameObject.GetGameobjectName();
                        if (!dict.ContainsKey(goName))
                        {
                            dict[goName] = new List<string>();
                        }
                        dict[goName].Add(savable.RecordData());
                    }
                }

                return Serializer.Instance.Serialize(dict);
            }
            
            return DefaultSaveData();
            
        }

        public override void RestoreData(string s)
        {
            if (string.IsNullOrEmpty(s)) { return; }
            var data = Serializer.Instance.Deserialize<Dictionary<string, List<string>>>(s);
            foreach (var pair in data)
            {
                // One object is respawned per saved entry, so two entries under one name give two
                // objects; entries the manager returns nothing for are skipped.
                foreach (var savableInstanceData in pair.Value)
                {
                    var spawned = SpawnableObjectManager.Instance.RespawnObject(pair.Key);
                    if (spawned)
                    {
                        var savable = spawned.GetComponent<Savable>();
                        savable.RestoreData(savableInstanceData);
                    }
                }
            }
        }

        #endregion

        protected override void Delete()
        {
            base.Delete();

            // Undoes the registration made in Generate.
            SaveManager.Instance.SetSpawnedObjectManager(null);
        }

        public void SpawnedObject(Savable s)
        {
            // Null savables and ones already owned are ignored, so repeated notifications add
            // nothing.
            if (s == null || savables.Contains(s)) { return; }

            s.SetOwner(this);

            savables.Add(s);

            // Only unparented objects are moved under the fragment's parent, which Generate
            // creates; objects inside another hierarchy keep it.
            if (!s.transform.parent)
            {
                s.transform.parent = currentParent.transform;
            }
        }
    }
}
