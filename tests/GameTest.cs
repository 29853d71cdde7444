using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from an empty scene and keeps what the game logs.</summary>
public abstract class GameTest
{
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        Scene.Clear();
        Console.SetOut(log);
    }

    protected static void Hold(int frames, params KeyCode[] keys)
    {
        foreach (var key in keys) Input.Hold(key);
        Scene.Play(frames);
        foreach (var key in keys) Input.Release(key);
    }

    /// <summary>An object with a collider at a position, as a level places one.</summary>
    protected static GameObject Place(GameObject go, float x, float y)
    {
        go.transform.position = new Vector3(x, y, 0f);
        go.AddComponent<Collider2D>();
        return go;
    }

    protected static int Shots<T>() => Scene.Live().Count(o => o.GetComponent<Projectile>()?.sourceAttack is T);
}
