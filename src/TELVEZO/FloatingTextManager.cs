/*
 * Keeps one pool of floating text objects per configured type and hands out labels on request.
 * Awake builds every pool up front: poolSize inactive copies of the type's prefab, or the default
 * prefab, under a holder named after the type. ShowFloatingText picks the first pool whose type
 * matches and reuses its first inactive label, or clones a new one when all are busy. It passes
 * the pool's setting only when override is on. FloatingText deactivates itself when done, which is
 * how labels return.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TELVEZO
{
    //Scores floating text , to display xp, health gain or other score boosts
    public class FloatingTextManager : SingletonInstance<FloatingTextManager>
    {
        [System.Serializable]
        public class FloatingTextDefinition
        {
            public int type;
            public GameObject textPrefab;
            public bool overrideSettings;
            public FloatingTextSetting textSetting = new FloatingTextSetting();
        }

        [System.Serializable]
        public class ObjectPool
        {
            public int type;
            public bool overrideSettings;
            public Transform poolHolder;
            public FloatingTextSetting textSetting = new FloatingTextSetting();
            public List<FloatingText> texts = new List<FloatingText>();
        }
        public GameObject defaulTextPrefab;
        public List<FloatingTextDefinition> floatingTextDefinitions = new List<FloatingTextDefinition>();

        public int poolSize = 100;
        List<ObjectPool> objectPool = new List<ObjectPool>();
        public bool debug;

        private void Awake()
        {
            InitializePools();
        }

        private void InitializePools()
        {
            objectPool = new List<ObjectPool>();
            if(defaulTextPrefab)
                defaulTextPrefab.gameObject.SetActive(false);

            foreach (FloatingTextDefinition def in floatingTextDefinitions)
            {
                ObjectPool poolDef = new ObjectPool();
                poolDef.type = def.type;
                poolDef.overrideSettings = def.overrideSettings;
                // FloatingTextSetting is a class, so the pool and its definition share one setting
                // object, and an edit to either is seen by both.
                poolDef.textSetting = def.textSetting;
                poolDef.poolHolder = new GameObject(def.type.ToString() + "_Parent").transform;
                poolDef.poolHolder.transform.parent = gameObject.transform;

                // Deactivated first so every instance is created inactive and counts as free.
                if(def.textPrefab)
                     def.textPrefab.SetActive(false);

                for (int i = 0; i < poolSize; i++)
                {
                    GameObject newObj = def.textPrefab?Instantiate(def.textPrefab): Instantiate(defaulTextPrefab);
                    newObj.transform.parent = poolDef.poolHolder;
                    poolDef.texts.Add(newObj.GetComponent<FloatingText>());
                }
                objectPool.Add(poolDef);
            }
        }

        public void ShowFloatingText(int type, Vector3 pos, string msg)
        {
            FloatingText t = null;
            FloatingTextSetting textSetting = null;
            foreach (ObjectPool pool in objectPool)
            {
                if (pool.type == type)
                {
                    // Without override the setting stays null, and the label uses its own
                    // defaultSetting.
                    if (pool.overrideSettings)
                    {
                        textSetting = pool.textSetting;
                        if(debug)
                            textSetting = floatingTextDefinitions.Find(d => d.type == type).textSetting;

                    }
                    for (int i = 0; i < pool.texts.Count; i++)
                    {
                        if (!pool.texts[i].gameObject.activeInHierarchy)
                        {
                            t = pool.texts[i];
                            break;
                        }
                    }
                    // All labels busy: the pool grows by one clone of its first label, so it never
                    // refuses a request but can grow past poolSize.
                    if (!t)
                    {
                        GameObject newObj = Instantiate(pool.texts[0].gameObject, pool.poolHolder, false);
                        t = newObj.GetComponent<FloatingText>();
                        pool.texts.Add(t);

                        newObj.SetActive(true);
                    }
                    break;
                }
            }
            
            t.Show(pos, msg, textSetting);

        }

        /// <summary>
        /// Deactivating a label stops its animation coroutine midway, so it keeps its current
        /// position until the next Show moves it.
        /// </summary>
        public void DisableAll()
        {
            foreach (ObjectPool pool in objectPool)
            {
                for (int i = 0; i < pool.texts.Count; i++)
                {
                    pool.texts[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
