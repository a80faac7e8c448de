using System;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine's state is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example's scene as the engine and the phone do.
static class Phone
{
    // Button centres on the example's 1080x1920 screen.
    public static readonly Vector2 PhotoButton = new Vector2(540, 1800), FarButton = new Vector2(150, 1480),
        NearButton = new Vector2(150, 1240), ResetButton = new Vector2(150, 1000), SwitchButton = new Vector2(150, 760),
        Elsewhere = new Vector2(540, 300);

    // The example's scene, changed by setUp, after its first frame.
    public static NewBehaviourScript Start(Action setUp = null)
    {
        Program.BuildScene();
        setUp?.Invoke();
        PlayerLoop.RunFrame();
        return Script;
    }

    public static NewBehaviourScript Script => GameObject.Find("MainCamera").GetComponent<NewBehaviourScript>();
    public static Transform Fire => Script.mGameObjFire.transform;
    public static T Find<T>(string name) where T : class => GameObject.Find(name).GetComponentInChildren<T>();

    // A press in one frame; alone, it comes more than 0.2 s after the last one.
    public static void Tap(Vector2 at, bool alone = true)
    {
        if (alone) Thread.Sleep(250);
        Input.press = at;
        PlayerLoop.RunFrame();
    }

    public static void Frame(params Touch[] touches)
    {
        Input.touches = touches;
        PlayerLoop.RunFrame();
    }

    public static Touch Finger(float x, float y, TouchPhase phase = TouchPhase.Moved, float dx = 0, float dy = 0) =>
        new Touch { position = new Vector2(x, y), deltaPosition = new Vector2(dx, dy), phase = phase };

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.Equal(expected.x, actual.x, 0.001f);
        Assert.Equal(expected.y, actual.y, 0.001f);
        Assert.Equal(expected.z, actual.z, 0.001f);
    }

    // What the action writes to the log, the activity's calls among it.
    public static string Log(Action action)
    {
        var log = new StringWriter();
        TextWriter stdout = Console.Out;
        Console.SetOut(log);
        try { action(); }
        finally { Console.SetOut(stdout); }
        return log.ToString();
    }
}
