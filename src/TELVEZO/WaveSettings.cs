/*
 * Runs one enemy wave on its own clock. WaveSettings advances a WaveSettingsParams, spawns items
 * from a randomly chosen ready spawner at a fixed interval, and reports start, pause, completion,
 * repeat and end to the WaveManager singleton. WaveSettingsParams holds both the designer values
 * and the runtime counters; Init keeps an untouched copy so that restarts and new repetitions
 * begin from the original numbers. A wave completes on timeout or once enough spawned items have
 * despawned, then either repeats with values changed by WaveRepeateModificator or ends. Each
 * spawned item's despawn event feeds the counters that decide completion.
 */
using System;
using System.Collections.Generic;
using TELVEZO.SuperPivot;
using UnityEngine;

namespace TELVEZO
{
  /// <summary>
  /// Adjustments applied at each repetition: each Increase is added to the current value, which is
  /// then clamped to its Min and Max. The two delay fields feed startDelayTime in Repeat.
  /// </summary>
  [Serializable]
  public class WaveRepeateModificator
  {
    public int repeatDelayTime;
    public int repeatDelayIncrease;

    public int waveDurationIncrease = 10;
    public int waveDurationMin = 30;
    public int waveDurationMax = 180;

    public int spawnIncrease = 1;
    public int spawnCountMin = 1;
    public int spawnCountMax = 100;

    public int timeToSpawnIncrease = 5;
    public int timeToSpawnMin = 1;
    public int timeToSpawnMax = 100;
  }

  public class WaveSettings : MonoBehaviour
  {
    [Header("Wave Settings", order = 1)]
    public WaveSettingsParams waveSetting;
    /// <summary>
    /// Snapshot taken in Init. RestartWave and StartWave(true) rebuild waveSetting from it, which
    /// drops the counters and any growth from repeats.
    /// </summary>
    private WaveSettingsParams originalWaveSetting;

    [Header("Repeat Settings", order = 2)]
    public WaveRepeateModificator repeateModificator;

    public List<BaseSpawner> spawners = new List<BaseSpawner>();
    List<BaseSpawner> availableSpawners = new List<BaseSpawner>();
    public List<SpecialEvent> specialEvents = new List<SpecialEvent>();

    bool isPaused = true;

    #region Control
    public void Init()
    {
      isPaused = true;
      // Copying through the constructor resets the runtime counters, sets startDelayTime from
      // delayTime and sets the repetition count to 1.
      waveSetting = new WaveSettingsParams(waveSetting);
      originalWaveSetting = new WaveSettingsParams(waveSetting);
    }

    public void Update()
    {
      if (isPaused)
      {
        return;
      }

      waveSetting.waveTimeElapsed += Time.deltaTime;

      if (waveSetting.waitForDelay)
      {
        return;
      }

      if (waveSetting.canSpawn)
      {
        Spawn();
      }

      // Timeout is checked first, and both paths complete the wave the same way. Special events
      // are still polled in this frame whatever the outcome.
      if (waveSetting.hasTimedOut)
      {
        CompleteWave();
      }
      else if (waveSetting.isComplete)
      {
        CompleteWave();
      }

      for (var i = 0; i < specialEvents.Count; i++)
      {
        // When a special event fires, its item counts as a normal spawn, so it also pushes back
        // the next regular spawn.
        if (specialEvents[i].CanSpawn(waveSetting))
        {
          SpawnSpecialEvent(specialEvents[i]);
        }
      }
    }

    public void StartWave(bool newRepetition = false)
    {
      if (newRepetition)
      {
        waveSetting = new WaveSettingsParams(originalWaveSetting);
      }

      // The delay is waited once, on the wave's own clock (waitForDelay), so a pause holds it too.
      if (waveSetting.startDelayTime != 0)
      {
        DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Will be delayed for:{waveSetting.startDelayTime}:Seconds", GetType().Name);
      }
      ActuallyStart();
    }

    void ActuallyStart()
    {
      waveSetting.Start();
      isPaused = false;
      DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Started:Will spawn:{waveSetting.numToSpawn}:Items:Over{waveSetting.timeToSpawn}:Seconds:Rep#{waveSetting.waveRepetitionCount}", GetType().Name);
      SingletonInstance<WaveManager>.Instance.WaveStarted(this);
    }

    public void PauseWave()
    {
      DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Paused", GetType().Name);
      isPaused = true;
      SingletonInstance<WaveManager>.Instance.WavePaused(this);
    }

    public void UnpauseWave()
    {
      DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Unpaused", GetType().Name);
      isPaused = false;
      SingletonInstance<WaveManager>.Instance.WaveUnpaused(this);
    }

    void CompleteWave()
    {
      DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Completed", GetType().Name);
      isPaused = true;
      SingletonInstance<WaveManager>.Instance.WaveCompleted(this);

      if (waveSetting.shouldRepeat)
      {
        if (waveSetting.despawnOld)
        {
          DespawnOld();
        }

        waveSetting.Repeat(repeateModificator);

        DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Will Repeat:{waveSetting.waveRepetitionCount}/{waveSetting.timesToRepeat}:Times", GetType().Name);
        StartWave();

        SingletonInstance<WaveManager>.Instance.WaveRepeated(this);
      }
      else
      {
        EndWave();
      }
    }

