// Test helper: a fresh engine, fresh game statics and a fresh data folder for each test, and scene
// builders that hold their objects as a Unity scene does (a RootObjects listing its root objects).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using PRIRATIX;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class GameHost
    {
        static List<KeyValuePair<FieldInfo, object>> initialStatics;

        /// Resets the engine and the game's static state, points the data folder at a new temporary
        /// folder, and returns that folder.
        public static string Boot()
        {
            StandIn.Reset();
            StandIn.Scenes.Clear();
            StandIn.ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
            ResetGameStatics();
            string root = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Application.persistentDataPath = Path.Combine(root, "data");
            return root;
        }

        static IEnumerable<Type> GameTypes()
        {
            foreach (Type t in typeof(GameManager).Assembly.GetTypes())
            {
                if (t.ContainsGenericParameters) continue;
                yield return t;
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                    if (b.IsGenericType && !b.ContainsGenericParameters && b.Assembly == t.Assembly) yield return b;
            }
        }

        /// Puts every static field of the game back to the value it had before the first test: lists and
        /// dictionaries are emptied, events lose their handlers, flags and caches go back.
        static void ResetGameStatics()
        {
            const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            if (initialStatics == null)
            {
                initialStatics = new List<KeyValuePair<FieldInfo, object>>();
                foreach (Type t in GameTypes().Distinct())
                {
                    System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (f.IsLiteral) continue;
                        object v = f.GetValue(null);
                        initialStatics.Add(new KeyValuePair<FieldInfo, object>(f, (v is IList && !(v is Array)) || v is IDictionary ? null : v));
                    }
                }
            }
            foreach (KeyValuePair<FieldInfo, object> entry in initialStatics)
            {
                object current = entry.Key.GetValue(null);
                if (current is IList list && !(current is Array)) list.Clear();
                else if (current is IDictionary dict) dict.Clear();
                else if (!entry.Key.IsInitOnly) entry.Key.SetValue(null, entry.Value);
            }
        }

        /// Registers a scene builder under the name, as a scene of the build: the objects it returns are
        /// the scene's root objects, held by the scene's RootObjects.
        public static void AddScene(string name, Func<IEnumerable<GameObject>> build)
        {
            StandIn.Scenes[name] = () =>
            {
                var holder = new GameObject(name + " RootObjects");
                RootObjects roots = holder.AddComponent<RootObjects>();
                roots.SceneName = name;
                roots.Root_Objects = build().Select(go => go.transform).ToList();
                roots.Root_Objects.Add(holder.transform);
            };
        }

        /// Loads a scene as the game does it (additively, through the game's SceneManager) and runs frames
        /// until it is loaded.
        public static RootObject LoadScene(string name, Func<IEnumerable<GameObject>> build)
        {
            AddScene(name, build);
            PRIRATIX.SceneManager.Instance.LoadPanel(name);
            StandIn.Frame(2);
            return PRIRATIX.SceneManager.GetLoadedScene(name);
        }
    }
}
