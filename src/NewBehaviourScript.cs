/*
 * Makes a camera turn with the device gyroscope and draws on-screen buttons over the scene. The
 * buttons take a photo, move the object named Camp_Fire along its forward axis, reset poses and
 * switch the camera, and a quick double tap hides or shows them. Native code sets the mode and the
 * fire's visibility by calling onMessageFromNative with a string. In video mode, Update renders
 * every camera into a texture each frame and passes that texture's native id to the Android
 * activity's afterUnityRender. Start must run first, because the reset button restores the poses
 * it stores.
 */
using UnityEngine;
using System;
using System.IO;


public class NewBehaviourScript : MonoBehaviour
{

    private const float lowPassFilterFactor = 0.2f;

    /// <summary>
    /// Camera rotation saved in Start; the reset button writes it back to transform.rotation.
    /// </summary>
    public Quaternion mRotationCameraInitial;

    public GameObject mGameObjFire;
    private Transform mFireObjInitialTransform;
    

    /// <summary>
    /// Values for mMode: Update streams frames only in MODE_VIDEO, and OnGUI draws the photo button
    /// only in MODE_PHOTO.
    /// </summary>
    public static int MODE_PHOTO = 1;
    public static int MODE_VIDEO = 2;
    private int mMode = MODE_PHOTO;

    /// <summary>
    /// Real time of the last press. Buttons set it to 0 after Update has stored the press time, so
    /// a button tap cannot become the first half of a double tap.
    /// </summary>
    public float mLastClickTime;
    /// <summary>
    /// The fire's world position and rotation saved in Start and applied again by the reset button.
    /// </summary>
    public Vector3 mPositionFireInitial;
    public Quaternion mRotationFireInitial;
    /// <summary>
    /// Both textures are created once, at screen size, on the first video-mode frame. The first
    /// collects every camera's render and is then copied into the second, which is handed to native
    /// code.
    /// </summary>
    public RenderTexture mRenderTexture2D;
    public RenderTexture mRenderTexture2DAll;

    /// <summary>
    /// Cached by getVideoTexture2D after its first call.
    /// </summary>
    public Texture2D mVideoTexture2D;
	private bool mouseEnter;
	/// <summary>
	/// OnGUI draws buttons only while this is true, and each double tap flips it.
	/// </summary>
	public bool btnToggleMenu  = true;
    /// <summary>
    /// Set by startRecordVideo and cleared by stopRecordVideo on every platform.
    /// </summary>
    public bool mVideoRecording;

    // Use this for initialization
    protected void Start ()
	{
        // The gyroscope must be enabled before rotationRateUnbiased returns readings for Update.
        Input.gyro.enabled = true;
        btnToggleMenu = true;
        mFireObjInitialTransform = new GameObject().transform;

        // Find returns null if no active object has this name, and the lines below then throw.
        mGameObjFire = GameObject.Find("Camp_Fire");


        mPositionFireInitial = new Vector3();
        mPositionFireInitial.x = mGameObjFire.transform.position.x;
        mPositionFireInitial.y = mGameObjFire.transform.position.y;
        mPositionFireInitial.z = mGameObjFire.transform.position.z;

        mRotationFireInitial = new Quaternion();
        mRotationFireInitial.x = mGameObjFire.transform.rotation.x;
        mRotationFireInitial.y = mGameObjFire.transform.rotation.y;
        mRotationFireInitial.z = mGameObjFire.transform.rotation.z;
        mRotationFireInitial.w = mGameObjFire.transform.rotation.w;
        mRotationCameraInitial = transform.rotation;
    }

    // Update is called once per frame
    protected void Update()
    {
        // X and Y are negated and Z is kept. The raw rates are passed straight to Rotate as
        // degrees each frame, with no scaling by frame time.
        transform.Rotate(-Input.gyro.rotationRateUnbiased.x, -Input.gyro.rotationRateUnbiased.y, Input.gyro.rotationRateUnbiased.z);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // On Android, Unity reports the back button as Escape.
            Application.Quit();
        }

        if (Input.GetMouseButtonDown(0))
        {
            float time = Time.realtimeSinceStartup;
            // Presses at 10.00 s and 10.15 s are 0.15 s apart, which is under 0.2, so the menu
            // toggles. realtimeSinceStartup ignores Time.timeScale.
            if (time - mLastClickTime < 0.2)
            {
                screenDoubleClick();
            }
            // Updated on every press, so three quick taps count as two double taps and toggle the
            // menu twice.
            mLastClickTime = time;
        }