    public void EndWave()
    {
      DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Ended", GetType().Name);
      isPaused = true;
      DespawnOld();
      SingletonInstance<WaveManager>.Instance.WaveEnded(this);
    }

    public void RestartWave()
    {
      DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Restarted", GetType().Name);
      waveSetting = new WaveSettingsParams(originalWaveSetting);
      SingletonInstance<WaveManager>.Instance.WaveRestarted(this);
      StartWave();
    }

    public void Stop()
    {
      isPaused = true;
      DespawnOld();
    }
    #endregion

    #region Spawn / Despawn Items
    /// <summary>
    /// Picks uniformly among the spawners whose CanSpawn is true. If none are ready, nothing is
    /// counted and nextSpawnTime stays unchanged, so canSpawn remains true and the spawn is retried
    /// next frame.
    /// </summary>
    void Spawn()
    {
      availableSpawners.Clear();
      for (int i = 0; i < spawners.Count; i++)
      {
        if (spawners[i].CanSpawn())
        {
          availableSpawners.Add(spawners[i]);
        }
      }

      if (availableSpawners.Count > 0)
      {
        int spawnerIndex = UnityEngine.Random.Range(0, availableSpawners.Count);
        var go = availableSpawners[spawnerIndex].Spawn(waveSetting.itemToSpawn.GetItemToSpawn());

        SpawnItem(go.GetComponent<RuntimeSpawnInfo>());
        DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Spawned Item:{waveSetting.numItemsSpawned}/{waveSetting.numToSpawn}:Time:{waveSetting.waveTimeElapsed}", GetType().Name);
      }

      if (waveSetting.spawnComplete)
      {
        DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Spawning Completed", GetType().Name);
      }
    }

    /// <summary>
    /// Subscribes before counting, so the item's later despawn decrements numItemsRemaining.
    /// waveSetting.Spawn also advances nextSpawnTime and may mark spawning complete.
    /// </summary>
    public void SpawnItem(RuntimeSpawnInfo info)
    {
      info.OnDespawned += DespawnedItem;
      waveSetting.Spawn();
    }

    void DespawnOld()
    {
      if (waveSetting.despawnOld)
      {
        for (int i = 0; i < spawners.Count; i++)
        {
          spawners[i].DespawnAll();
        }

        for (int i = 0; i < specialEvents.Count; i++)
        {
          specialEvents[i].DespawnAll();
        }
      }
    }
    #endregion

    void SpawnSpecialEvent(SpecialEvent spec)
    {
      var go = spec.Spawn();
      go.GetComponent<RuntimeSpawnInfo>().OnDespawned += DespawnedItem;
      waveSetting.Spawn();
      DebugLogger.Log($"Wave:{waveSetting.waveNumber}:Spawned Special Event Item:{go.name}:Time:{waveSetting.waveTimeElapsed}", GetType().Name);
    }

    public void DespawnedItem(RuntimeSpawnInfo e)
    {
      waveSetting.Despawn();
      e.OnDespawned -= DespawnedItem;
    }

    void OnValidate()
    {
      if (waveSetting == null)
      {
        waveSetting = new WaveSettingsParams();
      }

      name = $"Wave::{waveSetting.waveNumber}";
    }
  }

  [Serializable]
  public class WaveSettingsParams
  {
    public int waveNumber;
    public bool autoStartNextWave;
    public int waveDuration = 180;

    public BasePoolSpawnable itemToSpawn;
    public int minToSpawn = 1;
    /// <summary>
    /// Unity's integer Random.Range excludes the upper bound, so the defaults 1 and 2 always yield
    /// 1, and equal bounds yield that value.
    /// </summary>
    public int maxToSpawn = 2;
    public int timeToSpawn = 1;
    public int delayTime;

    [Range(0, 100)]
    public int percentToComplete = 100;

    public bool repeatWave;
    public int timesToRepeat;

    public bool despawnOld;

    [HideInInspector]
    public float waveTimeElapsed;

    [HideInInspector]
    public int numToSpawn;
    [HideInInspector]
    public int numItemsSpawned;
    [HideInInspector]
    public int numItemsRemaining;

    [HideInInspector]
    public bool spawnComplete;
    [HideInInspector]
    public float spawnInterval;
    [HideInInspector]
    public float nextSpawnTime = Mathf.Infinity;

    [HideInInspector]
    public float pauseTime;
    [HideInInspector]
    public float waveStartTime;
    [HideInInspector]
    public float waveEndTime;

    [HideInInspector]
    public int waveRepetitionCount;

    [HideInInspector]
    public int startDelayTime;

    public WaveSettingsParams() { }

