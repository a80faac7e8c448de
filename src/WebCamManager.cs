/*
 * Shows a live device camera image on this object's material, and stops the capture when the
 * object is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class WebCamManager : MonoBehaviour
{
    private WebCamTexture webcamTexture;

    void Start()
    {
        webcamTexture = new WebCamTexture();
        // Picks the first camera that is not front-facing; if none exists, the default device is
        // kept.
        for (var i = 0; i < WebCamTexture.devices.Length; i++)
        {
            if (WebCamTexture.devices [i].isFrontFacing == false)
            {
                webcamTexture.deviceName = WebCamTexture.devices [i].name;
                break;
            }
        }
        Renderer renderer = GetComponent<Renderer> ();
        // Reading renderer.material gives this object its own material instance.
        renderer.material.mainTexture = webcamTexture;

        webcamTexture.Play();
    }

    void OnDestroy()
    {
        webcamTexture.Stop();
    }
}
