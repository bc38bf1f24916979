using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the program as the start program makes it: the "Main" scene after its first
/// frames, signed out, with a prefs file of its own. Commands are those a user types.
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".prefs");
    protected readonly List<string> lines = new List<string>();
    protected Session session;

    protected GameTest() {
        Environment.SetEnvironmentVariable("PREFS_FILE", prefsFile);
        Engine.logged = lines.Add;
        Restart();
    }

    protected void Restart() {
        UnityEngine.Random.InitState(7);
        session = new Session(false);
        session.Wait(0.1f);
        MultiplayerController.Instance.SignOut();
        lines.Clear();
    }

    protected GameMaster gm => Engine.FindAny("GameMaster").GetComponent<GameMaster>();
    protected GameObject Obj(string name) => Engine.FindAny(name);
    protected T Get<T>(string name) => Obj(name).GetComponent<T>();
    protected bool Active(string name) => Obj(name).activeInHierarchy;
    protected string Sprite(string name) => Get<SpriteRenderer>(name).sprite?.name;
    protected string Text(string name) => Get<TextMesh>(name).text;

    protected void Do(params string[] commands) {
        foreach (string command in commands) {
            session.Run(command);
        }
    }

    public void Dispose() {
        Engine.logged = Console.WriteLine;
        File.Delete(prefsFile);
    }
}
