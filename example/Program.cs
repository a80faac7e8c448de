// The start: plays the engine and an Android phone (1080x1920 screen, a back and a front camera) for the
// scripts in src/. It reads one line a frame from standard input and prints the scene's state after it.
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    // Sets up the phone and builds the scene in code, on a fresh engine state.
    public static void BuildScene()
    {
        // Clears the scene, granted permissions, gyro and input, so calling BuildScene again, as
        // some tests do, starts from an empty scene instead of adding a second set of objects.
        PlayerLoop.Reset();
        Application.platform = RuntimePlatform.Android;
        Screen.width = 1080;
        Screen.height = 1920;
        // The back camera comes first as Camera 0 and the front one second as Camera 1, the order
        // the tests rely on for the starting feed and the switch button.
        WebCamTexture.devices = new[] { new WebCamDevice { name = "Camera 0" }, new WebCamDevice { name = "Camera 1", isFrontFacing = true } };
        Directory.CreateDirectory("/sdcard/DCIM/Camera");

        var mainCamera = new GameObject("MainCamera");
        mainCamera.AddComponent<Camera>();
        mainCamera.AddComponent<NewBehaviourScript>();

        var fire = new GameObject("Camp_Fire");
        fire.transform.position = new Vector3(0, 0, 5);
        fire.AddComponent<ScaleAndRotate>();

        var canvas = new GameObject("CameraBGCanvas");
        canvas.AddComponent<CanvasScaler>();
        canvas.AddComponent<STCamDeviceController>();
        var image = new GameObject("Image");
        image.AddComponent<RectTransform>();
        image.AddComponent<Image>();
        // The stub's SetParent only lists the Image among the canvas's children, and that list is
        // what lets GetComponentInChildren in State find it.
        image.transform.SetParent(canvas.transform);
        var canvasCamera = new GameObject("Camera");
        canvasCamera.AddComponent<Camera>();
        canvasCamera.transform.SetParent(canvas.transform);

        var webCam = new GameObject("WebCam");
        webCam.AddComponent<Renderer>();
        webCam.AddComponent<WebCamManager>();
    }

    public static void Main()
    {
        BuildScene();
        int fingers = 0;
        string line;
        // Ends at the end of input, or once a script calls Application.Quit.
        while (!Application.quitting && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Invariant culture, so decimals always use a dot; a missing or malformed number
            // throws and ends the program.
            float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
            switch (w.Length > 0 ? w[0] : "")
            {
                case "wait":
                    // continue skips both the frame and the printed state, so a wait only lets
                    // real time pass.
                    Thread.Sleep(TimeSpan.FromSeconds(F(1)));
                    continue;
                case "tap":
                    Input.press = new Vector2(F(1), F(2));
                    break;
                case "drag":
                    Input.touches = new[] { new Touch { position = new Vector2(540, 960), deltaPosition = new Vector2(F(1), F(2)), phase = TouchPhase.Moved } };
                    break;
                case "pinch":
                    // fingers holds the touch count of the last frame that ran, so the first pinch
                    // after any other command begins both fingers and a pinch right after a pinch
                    // moves them; a wait between them keeps this, as it skips the update below.
                    var phase = fingers < 2 ? TouchPhase.Began : TouchPhase.Moved;
                    Input.touches = new[] { new Touch { position = new Vector2(F(1), F(2)), phase = phase }, new Touch { position = new Vector2(F(3), F(4)), phase = phase } };
                    break;
                case "gyro":
                    Input.gyro.rotationRateUnbiased = new Vector3(F(1), F(2), F(3));
                    break;
                case "key":
                    // Takes the enum name, as in key Escape; a name KeyCode lacks throws.
                    Input.keysDown.Add(Enum.Parse<KeyCode>(w[1]));
                    break;
                case "send":
                    // A name that finds no active object is skipped; the optional fourth word goes
                    // as a string and is converted to the method's parameter type.
                    GameObject.Find(w[1])?.SendMessage(w[2], w.Length > 3 ? w[3] : null);
                    break;
            }
            fingers = Input.touchCount;
            PlayerLoop.RunFrame();
            Console.WriteLine(State());
        }
    }

    static string State()
    {
        GameObject main = GameObject.Find("MainCamera");
        NewBehaviourScript script = main.GetComponent<NewBehaviourScript>();
        // The fire is taken from the script's field rather than by name, because Find skips
        // inactive objects and the fire can be hidden.
        GameObject fire = script.mGameObjFire;
        Image image = GameObject.Find("CameraBGCanvas").GetComponentInChildren<Image>();
        return $"fire {fire.transform.position} {fire.transform.rotation} active {fire.activeSelf} | camera {main.transform.rotation}"
            + $" | menu {script.btnToggleMenu} | image {Feed(image.canvasRenderer.texture)} material {Feed(image.material.mainTexture)}"
            + $" | webcam {Feed(GameObject.Find("WebCam").GetComponent<Renderer>().material.mainTexture)}";
    }

    /// <summary>
    /// Any other texture, or null, prints none; a camera reports 16x16 until a frame passes after
    /// its Play.
    /// </summary>
    static string Feed(Texture t) => t is WebCamTexture c ? $"'{c.deviceName}' {c.width}x{c.height}{(c.isPlaying ? " playing" : "")}" : "none";
}
