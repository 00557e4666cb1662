// The host's part, done as the BepInEx loader and the game would do it, through the stand-in in
// stubs/: load the plug-in, build the logbook, start a run as the server, load the bazaar stage
// and end the run.
using RoR2;
using RoR2.UI.LogBook;
using UnityEngine;
using UnityEngine.Networking;

// The loader adds the plug-in to a GameObject; its Awake reads (or first writes) the settings.
new GameObject("BepInEx_Manager").AddComponent<SlightlyFasterInteractables.SlightlyFasterInteractables>();

LogBookController.BuildStaticData();

NetworkServer.active = true;
var run = new GameObject("Run").AddComponent<Run>();
run.Start();

new GameObject("SceneInfo").AddComponent<SceneInfo>().sceneDef = SceneCatalog.GetSceneDefFromSceneName("bazaar");
new GameObject("SceneDirector").AddComponent<SceneDirector>().Start();
new GameObject("Stage").AddComponent<Stage>().Start();

Object.Destroy(run.gameObject);
