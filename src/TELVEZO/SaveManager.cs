/*
 * Saves and loads game state in numbered slots through a Saver component, with every storage
 * result arriving in a callback. SaveGameData is a map of serialized strings: one entry per
 * registered Savable, plus optional "playerPos" and "stats" entries. Its saveInfo, holding
 * completion percent and save time, is serialized on its own under the slot's "_info" key. Save
 * raises OnGameWillSave, records everything into the current data, serializes it (compressed or
 * not, per compressSavedGame), writes both strings, then asks BackendManager to save player data
 * before running the callback and OnGameDidSave. Load replaces the current data from a slot and
 * remembers that slot, while the slot helpers read only the info entries for slots 0 to
 * saveSlotCount-1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TELVEZO
{
	[System.Serializable]
	public class SaveGameData
	{
        /// <summary>
        /// Marked NonSerialized; Save writes it separately, and RecordDataToSave assigns a fresh
        /// one on each save.
        /// </summary>
        [System.NonSerialized]
		public SaveGameInfo saveInfo;
        /// <summary>
        /// Keys are Savable.key values plus "playerPos" and "stats"; AddData with an existing key
        /// overwrites its value.
        /// </summary>
        public Dictionary<string, string> data = new Dictionary<string, string>();

        public virtual string GetDebugString()
        {
            string d = string.Empty;
            foreach (KeyValuePair<string, string> v in data)
            {
                d += v.Key + ": " + v.Value.ToString() + " \n ";
            }

            return d;
        }

        public T Get<T>(string key) where T : class
        {
            // A missing key passes an empty string to Deserialize, since GetData returns one.
            return Serializer.Instance.Deserialize<T>(GetData(key));
        }

        public string GetData(string key)
        {
            // A missing key yields string.Empty instead of throwing, so an absent key looks the
            // same as a stored empty value.
            return data.ContainsKey(key)? data[key] : string.Empty;
        }

        public void AddData(string key, string val)
        {
            data[key] = val;
        }


        public void RemoveData(string key)
        {
            // Dictionary.Remove on an absent key just returns false.
            data.Remove(key);
        }

    }

    [System.Serializable]
    public class SaveGameInfo
    {
        public float completionPercent;
        /// <summary>
        /// Filled from DateTime.Now, so it holds local time.
        /// </summary>
        public System.DateTime saveTime;

        public string GetCompletionPercentString()
        {
            return string.Format("Completed {0} %", completionPercent);
        }

        public string GetSaveTimeString()
        {
            // "HH" gives 24-hour time, and "MMMM" gives the full month name in the current
            // culture.
            return string.Format("{0}", saveTime.ToString("HH:mm dd MMMM,yyyy"));
        }

        public override string ToString()
        {
            return string.Format(" completion{0}\n date{1}", completionPercent, saveTime.ToString("HH:mm dd MMMM,yyyy"));
        }
    }

    public class SaveManager : SingletonInstance<SaveManager> {

		public bool savingEnabled = true;
		public int saveSlotCount = 1;

		public bool savePlayerLocation = true;
		public bool savePlayerStats = true;
		public bool saveOnActiveGameQuit = true;
        /// <summary>
        /// Used by SaveCurrentGame and DeleteCurrentSave; it is 0 until a Load completes and is set
        /// only there.
        /// </summary>
        protected int _currentLoadedSlot;
        /// <summary>
        /// RecordDataToSave adds to this object rather than rebuilding it, so entries from earlier
        /// saves or a load stay until removed or ClearSave runs.
        /// </summary>
        protected SaveGameData _currentSaveGame;
        protected Saver saver;
        protected List<Savable> savables = new List<Savable>();

		public bool saveLevels = true;
		public bool saveAllLevels = false;

		public bool compressSavedGame = false;

        public ISpawnedObjectManager spawnedObjectManager;

        public int currentLoadedSlot { get { return _currentLoadedSlot; } }
        public SaveGameData currentSaveGame { get { return _currentSaveGame; } }

        protected void Awake()
        {
            saver = GetComponent<Saver>();
            _currentSaveGame = new SaveGameData();
        }

        public void SaveCurrentGame(System.Action callback = null)
        {
            // Saves only when saving is enabled, the tutorial is finished and the game is not
            // multiplayer; otherwise the callback still runs at once so callers can continue.
            if (savingEnabled && TutorialManager.Instance.isTutorialFinished && !GameManager.Instance.isGameMultiplayer) {
                Save(currentLoadedSlot, callback);
            }
            else if(callback != null)
            {
                callback();
            }
        }

        public void DeleteCurrentSave(System.Action callback = null)
        {
            DeleteSaveGameData(currentLoadedSlot, callback);
        }

        private void OnApplicationQuit()
        {
            // Every registered Savable gets OnBeforeUnload before the possible final save.
            foreach(Savable s in savables)
            {
                if (s != null)
                    s.OnBeforeUnload();
            }

            // The final save also goes through SaveCurrentGame's tutorial and multiplayer
            // conditions.
            if (GameManager.Instance.levelInProgress && saveOnActiveGameQuit)
                SaveCurrentGame();
        }

		public void RegisterSavable(Savable s) {
            // Null and already-registered savables are ignored.
            if (s == null || savables.Contains(s)) return;
			savables.Add (s);
		}

		public void UnregisterSavable(Savable s) {
			savables.Remove (s);
		}

        #region Spawned
        public void SetSpawnedObjectManager(ISpawnedObjectManager m)
        {
            spawnedObjectManager = m;
        }

        public void SpawnedObject(Savable s)
        {
            // Without a registered manager, the notification is dropped.
            if (spawnedObjectManager != null)
                spawnedObjectManager.SpawnedObject(s);
        }

        #endregion

		public void Save(int slotNumber = 0, System.Action callback = null) {
            // OnGameWillSave fires before the data is recorded, so what its listeners record lands
            // in this save.
            EventManager.ExecuteEvent(GameEventType.OnGameWillSave.ToString());

            // Recording happens before serialization, so both strings reflect this call's state.
            RecordDataToSave();

			string savedData = string.Empty;
            string savedInfoData = string.Empty;
        
            if (compressSavedGame)
            {
                // The info is serialized with the same compression choice; GetSaveSlotsInfo and
                // Load decode by the current flag, so slots written under the other setting are
                // read with the wrong method.
                savedData = Serializer.Instance.SerializeCompressed(currentSaveGame);
                savedInfoData = Serializer.Instance.SerializeCompressed(currentSaveGame.saveInfo);
            }
            else
            {
                savedData = Serializer.Instance.Serialize(currentSaveGame);
                savedInfoData = Serializer.Instance.Serialize(currentSaveGame.saveInfo);
            }

            // Slot 2 writes to "save_2" and "save_2_info"; the callback and OnGameDidSave wait for
            // both the Saver and BackendManager callbacks.
            saver.SaveData(GetKeyForSlot(slotNumber), savedData, GetKeyForSlotInfo(slotNumber), savedInfoData, ()=>
            {
                BackendManager.Instance.SaveAllPlayerData(()=>
               {
                       if (callback != null)
                           callback();
                       EventManager.ExecuteEvent(GameEventType.OnGameDidSave.ToString());
               });
            });
		}

        private void RecordDataToSave()
        {
            foreach (Savable savable in savables)
            {
                // A Savable whose ShouldRecord is false keeps whatever entry it had from earlier.
                if (savable != null && savable.ShouldRecord())
                {
                	DebugLogger.Log("Saving  " + savable.key + ": " + savable.RecordData(), string.Empty);
                    currentSaveGame.AddData(savable.key, savable.RecordData());
                }
            }

            if (savePlayerLocation)
            {
                var savableTransformData = new SavableTransformData();
                // Needs AvatarManager to have a current avatar setup and a current avatar.
                savableTransformData.pos = AvatarManager.Instance.currentAvatarSetup.currentAvatarPosition;
                savableTransformData.rot = AvatarManager.Instance.currentAvatarSetup.currentAvatarRotation;
                savableTransformData.scale = AvatarManager.Instance.currentAvatar.transform.localScale;
                SaveManager.Instance.currentSaveGame.AddData("playerPos", Serializer.Instance.Serialize(savableTransformData));
            }

            if (savePlayerStats)
            {
                List<SavableStatData> statsData = new List<SavableStatData>();
                foreach (PlayerStat stat in PlayerStatusManager.Instance.allStats)
                {
                    // Stored as one list under "stats", in allStats order.
                    statsData.Add(stat.SerializeValue());
                }
                SaveManager.Instance.currentSaveGame.AddData("stats", Serializer.Instance.Serialize(statsData));
            }

            DebugLogger.Log("Data " + Serializer.Instance.Serialize(currentSaveGame), string.Empty);
            //saveInfo
            SaveGameInfo info = new SaveGameInfo {
                completionPercent = PlayerStatusManager.Instance.completionPercent,
                saveTime = System.DateTime.Now
            };
            currentSaveGame.saveInfo = info;
        }

		public void Load(int slotNumber = 0, System.Action callback = null) {
			EventManager.ExecuteEvent(GameEventType.OnGameWillLoad.ToString());
            // Only the main key is read here; the slot's info entry is not.
            saver.LoadData(GetKeyForSlot(slotNumber), (data) => {
                DebugLogger.Log("Loaded Data " + data, string.Empty);
                if (compressSavedGame)
                {
                    _currentSaveGame = Serializer.Instance.DeserializeCompressed<SaveGameData>(data);
                }
                else
                {
                    _currentSaveGame = Serializer.Instance.Deserialize<SaveGameData>(data);
                }
                // A null deserialization result becomes empty data, so Load still records the slot
                // and raises OnGameDidLoad.
                if (currentSaveGame == null)
                {
                    _currentSaveGame = new SaveGameData();
                }
                _currentLoadedSlot = slotNumber;
                EventManager.ExecuteEvent(GameEventType.OnGameDidLoad.ToString());
                if (callback != null)
                    callback();
            });
		}

        #region Save Helpers
        public void GetSaveSlotsInfo(System.Action<List<SaveGameInfo>> callback = null)
        {
            List<string> keys = new List<string>();
            // For example, a saveSlotCount of 3 requests "save_0_info", "save_1_info" and
            // "save_2_info".
            for (int i = 0; i < saveSlotCount; i++)
            {
                keys.Add(GetKeyForSlotInfo(i));
            }

            saver.GetSaveSlotsInfo(keys, (results) =>
            {
                List<SaveGameInfo> infos = new List<SaveGameInfo>();
                for (int i = 0; i < results.Count; i++)
                {
                    // Empty slots become null entries rather than being skipped, so result index i
                    // stays matched with the i-th requested key.
                    if (string.IsNullOrEmpty(results[i]))
                    {
                        infos.Add(null);
                    }
					else if (compressSavedGame) {
						infos.Add(Serializer.Instance.DeserializeCompressed<SaveGameInfo>(results[i]));
					} else {
						infos.Add(Serializer.Instance.Deserialize<SaveGameInfo>(results[i]));
					}
                }

                if (callback != null)
                {
                    callback(infos);
                }
            });
        }

        public void DeleteSaveGameData(int slotNumber = 0, System.Action callback = null)
        {
            saver.DeleteSaveGameData(GetKeyForSlot(slotNumber), GetKeyForSlotInfo(slotNumber), () => {
                if (callback != null)
                    callback();
            });
        }

        public void DeleteAllSaveGameData()
        {
            for (int i = 0; i < saveSlotCount; i++)
            {
                // Each deletion is started without waiting for the previous one's callback.
                DeleteSaveGameData(i);
            }
        }

        public void GetMostRecentSlot(System.Action<int> callback)
        {
            GetSaveSlotsInfo((result) => {
                // Chooses the slot whose save time is closest to now; ties keep the lower slot
                // because the comparison is strict, and with no saves the result is 0.
                int mostRecentSlot = 0;
                int currSlot = 0;
                long currentTime = System.DateTime.UtcNow.Ticks;
                float minTime = Mathf.Infinity;

                for (int i = 0; i < result.Count; i++)
                {
                    if (result[i] != null)
                    {
                        var time = result[i].saveTime.Ticks;
                        if (currentTime - time < minTime)
                        {
                            minTime = currentTime - time;
                            mostRecentSlot = currSlot;
                        }
                    }
                    // Advances for empty slots too, so it always equals i.
                    currSlot++;
                }

                DebugLogger.Log("Most recent slot " + mostRecentSlot, string.Empty);

                if (callback != null)
                {
                    callback(mostRecentSlot);
                }
            });
        }

        public void HasSavedGame(System.Action<bool> callback)
        {
            GetSaveSlotsInfo((result) => {
                bool hasSave = false;
                for (int i = 0; i < result.Count; i++)
                {
                    if (result[i] != null)
                    {
                        hasSave = true;
                        // Stops at the first filled slot.
                        break;
                    }
                }

                if (callback != null)
                    callback(hasSave);
            });
        }

        public void GetFilledSlotsCount(System.Action<int> callback)
        {
            GetSaveSlotsInfo((result) =>
            {
                int filledCount = 0;
                for (int i = 0; i < result.Count; i++)
                {
                    if (result[i] != null)
                    {
                        filledCount++;
                    }
                }

                if (callback != null)
                    callback(filledCount);
            });
        }

        protected string GetKeyForSlot(int slotNumber)
        {
            return string.Format("save_{0}", slotNumber);
        }

        protected string GetKeyForSlotInfo(int slotNumber)
        {
            return string.Format("save_{0}_info", slotNumber);
        }

        #endregion

        public void ClearSave()
        {
            DebugLogger.Log("Clear Save", string.Empty);
            // Only the in-memory data is replaced; stored slots and currentLoadedSlot are
            // unchanged.
            _currentSaveGame = new SaveGameData();
        }
    }
}
