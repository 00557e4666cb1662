using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SlightlyFasterInteractables.Tests
{
    // The plug-in and the stand-in keep static state (hooks, assets, flags), so each test body
    // runs in a fresh game: a new collectible AssemblyLoadContext loads the test, plug-in and
    // stand-in assemblies anew from the test's folder.
    public static class Fresh
    {
        public static void Run(Action body)
        {
            var context = new GameContext();
            try
            {
                var tests = context.LoadFromAssemblyName(typeof(Fresh).Assembly.GetName());
                var method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
                method.Invoke(method.IsStatic ? null : Activator.CreateInstance(method.DeclaringType, true), null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }

        class GameContext : AssemblyLoadContext
        {
            static readonly string[] fresh = { "SlightlyFasterInteractables", "Stubs", typeof(Fresh).Assembly.GetName().Name };

            public GameContext() : base(isCollectible: true) { }

            protected override Assembly Load(AssemblyName name) =>
                fresh.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
        }
    }

    // The host's side, as the loader and the game do it.
    public static class Game
    {
        // Writes the settings file, then adds the plug-in to a GameObject as the loader does.
        public static SlightlyFasterInteractables Load(string settings = "")
        {
            var path = Path.Combine("BepInEx", "config", "com.Quatalia.SlightlyFasterInteractables.cfg");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, settings);
            return new GameObject("BepInEx_Manager").AddComponent<SlightlyFasterInteractables>();
        }

        public static Run StartRun()
        {
            NetworkServer.active = true;
            var run = new GameObject("Run").AddComponent<Run>();
            run.Start();
            return run;
        }
    }
}
