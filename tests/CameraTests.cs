/*
 * Checks which phone camera each view plays and at what size: the background canvas starts on the
 * back camera, the switch button and OpenForWardCamera move it to another device and stop the old
 * one, and the WebCam object picks the first rear device. BackgroundImage and Feed read the canvas
 * Image and the texture on its CanvasRenderer, so each assertion sees the feed as it stands after
 * the step before it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraTests
{
    static Image BackgroundImage => Phone.Find<Image>("CameraBGCanvas");
    static WebCamTexture Feed => (WebCamTexture)BackgroundImage.canvasRenderer.texture;

    [Fact]
    public void BackgroundShowsBackCameraPlayingAtRequestedSize()
    {
        Phone.Start();
        // A stub camera reports 16x16 until a frame passes after Play, so 1280x720 shows that a
        // frame ran since the feed started.
        Assert.Equal(("Camera 0", 1280, 720, true), (Feed.deviceName, Feed.width, Feed.height, Feed.isPlaying));
        Assert.Equal(new Vector2(1080, 1920), BackgroundImage.rectTransform.sizeDelta);
        Assert.Equal(new Vector2(1080, 1920), Phone.Find<CanvasScaler>("CameraBGCanvas").referenceResolution);
        Assert.Equal(5.4f, Phone.Find<Camera>("CameraBGCanvas").orthographicSize);
    }

    [Theory]
    [InlineData(1440, 2560, 1920, 1080)]
    [InlineData(720, 1280, 967, 544)]
    public void RequestedSizeFollowsScreenWidth(int screenWidth, int screenHeight, int width, int height)
    {
        Phone.Start(() => (Screen.width, Screen.height) = (screenWidth, screenHeight));
        Assert.Equal((width, height), (Feed.width, Feed.height));
    }

    [Fact]
    public void SwitchButtonShowsFrontCameraFlipped()
    {
        Phone.Start();
        WebCamTexture back = Feed;
        Phone.Tap(Phone.SwitchButton);
        Assert.Equal(("Camera 1", true, false), (Feed.deviceName, Feed.isPlaying, back.isPlaying));
        // Row 1 column 1 scales y, so -1 means the canvas camera draws the front image flipped
        // vertically.
        Assert.Equal(-1, Phone.Find<Camera>("CameraBGCanvas").projectionMatrix[1, 1]);
    }

    [Theory]
    [InlineData("true", "Camera 0")]
    [InlineData("false", "Camera 1")]
    public void OpenForWardCameraPlaysChosenCameraAtScreenSize(string isOpen, string device)
    {
        Phone.Start();
        WebCamTexture old = Feed;
        // The stub's SendMessage converts the string to the method's bool parameter, and the frame
        // after lets the new feed reach its requested size.
        GameObject.Find("CameraBGCanvas").SendMessage("OpenForWardCamera", isOpen);
        PlayerLoop.RunFrame();
        var opened = (WebCamTexture)BackgroundImage.material.mainTexture;
        Assert.Equal((device, 1920, 1080, true, false), (opened.deviceName, opened.width, opened.height, opened.isPlaying, old.isPlaying));
    }

    [Fact]
    public void OpenForWardCameraDoesNothingBeforePermission()
    {
        Program.BuildScene();
        GameObject.Find("CameraBGCanvas").SendMessage("OpenForWardCamera", "true");
        // BuildScene clears the granted permissions and no frame has run Start, so no feed is set
        // yet.
        Assert.Null(BackgroundImage.material.mainTexture);
    }

    [Fact]
    public void OpenForWardCameraWithOneCameraLogs()
    {
        Phone.Start(() => WebCamTexture.devices = new[] { new WebCamDevice { name = "Camera 0" } });
        Assert.Contains("Camera No Exit:", Phone.Log(() => Phone.Find<STCamDeviceController>("CameraBGCanvas").OpenForWardCamera(true)));
        Assert.True(Feed.isPlaying);
    }

    [Fact]
    public void FlashLightTakesLastCameraName()
    {
        Phone.Start();
        GameObject.Find("CameraBGCanvas").SendMessage("openFlashLight");
        // openFlashLight keeps the name of the last device in the list, here the front camera.
        Assert.Equal("Camera 1", Phone.Find<STCamDeviceController>("CameraBGCanvas").deviceName);
    }

    [Fact]
    public void WebCamObjectShowsFirstRearCamera()
    {
        Phone.Start(() => WebCamTexture.devices = new[]
        {
            new WebCamDevice { name = "Front", isFrontFacing = true }, new WebCamDevice { name = "Rear A" }, new WebCamDevice { name = "Rear B" }
        });
        var feed = (WebCamTexture)Phone.Find<Renderer>("WebCam").material.mainTexture;
        Assert.Equal(("Rear A", true), (feed.deviceName, feed.isPlaying));
    }

    [Fact]
    public void WebCamObjectWithOnlyFrontCamerasLeavesNameUnset()
    {
        Phone.Start(() => WebCamTexture.devices = new[] { new WebCamDevice { name = "Front", isFrontFacing = true } });
        Assert.Equal("", ((WebCamTexture)Phone.Find<Renderer>("WebCam").material.mainTexture).deviceName);
    }
}
