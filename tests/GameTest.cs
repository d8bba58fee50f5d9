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
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "telvezo-tests", Guid.NewGuid().ToString("N"));
        }

        public virtual void Dispose()
        {
            Assert.Empty(UnityHost.Exceptions);
            UnityHost.Reset();
        }

        protected static T Make<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();
    }
}
