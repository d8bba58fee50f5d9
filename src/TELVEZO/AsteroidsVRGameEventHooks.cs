/*
 * Connects the game lifecycle callbacks inherited from GameEventHooks to the WaveManager
 * singleton, and shows animated text at wave and game-over moments. Awake subscribes to the
 * manager's wave-started and wave-completed events. OnDestroy unsubscribes only if the manager
 * still exists. Starting a game refills a table of ten one-shot extra-life flags, then starts
 * waves at the player's level. ScoreChanged uses up those flags as the score passes each multiple
 * of 10000.
 */
using TELVEZO.SuperPivot;
using UnityEngine;

namespace TELVEZO
{
  public class AsteroidsVRGameEventHooks : GameEventHooks
  {
    System.Collections.Generic.List<bool> rewardLives = new System.Collections.Generic.List<bool>();
    protected override void Awake()
    {
      base.Awake();

      SingletonInstance<WaveManager>.Instance.OnWaveStarted += WaveStarted;
      SingletonInstance<WaveManager>.Instance.OnWaveCompleted += WaveCompleted;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      if (SingletonInstance<WaveManager>.Instance)
      {
        SingletonInstance<WaveManager>.Instance.OnWaveStarted -= WaveStarted;
        SingletonInstance<WaveManager>.Instance.OnWaveCompleted -= WaveCompleted;
      }
    }

    void WaveStarted(WaveSettings wave)
    {
      EventManager.ExecuteEvent(HelperEventTypes.OnShowAnimatedText, "Wave " + wave.waveSetting.waveRepetitionCount);
    }

    void WaveCompleted(WaveSettings wave)
    {
      EventManager.ExecuteEvent(HelperEventTypes.OnShowAnimatedText, "Wave Completed");
    }

    protected override void OnGameDidStart()
    {
      rewardLives.Clear();
      for (int i = 0; i < 10; i++)
      {
        rewardLives.Add(true);
      }

      SingletonInstance<WaveManager>.Instance.StartGame(SingletonInstance<PlayerStatusManager>.Instance.level);
    }

    protected override void OnGameWillEnd()
    {
      SingletonInstance<WaveManager>.Instance.EndGame();
    }

    protected override void OnGameLost()
    {
      EventManager.ExecuteEvent(HelperEventTypes.OnShowAnimatedText, "GAME OVER");
    }

    protected override void OnGamePaused()
    {
      SingletonInstance<WaveManager>.Instance.PauseGame();
    }

    protected override void OnGameUnpaused()
    {
      SingletonInstance<WaveManager>.Instance.UnpauseGame();
    }

    public void ScoreChanged()
    {
      var multiple = (int)SingletonInstance<PlayerStatusManager>.Instance.score / 10000;
      // The index is the score divided by 10000 and truncated, so 25000 gives 2 and grants one
      // life only once. Index 0 and indices of 10 and above never award a life, so at most nine
      // extra lives come per game.
      if (multiple > 0 && multiple < rewardLives.Count && rewardLives[multiple])
      {
        rewardLives[multiple] = false;
        SingletonInstance<PlayerStatusManager>.Instance.lives += 1;
      }
    }
  }
}
