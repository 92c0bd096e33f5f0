using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Norlera.Tests
{
    /// <summary>
    /// Plays the scene's part: each test starts from clean PlayerPrefs in a temporary folder and an empty
    /// object list, and creates the objects its scene would hold.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "norlera-test-" + Guid.NewGuid().ToString("N"));

        protected SceneTest()
        {
            Directory.CreateDirectory(DataFolder);
            UnityHost.Reset(DataFolder);
        }

        // A test fails when the game threw inside a frame, even where Unity would only have logged it.
        public void Dispose()
        {
            var thrown = new System.Collections.Generic.List<Exception>(UnityHost.Exceptions);
            UnityHost.Reset(DataFolder);
            Directory.Delete(DataFolder, true);
            Assert.Empty(thrown);
        }

        protected static T Add<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }
    }
}
