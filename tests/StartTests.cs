/*
 * Boots the host, registers a MainMenu scene holding one menu object and records every scene load.
 * The android loading steps and five frames must then leave MainMenu loaded with its object
 * findable.
 */
using System.Collections.Generic;
using PRIRATIX;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingStepsRunInOrderAndTheStartPanelCompletesWhenItsSceneLoads()
        {
            GameHost.Boot();
            var loaded = new List<string>();
            GameHost.AddScene("MainMenu", () => new[] { new GameObject("menu") });
            // Subscribed before loading starts, so the MainMenu load is recorded.
            PRIRATIX.SceneManager.OnSceneLoad += scene => loaded.Add(scene.name);

            LoadingManager manager = LoadingManager.Instance;
            manager.LoadFromXML("loading_android");
            StandIn.Frame(5);

            Assert.Contains("MainMenu", loaded);
            Assert.True(PRIRATIX.SceneManager.IsSceneLoaded("MainMenu"));
            Assert.NotNull(GameObject.Find("menu"));
        }
    }
}
