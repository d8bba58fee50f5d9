using UnityEngine;

namespace TELVEZO
{
    /// <summary>
    /// Base of every component whose state goes into the saved game. A savable with no owner registers itself
    /// with SaveManager, which records it under its key; one spawned during play is first offered to the level's
    /// spawned-object manager, which then owns it. An owned savable is recorded by its owner, which is told when
    /// the savable is destroyed, unless it was unloaded first.
    /// </summary>
    public abstract class Savable : MonoBehaviour
    {
        protected string _key;
        ISavableContainer owner;
        bool unloading;

        /// <summary>
        /// "@{uniqueId}_{instanceKey}@", from the UniqueId component on the same object.
        /// </summary>
        public virtual string key
        {
            get
            {
                if (string.IsNullOrEmpty(_key))
                {
                    _key = string.Format("@{0}_{1}@", GetComponent<UniqueId>().uniqueId, instanceKey);
                }
                return _key;
            }
        }

        /// <summary>
        /// Tells apart the kinds of savable on one object.
        /// </summary>
        public virtual string instanceKey
        {
            get { return GetType().Name; }
        }

        /// <summary>
        /// In a scene with no SaveManager nothing is saved.
        /// </summary>
        protected virtual void Start()
        {
            SaveManager saveManager = SingletonInstance<SaveManager>.Instance;
            if (!saveManager || GetOwner() != null) { return; }
            if (!(this is ISavableContainer))
            {
                saveManager.SpawnedObject(this);
            }
            if (GetOwner() == null)
            {
                saveManager.RegisterSavable(this);
            }
        }

        public virtual void SetOwner(ISavableContainer s)
        {
            if (owner != null && owner != s)
            {
                owner.ChangedOwner(this);
            }
            owner = s;
        }

        public virtual ISavableContainer GetOwner()
        {
            return owner;
        }

        /// <summary>
        /// True when asked by the savable's own recorder: its owner, or SaveManager (no container) for one with none.
        /// </summary>
        public virtual bool ShouldRecord(ISavableContainer s = null)
        {
            return GetOwner() == s;
        }

        public abstract string RecordData();

        public abstract void RestoreData(string data);

        /// <summary>
        /// Called before the object goes away with its level or the application: its destruction is then not
        /// reported to the owner as a loss.
        /// </summary>
        public void OnBeforeUnload()
        {
            unloading = true;
        }

        protected virtual void OnDestroy()
        {
            if (!unloading && owner != null)
            {
                owner.DestroyedSavable(this);
            }
            SaveManager saveManager = SingletonInstance<SaveManager>.Instance;
            if (saveManager)
            {
                saveManager.UnregisterSavable(this);
            }
        }
    }
}
