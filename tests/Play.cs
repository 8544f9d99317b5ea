using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine is one global state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scenes through the stand-in's input and time, as a player would, with
/// saves of the test's own.
/// </summary>
public abstract class Play : IDisposable
{
    protected const float Frame = 1f / 60f;

    protected Play()
    {
        PlayerPrefs.FilePath = null;
        Restart();
    }

    /// <summary>
    /// A new start of the game: nothing loaded, the saves kept.
    /// </summary>
    protected static void Restart()
    {
        Engine.Reset();
        Scenes.Register();
    }

    /// <summary>
    /// No exception may have escaped the game's code.
    /// </summary>
    public void Dispose() => Assert.DoesNotContain(Engine.Log, line => line.StartsWith("Error: Exception"));

    protected static void Load(string scene) => Assert.True(Engine.LoadFirstScene(scene));

    protected static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Frame); i++) Engine.RunFrame(Frame);
    }

    protected static void WaitUntil(Func<bool> condition, float seconds = 20f)
    {
        for (float t = 0f; !condition(); t += Frame)
        {
            Assert.True(t < seconds, "waited too long");
            Engine.RunFrame(Frame);
        }
    }

    protected static GameObject Find(string name) => Engine.FindActive(name);

    protected static bool Shown(string name) => Find(name) != null;

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<Text>(name).text;

    protected static string Logged(string part) => Engine.Log.LastOrDefault(line => line.Contains(part));

    protected static void Point(string name)
    {
        Vector3 point = Engine.ScreenPointOf(Find(name));
        Engine.MoveMouse(point.x, point.y);
        Engine.RunFrame(Frame);
    }

    protected static void Click(int button = 0)
    {
        Engine.PressMouse(button);
        Engine.RunFrame(Frame);
    }

    protected static void Key(KeyCode key)
    {
        Engine.PressKey(key);
        Engine.RunFrame(Frame);
    }

    protected static float Cursor(string bar) => Find(bar + "Cursor").transform.localPosition.x;

    /// <summary>
    /// Waits until the bar's cursor is in the range, then clicks.
    /// </summary>
    protected static void StopBar(string bar, float from, float to)
    {
        WaitUntil(() => Cursor(bar) >= from && Cursor(bar) <= to);
        Click();
    }

    protected static bool PlayerTurn => Get<TurnManager>("battleManager").IsPlayerTurn;

    /// <summary>
    /// Waits for the turn to pass to the enemy and come back.
    /// </summary>
    protected static void NextPlayerTurn()
    {
        WaitUntil(() => !PlayerTurn);
        WaitUntil(() => PlayerTurn);
    }

    /// <summary>
    /// On the player's turn, opens the bars on the enemy and stops the knight bar in its crit zone, or at a normal spot.
    /// </summary>
    protected static void Attack(bool crit = true)
    {
        WaitUntil(() => PlayerTurn);
        Point("Enemy");
        Click();
        Wait(0.1f);
        if (crit) StopBar("KnightBar", -20f, 20f);
        else StopBar("KnightBar", 50f, 110f);
    }
}