    public WaveSettingsParams(WaveSettingsParams ws)
    {
      waveNumber = ws.waveNumber;
      autoStartNextWave = ws.autoStartNextWave;
      waveDuration = ws.waveDuration;
      itemToSpawn = ws.itemToSpawn;
      minToSpawn = ws.minToSpawn;
      maxToSpawn = ws.maxToSpawn;
      timeToSpawn = ws.timeToSpawn;
      delayTime = ws.delayTime;
      percentToComplete = ws.percentToComplete;
      repeatWave = ws.repeatWave;
      timesToRepeat = ws.timesToRepeat;
      despawnOld = ws.despawnOld;

      startDelayTime = delayTime;
      waveRepetitionCount = 1;
    }

    #region
    public bool waitForDelay
    {
      get
      {
        return waveTimeElapsed < waveStartTime;
      }
    }

    public bool canSpawn
    {
      get
      {
        return !spawnComplete && waveTimeElapsed > nextSpawnTime;
      }
    }

    /// <summary>
    /// The repetition count starts at 1 and Repeat increments it, so timesToRepeat is the total
    /// number of runs: a value of 3 gives three runs.
    /// </summary>
    public bool shouldRepeat
    {
      get
      {
        bool res = repeatWave;
        if (waveRepetitionCount >= timesToRepeat)
        {
          res = false;
        }
        return res;
      }
    }

    /// <summary>
    /// Returns -1 until spawning finishes, and -1 is below any percentToComplete in 0..100, so
    /// isComplete stays false until then. Example: 8 spawned with 2 remaining gives 100 - 25 = 75.
    /// </summary>
    public int percentComplete
    {
      get
      {
        if (!spawnComplete)
        {
          return -1;
        }

        return 100 - (int)(100f * numItemsRemaining / numItemsSpawned);
      }
    }

    /// <summary>
    /// Only waves with autoStartNextWave time out. With a duration of 180 and a delay of 5, the
    /// wave times out once elapsed time passes 185.
    /// </summary>
    public bool hasTimedOut
    {
      get
      {
        return autoStartNextWave && waveTimeElapsed > (waveDuration + startDelayTime);
      }
    }

    public bool isComplete
    {
      get
      {
        return percentComplete >= percentToComplete;
      }
    }


    #endregion

    #region Control
    public void Start()
    {
      numToSpawn = UnityEngine.Random.Range(minToSpawn, maxToSpawn);
      // Integer division: a timeToSpawn of 10 over 3 items gives an interval of 3 seconds, not
      // 3.33. A count of 0 divides by 1.
      spawnInterval = timeToSpawn / (numToSpawn >= 1 ? numToSpawn : 1);

      // The first spawn comes one interval after the delay ends: elapsed 0, interval 3 and delay 5
      // give nextSpawnTime 8 and waveStartTime 5.
      nextSpawnTime = waveTimeElapsed + spawnInterval + startDelayTime;
      waveStartTime = waveTimeElapsed + startDelayTime;
      DebugLogger.Log("Wave Start " + waveNumber + "  Delay " + startDelayTime, GetType().Name);
    }

    public void Spawn()
    {
      nextSpawnTime = waveTimeElapsed + spawnInterval;
      numItemsSpawned++;
      numItemsRemaining++;

      if (numItemsSpawned >= numToSpawn)
      {
        spawnComplete = true;
      }
    }

    public void SpawnChild()
    {
      numItemsRemaining++;
    }

    public void Despawn()
    {
      numItemsRemaining--;

      DebugLogger.Log("Killed Item: " + numItemsRemaining, GetType().Name);
    }

    public void DespawnChild()
    {
      Despawn();
    }

    /// <summary>
    /// With the default modifier, a duration of 180 plus 10 clamps back to 180, timeToSpawn 1
    /// becomes 6, and the spawn range 1..2 becomes 2..3.
    /// </summary>
    public void Repeat(WaveRepeateModificator mod)
    {
      Reset();

      waveDuration = Mathf.Clamp(waveDuration + mod.waveDurationIncrease, mod.waveDurationMin, mod.waveDurationMax);

      minToSpawn = Mathf.Clamp(minToSpawn + mod.spawnIncrease, mod.spawnCountMin, mod.spawnCountMax);
      maxToSpawn = Mathf.Clamp(maxToSpawn + mod.spawnIncrease, mod.spawnCountMin, mod.spawnCountMax);

      timeToSpawn = Mathf.Clamp(timeToSpawn + mod.timeToSpawnIncrease, mod.timeToSpawnMin, mod.timeToSpawnMax);

      // The delay grows with the run just finished: delayTime 2, repeatDelayTime 3 and an increase
      // of 1 at count 1 give 6 seconds, then 7 on the next repeat.
      startDelayTime = delayTime + mod.repeatDelayTime + mod.repeatDelayIncrease * waveRepetitionCount;
      waveRepetitionCount++;
    }
    #endregion

    void Reset()
    {
      waveTimeElapsed = 0;

      numToSpawn = 0;

      numItemsSpawned = 0;
      numItemsRemaining = 0;

      spawnComplete = false;
      spawnInterval = 0;
      nextSpawnTime = Mathf.Infinity;

      pauseTime = 0;
      waveStartTime = 0;
      waveEndTime = 0;
    }
  }
}
