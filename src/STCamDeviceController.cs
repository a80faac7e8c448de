using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/*
This script controls function of taking photo, saving photo.
 */
#if UNITY_EDITOR
using UnityEditor;
#endif

public class STCamDeviceController : MonoBehaviour
{
    private WebCamTexture camTexture;

    public string deviceName;

    private CanvasScaler CanScaler;

    private Camera ca;

    private Image img;

    public bool mUseBackCamera = true;

    void Start()
    {
        Debug.Log("STCamDeviceController");
        img = GetComponentInChildren<Image>();
        CanScaler = GetComponentInChildren<CanvasScaler>();
        CanScaler.referenceResolution = new Vector2(Screen.width, Screen.height);
        Debug.Log("STCamDeviceController w" + Screen.width +  " h " +Screen.height);
        ca = GetComponentInChildren<Camera>();
        ca.orthographicSize = Screen.width / 100f / 2;
        img.transform.localScale = new Vector3(-1, -1, -1);
        img.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        img.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        img.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);
        img.transform.Rotate(new Vector3(0f, 0f, 90f));
        img.material.mainTexture = null;
        StartCoroutine(CallCamera(mUseBackCamera));
        
        Debug.Log("STCamDeviceController Success");
    }

    /// <summary>
    /// back to false is open forward.
    /// </summary>
    /// <param name="back"></param>
    IEnumerator CallCamera(bool back)
    {
        yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);

        if (camTexture != null)
        {
            camTexture.Stop();
        }

        WebCamDevice[] devices = WebCamTexture.devices;

        string deviceName = string.Empty;
        for (int i = 0; i < devices.Length; ++i)
        {
            WebCamDevice curDevice = devices[i];
            deviceName = curDevice.name;
            
            if (back && !curDevice.isFrontFacing)
            {
                break;
            }
            if (!back && curDevice.isFrontFacing)
            {
                break;
            } 
        }

        var requestWidth = 1080;
        if(Screen.width <= 1080)
        {
        requestWidth =720;
        }
        if(Screen.width <= 720)
        {
        requestWidth =544;
        }
        var requestHeight = Screen.height * requestWidth / Screen.width;
        
        WebCamTexture texture = new WebCamTexture(deviceName, requestHeight, requestWidth, 60);
        img.canvasRenderer.SetTexture(texture);
        camTexture = texture;
        camTexture.Play();
        while (texture.width <= 16)
        {
            yield return null;
        }
        
        float aspect = texture.height * 1f / texture.width;
        
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (Screen.height * aspect));
        
        Debug.Log("STCamDeviceController Success Success " + texture.width + ", h " + texture.height);
        Debug.Log("STCamDeviceController Success Success");
    }

    /// <summary>
    /// Switches between the back camera and the front camera and mirrors the view.
    /// 如果在前向摄像头开启，就开启;在前向摄像头在关闭，开启背后的摄像头。
    /// </summary>
    public void switchCamera()
    {
        mUseBackCamera = !mUseBackCamera;
        MirrorFlipCamera(ca);
        StartCoroutine(CallCamera(mUseBackCamera));
    }

    /// <summary>
    /// Mirror overturning.
    /// </summary>
    private void MirrorFlipCamera(Camera camera)
    {
        var m = camera.projectionMatrix;
        m *= Matrix4x4.Scale(new Vector3(1, -1, 1));
        camera.projectionMatrix = m;
    }

    /// <summary>
    /// Activated the forward camera
    /// </summary>
    public void OpenForWardCamera(bool isOpen)
    {
        if (Application.HasUserAuthorization(UserAuthorization.WebCam))
        {
            Debug.Log("OpenForWardCamera Success Success");

            try
            {
                WebCamDevice[] devices = WebCamTexture.devices;
                if (devices.Length > 0)
                {    //Device open the camera behind with 0 and front camera with 1
                    if (devices[0].isFrontFacing && !isOpen) //默认后向
                    {
                        deviceName = devices[0].name;
                    }
                    else
                    {
                        deviceName = devices[1].name;
                    }

                    if (!devices[0].isFrontFacing && isOpen)
                    {
                        deviceName = devices[0].name;
                    }
                    else
                    {
                        deviceName = devices[1].name;
                    }

                    if (camTexture != null)
                    {
                        camTexture.Stop();
                    }
                    camTexture = new WebCamTexture(deviceName, Screen.height, Screen.width, 60);
                    img.material.mainTexture = camTexture;
                    camTexture.Play();
                    Debug.Log("OpenForWardCamera Success Successxxx");
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Camera No Exit:" + ex);
            }
        }
    }

    void OnDestroy()
    {
        if (camTexture != null)
        {
            camTexture.Stop();
        }
    }

    public void openFlashLight()
    {
        WebCamDevice[] devices = WebCamTexture.devices;

        for (int i = 0; i < devices.Length; ++i)
        {
            WebCamDevice curDevice = devices[i];
            deviceName = curDevice.name;
        }
    }
}
