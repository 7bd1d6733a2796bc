using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Windows.Speech;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh engine a test, the sheet stand-in on this machine, and the scene the example builds.
/// </summary>
static class Host
{
    static readonly Lazy<string> sheets = new Lazy<string>(() =>
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        SheetServer.Start(port, Path.Combine(AppContext.BaseDirectory, "Tabs"));
        return $"http://127.0.0.1:{port}/sheet";
    });

    public static string SheetAddress => sheets.Value;

    public static void FreshEngine()
    {
        Engine.Reset();
        DictationRecognizer.Input = null;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "ProgramTests", Guid.NewGuid().ToString());
    }

    /// <summary>Loads the game scene and steps until its sheet tab is in.</summary>
    public static void StartGame()
    {
        FreshEngine();
        GameScene.Register(SheetAddress);
        SceneManager.LoadScene("GameScene");
        Engine.Step(0);
        Until(() => CustomSingleTon<DataLoader>.Instance.IsLoaded);
    }

    public static void Until(Func<bool> done)
    {
        for (int i = 0; i < 500 && !done(); i++)
        {
            Thread.Sleep(10);
            Engine.Step(0);
        }
        Assert.True(done());
    }

    /// <summary>Frames of 0.05 s for the given seconds.</summary>
    public static void Run(float seconds)
    {
        for (int frames = (int)Math.Round(seconds / 0.05f); frames > 0; frames--) Engine.Step(0.05f);
    }

    public static T Get<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

    /// <summary>Stops the spawning and clears the enemies already spawned.</summary>
    public static void StopSpawning()
    {
        GameManager.Instance.enemySpawn.StopCurrentCoroutine();
        GameManager.Instance.enemys.ForEach(UnityEngine.Object.Destroy);
        GameManager.Instance.enemys.Clear();
        Engine.Step(0);
    }

    /// <summary>Spawns an enemy of the given spell at a place, as EnemySpawn.CSpawn does.</summary>
    public static GameObject Spawn(string spell, float x, float y)
    {
        var spawner = GameManager.Instance.enemySpawn;
        var enemy = UnityEngine.Object.Instantiate(Get<GameObject>(spawner, "prefab"), new Vector2(x, y), Quaternion.identity);
        enemy.GetComponent<Enemy>().Init(Array.Find(Get<EnemySO[]>(spawner, "enemySO"), so => so.spell == spell));
        GameManager.Instance.enemys.Add(enemy);
        return enemy;
    }
}
