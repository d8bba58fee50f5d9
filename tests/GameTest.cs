using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TELVEZO.Tests
{
    /// <summary>
    /// Base of every test: a fresh world, time and data folder; no engine exception may be left unseen.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected GameTest()
        {
            UnityHost.Reset();
            PlayFab.PlayFabTitle.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "telvezo-tests", Guid.NewGuid().ToString("N"));
        }

        public virtual void Dispose()
        {
            Assert.Empty(UnityHost.Exceptions);
            UnityHost.Reset();
        }

        protected static T Make<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

        protected static void RunUntil(Func<bool> done, float seconds = 30f)
        {
            for (float t = 0; t < seconds && !done(); t += 0.1f) UnityHost.Run(0.1f, 0.05f);
            Assert.True(done(), "timed out");
        }

        /// The example host's scene, run to the main menu.
        protected static void StartToMainMenu()
        {
            TELVEZO.Host.Scene.Build();
            RunUntil(() => GameManager.Instance.currentGameState is GameState_MainMenu);
        }

        /// The example host's scene, run into level 1 of a new game.
        protected static void PlayLevel()
        {
            StartToMainMenu();
            Assert.True(UnityHost.Click("UIB - Play"));
            RunUntil(() => GameManager.Instance.levelInProgress);
        }
    }
}
