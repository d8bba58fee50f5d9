/*
 * Base for one piece of a level that can be built, torn down and saved. GenerateFragment marks the
 * fragment active, stores the callback and runs Generate only when the multiplayer flag matches
 * the game mode; otherwise it reports completion at once. Subclasses call FragmentGenerated when
 * done, which fires the stored callback once. While active, the fragment saves its owned savables
 * as one serialized dictionary keyed by each savable's key, plus the last data of savables
 * destroyed meanwhile. While inactive, it passes on what the save game already holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    public class LevelFragmentGenerator : Savable, ISavableContainer
    {
        public bool isMultiplayerGenerator = false;
        protected bool isFragmentActive = false;

        System.Action onFragmentCreatedCallback;
        protected List<Savable> savables = new List<Savable>();
        protected Dictionary<string, string> destroyedSavables = new Dictionary<string, string>();
        
        public override string key
        {
            get
            {
                // Built once and cached: the UniqueId component's id and the instance key between
                // "@" signs, e.g. id "abc" with "na" gives "@abc_na@".
                if (string.IsNullOrEmpty(_key))
                {
                    _key = string.Format("@{0}_{1}@", GetComponent<UniqueId>().uniqueId, instanceKey);
                }
                return _key;
            }
        }

        /// <summary>
        /// Subclasses replace this suffix, and it becomes part of key.
        /// </summary>
        public override string instanceKey
        {
            get { return "na"; }
        }

        #region Generate

        public void TestGenerateFragment()
        {
            GenerateFragment(null);
        }

        public void GenerateFragment(System.Action callback)
        {
            isFragmentActive = true;
            onFragmentCreatedCallback = callback;

            // Generation runs only when both flags agree: a single-player generator in a
            // single-player game, or a multiplayer generator in a multiplayer game. In other cases
            // the fragment stays empty but still reports, so the level's count completes.
            if (!isMultiplayerGenerator && !GameManager.Instance.isGameMultiplayer || isMultiplayerGenerator && GameManager.Instance.isGameMultiplayer)
            {
                Generate();
            }
            else
            {
                FragmentGenerated();
            }
        }

        /// <summary>
        /// The default only reports completion; overrides must call FragmentGenerated themselves,
        /// or the level's callback never fires.
        /// </summary>
        protected virtual void Generate()
        {
            FragmentGenerated();
        }

        protected void FragmentGenerated()
        {
            DebugLogger.Log("Fragment Created  " + this.GetType());

            if (onFragmentCreatedCallback != null)
            {
                onFragmentCreatedCallback();
            }

            // Cleared after use, so a second FragmentGenerated call does not run the callback
            // again.
            onFragmentCreatedCallback = null;
        }

        #endregion
        #region Delete

        public void DeleteFragment()
        {
            // Every owned savable gets OnBeforeUnload before the subclass's Delete runs.
            isFragmentActive = false;

            foreach (var savable in savables)
            {
                savable.OnBeforeUnload();
            }

            Delete();
        }

        protected virtual void Delete()
        {
        }

        #endregion

        #region ISavableContainer

        /// <summary>
        /// Generators act as top-level containers: they ignore any owner given to them and report
        /// none.
        /// </summary>
        public override void SetOwner(ISavableContainer s) { }

        public override ISavableContainer GetOwner()
        {
            return null;
        }

        public override bool ShouldRecord(ISavableContainer s)
        {
            // Recording depends only on the save manager's saveLevels flag; the container passed
            // in is not used.
            if (SaveManager.Instance.saveLevels)
            {
                return true;
            }

            return false;
        }

        public override string RecordData()
        {
            // Inactive fragments do not serialize their savable list; they return the stored entry
            // or an empty string instead.
            if (isFragmentActive)
            {
                return GetSavablesData();
            }
            return DefaultSaveData();
        }

        public override void RestoreData(string s)
        {
            RestoreSavablesData(s);
        }

        public virtual void ChangedOwner(Savable s)
        {
            savables.Remove(s);
        }

        /// <summary>
        /// Keeps the destroyed savable's final data so GetSavablesData still writes it. Empty data
        /// is dropped, and a later entry for the same key replaces an earlier one.
        /// </summary>
        public virtual void DestroyedSavable(Savable s)
        {
            string data = s.RecordData();
            if (!string.IsNullOrEmpty(data))
            {
                destroyedSavables[s.key] = data;
            }

            savables.Remove(s);
        }

        protected string DefaultSaveData()
        {
            // Only when saveAllLevels is set is the existing entry for this key carried over;
            // otherwise an inactive fragment saves an empty string.
            if (SaveManager.Instance.saveAllLevels)
            {
                return SaveManager.Instance.currentSaveGame.GetData(key);
            }
            return string.Empty;
        }

        protected void FindAndAddSavables(GameObject go)
        {
            // Every savable in the given hierarchy is claimed by this generator and appended to
            // the list.
            Savable[] loaded = go.GetComponentsInChildren<Savable>();
            foreach (var item in loaded)
            {
                    item.SetOwner(this);
                    savables.Add(item);
            }
        }

        string GetSavablesData()
        {
            var dict = new Dictionary<string, string>();
            foreach (var savable in savables)
            {
                // Destroyed savables (Unity null) and those that decline to record are skipped.
                if (savable && savable.ShouldRecord(this))
                {
                    dict[savable.key] = savable.RecordData();
                }
            }

            // Destroyed entries are written last, so they replace a live savable's entry under the
            // same key.
            foreach (var item in destroyedSavables)
            {
                dict[item.Key] = item.Value;
            }

            return Serializer.Instance.Serialize(dict);
        }

        void RestoreSavablesData(string s)
        {
            // Empty data leaves every savable as it is, and savables whose key is missing from the
            // data are not touched.
            if (string.IsNullOrEmpty(s)) { return; }
            var data = Serializer.Instance.Deserialize<Dictionary<string, string>>(s);
            foreach (var savable in savables)
            {
                if (savable)
                {
                    if (data.ContainsKey(savable.key))
                    {
                        savable.RestoreData(data[savable.key]);
                    }
                }
            }
        }

        #endregion
    }
}
