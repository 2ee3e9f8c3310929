// Test helper: starts the game as the example host does, on a temporary save folder and a fixed seed.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Game
{
    public static string SaveFolder;

    public static void Start(bool vr = false)
    {
        Engine.Reset();
        SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Path.GetRandomFileName());
        Application.persistentDataPath = SaveFolder;
        UnityEngine.Random.InitState(7);
        UnityAds.viewed = UnityAds.rewarded = false;
        Scenes.Register();
        Engine.Build("Menu");
        Engine.Frame();
        if (!vr) Menu.onVRClick();
    }

    /// <summary>From the menu into level 1, as the player's click does.</summary>
    public static void StartLevel(bool vr = false)
    {
        Start(vr);
        Menu.onSceneClick(1);
        Engine.Run(0.1f);
        Assert.Equal("Planeta1", Engine.sceneName);
    }

    public static MenuController Menu => GameObject.Find("Menu").GetComponent<MenuController>();
    public static LevelController Level => GameObject.Find("*** LevelController ***").GetComponent<LevelController>();
    public static Player Player => GameObject.Find("Player").GetComponent<Player>();
    public static GameController GC => GameController.instancia;

    /// <summary>The enemies tagged "Enemigo"; the Ovni's tag is on its child Model, which holds its collider.</summary>
    public static GameObject[] Enemies() =>
        GameObject.FindGameObjectsWithTag("Enemigo").Select(e => e.name == "Model" ? e.transform.parent.gameObject : e).ToArray();

    public static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    public static object Private(object target, string field) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
}