        if (mMode == MODE_VIDEO)
        {

            Rect rect = new Rect(0, 0, Screen.width, Screen.height);
            if (mRenderTexture2D == null)
            {
                mRenderTexture2D = new RenderTexture((int)rect.width, (int)rect.height, 0);
                mRenderTexture2DAll = new RenderTexture((int)rect.width, (int)rect.height, 0);
            }
            foreach (Camera camera in Camera.allCameras)
            {
                // Each camera's own target is put back after rendering, so its normal output keeps
                // going.
                RenderTexture prev = camera.targetTexture;
                camera.targetTexture = mRenderTexture2D;
                camera.Render();
                camera.targetTexture = prev;

            }
            Graphics.Blit(mRenderTexture2D, mRenderTexture2DAll);
            if (Application.platform == RuntimePlatform.Android)
            {
                using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Sends the GL texture id and the size in pixels; the int result is ignored.
                    activity.Call<int>("afterUnityRender", mRenderTexture2DAll.GetNativeTextureID(), (int)rect.width, (int)rect.height);
                }
            }
        }
    }

    /// <summary>
    /// Matches the exact strings with string.Compare, which is case-sensitive. Any other string is
    /// only logged.
    /// </summary>
    public void onMessageFromNative(string method)
    {
        Debug.Log(string.Format("onMessageFromNative method {0}", method));
        if (string.Compare(method, "modePhoto") == 0)
        {
            mMode = MODE_PHOTO;
        }
        else if (string.Compare(method, "modeVideo") == 0)
        {
            mMode = MODE_VIDEO;
        }
        else if (string.Compare(method, "showEffect") == 0)
        {
            mGameObjFire.SetActive(true);
        }
        else if (string.Compare(method, "hideEffect") == 0)
        {
            mGameObjFire.SetActive(false);
        }

    }

    /// <summary>
    /// Builds the texture on the first call only; later calls return the cached one and ignore
    /// rect.
    /// </summary>
    public Texture2D getVideoTexture2D(Rect rect)
    {
        if (mVideoTexture2D == null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                Debug.Log("startRecordVideo Android");
                using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    int textureId = activity.Call<int>("getRecordTexture");
                    // Wraps the native recording texture with width and height swapped, so a
                    // 1080×1920 rect gives a 1920×1080 texture.
                    mVideoTexture2D = Texture2D.CreateExternalTexture((int)rect.height, (int)rect.width, TextureFormat.RGBA32, false, false, (IntPtr)textureId);
                }
            }
            else
            {
                // Off Android, a blank RGB24 texture at rect size is used.
                mVideoTexture2D = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
            }

        }
        return mVideoTexture2D;
    }

    public void OnMouseEnter()
	{
		mouseEnter = false;
	}

    public void onMouseExit()
    {
        mouseEnter = true;
    }

	// Double-click shows or hides the on-screen buttons
	public void screenDoubleClick()
	{
		print ("double click " + transform.name);
		btnToggleMenu = !btnToggleMenu;
	}

    private void startRecordVideo()
    {
        mVideoRecording = true;
        // The native start call is made only on Android; other platforms only set the flag.
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("startRecordVideo Android");
            using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("startRecordVideo");
            }
        }
    }

    private void stopRecordVideo()
    {
        mVideoRecording = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            Debug.Log("stopRecordVideo Android");
            using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                activity.Call("stopRecordVideo");
            }
        }
    }

    /// <summary>
    /// Sizes scale with the screen. Height is Screen.height/8 and Width is set equal to it, so the
    /// photo button is square. Side buttons are Screen.width/12 square. On a 1080×1920 screen:
    /// Height=240, btnTextSize=90, side x = 120 − 13 = 107, and the photo button sits at (420,
    /// 1680).
    /// </summary>
    private void OnGUI()
    {

        if (btnToggleMenu)
        {

            int Width = Screen.width / 4;
            int Height = Screen.height / 8;

            Width = Height;

            GUIStyle btnStyle = new GUIStyle(GUI.skin.button);

            int btnTextSize = Screen.width / 12;
            btnStyle.fontSize = btnTextSize;

            Texture2D tx = (Texture2D)Resources.Load("imageJPG");
            Texture2D exitTx = (Texture2D)Resources.Load("exitEnd");
            Texture2D upTx = (Texture2D)Resources.Load("up");
            Texture2D downTx = (Texture2D)Resources.Load("down");
            // Because of short-circuit evaluation, the photo button is not even drawn in video
            // mode.
            if (mMode == MODE_PHOTO && GUI.Button(new Rect(Screen.width / 2 - Width / 2, Screen.height - Height, Width, Height), tx, btnStyle))
            {
                Rect rect = new Rect(0, 0, Screen.width, Screen.height);
                // On Android the saved PNG path goes to the activity's StartActivity0.
                string path = CaptureCamera(Camera.allCameras, rect);
                if (Application.platform == RuntimePlatform.Android)
                {
                    Debug.Log("StartActivity0 Android");
                    using (AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                    using (AndroidJavaObject activity = activityClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        activity.Call("StartActivity0", path);
                    }
                }
                mLastClickTime = 0;
                
            }

            // Translate defaults to local space, so the fire moves 3 units along its own Z. The
            // "down" icon pushes it to +Z ("far") and "up" pulls it to −Z.
            int moveDistance = 3;
            // Side buttons are stacked at 7/8, 6/8, 5/8 and 4/8 of screen height minus Height. At
            // 1920 high that is y = 1440, 1200, 960 and 720.
            if (GUI.Button(new Rect(Screen.width / 9 - Width / 18, Screen.height * 7 / 8 - Height, btnTextSize, btnTextSize), downTx, btnStyle))
            {
                Debug.Log("far");
                mGameObjFire.transform.Translate(0, 0, moveDistance);
                mLastClickTime = 0;
            }
            if (GUI.Button(new Rect(Screen.width / 9 - Width / 18, Screen.height * 6 / 8 - Height, btnTextSize, btnTextSize), upTx, btnStyle))
            {
                Debug.Log("near");
                mGameObjFire.transform.Translate(0, 0, -moveDistance);
                mLastClickTime = 0;
            }

            Texture2D map2 = (Texture2D)Resources.Load("map2");
            if (GUI.Button(new Rect(Screen.width / 9 - Width / 18, Screen.height * 5 / 8 - Height, btnTextSize, btnTextSize), map2, btnStyle))
            {
                Debug.Log("reset");

                // Restores the values saved in Start; Camp_Fire must still exist.
                mGameObjFire.transform.position = mPositionFireInitial;
                mGameObjFire.transform.rotation = mRotationFireInitial;

                transform.rotation = mRotationCameraInitial;
                
                mLastClickTime = 0;
            }
            Texture2D switchcamera = (Texture2D)Resources.Load("switchcamera");
            if (GUI.Button(new Rect(Screen.width / 9 - Width / 18, Screen.height * 4 / 8 - Height, btnTextSize, btnTextSize), switchcamera, btnStyle))
            {
                Debug.Log("switchcamera");
                // Needs an object named CameraBGCanvas carrying an STCamDeviceController.
                GameObject.Find("CameraBGCanvas").GetComponent<STCamDeviceController>().switchCamera();


            }
        }

    }

    /// <summary>
    /// Renders the cameras in array order into one render texture, reads the pixels into an RGB24
    /// texture, and writes them as a PNG to a fixed gallery folder. Returns the file path.
    /// </summary>
    private string CaptureCamera(Camera[] cameras, Rect rect)
    {
        Debug.Log("CaptureCamera cameras count = " + cameras.Length);

        RenderTexture rt = new RenderTexture((int)rect.width, (int)rect.height, 0);

        // 临时设置相关相机的targetTexture为rt, 并手动渲染相关相机
        foreach (Camera camera in cameras)
        {
            camera.targetTexture = rt;
            camera.Render();
            // Clearing the target sends the camera back to the screen; any earlier target is not
            // restored here.
            camera.targetTexture = null;
        }

        RenderTexture.active = rt;
        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);
        // ReadPixels copies from RenderTexture.active, so the assignment above must happen first.
        screenShot.ReadPixels(rect, 0, 0);
        screenShot.Apply();


        // 重置相关参数，以使用camera继续在屏幕上显示
        RenderTexture.active = null; //可能是使用完后置空, 最好是在使用 RenderTextrue.active 之前 利用 RenderTextrue 保存好 原始的 active, 使用完后恢复.
        GameObject.Destroy(rt);

        // 最后将这些纹理数据, 成一个png图片文件
        byte[] bytes = screenShot.EncodeToPNG();
        GameObject.Destroy(screenShot);
        // The file name ends with milliseconds since the Unix epoch, for example ArFire<ms>.png.
        string filename = "/sdcard/DCIM/Camera/ArFire" + GetTimeStamp() + ".png";
        // File.Delete does nothing when the file is absent. Two captures in the same millisecond
        // share a name, and the second replaces the first.
        File.Delete(filename);
        File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("You save Screenshot in your phone: {0}", filename));
        return filename;
    }

    /// <summary>
    /// Gives whole milliseconds since the Unix epoch in UTC as a decimal string; Convert.ToInt64
    /// rounds the double.
    /// </summary>
    public static string GetTimeStamp()
    {
        return Convert.ToInt64((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalMilliseconds).ToString();
    }
}
