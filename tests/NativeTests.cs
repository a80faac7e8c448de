/*
 * Checks the commands sent to the main camera's script as if from the Java side, and the calls it
 * makes back, read from the log where the stub AndroidJavaObject writes each call as
 * name.method(args). Video frames and recording reach the activity only on Android, and video
 * textures are checked for size, format and reuse.
 */
using System;
using UnityEngine;
using Xunit;

public class NativeTests
{
    static void Send(string method, string arg = null) => GameObject.Find("MainCamera").SendMessage(method, arg);

    [Fact]
    public void CommandsSwitchModeAndEffectAndUnknownOnesChangeNothing()
    {
        Phone.Start();
        Send("onMessageFromNative", "modeVideo");
        Send("onMessageFromNative", "modeAudio");
        // Audio mode keeps sending frames after video mode; only photo mode stops them.
        Assert.Contains("afterUnityRender(", Phone.Log(PlayerLoop.RunFrame));
        Send("onMessageFromNative", "modePhoto");
        Assert.DoesNotContain("afterUnityRender(", Phone.Log(PlayerLoop.RunFrame));
        Send("onMessageFromNative", "hideEffect");
        Assert.False(Phone.Script.mGameObjFire.activeSelf);
        Phone.Tap(Phone.FarButton);
        // A hidden fire still moves on Far, by 3 along z, the same step as in FireTests.
        Phone.Near(new Vector3(0, 0, 8), Phone.Fire.position);
        Send("onMessageFromNative", "showEffect");
        Assert.True(Phone.Script.mGameObjFire.activeSelf);
    }

    [Fact]
    public void VideoFrameGoesToTheActivity()
    {
        NewBehaviourScript script = Phone.Start();
        Send("onMessageFromNative", "modeVideo");
        string log = Phone.Log(PlayerLoop.RunFrame);
        // The texture id comes from the stub's counter, and 1080, 1920 is the screen size set by
        // BuildScene.
        Assert.Contains($"currentActivity.afterUnityRender({script.mRenderTexture2DAll.GetNativeTextureID()}, 1080, 1920)", log);
    }

    [Fact]
    public void VideoFrameOffAndroidSkipsTheActivity()
    {
        NewBehaviourScript script = Phone.Start(() => Application.platform = RuntimePlatform.LinuxPlayer);
        Send("onMessageFromNative", "modeVideo");
        Assert.DoesNotContain("currentActivity", Phone.Log(PlayerLoop.RunFrame));
        Assert.Equal((1080, 1920), (script.mRenderTexture2DAll.width, script.mRenderTexture2DAll.height));
    }

    [Fact]
    public void RecordVideoSetsAndClearsFlagAndCallsTheActivityOnAndroidOnly()
    {
        NewBehaviourScript script = Phone.Start();
        string log = Phone.Log(() => Send("startRecordVideo"));
        Assert.True(script.mVideoRecording);
        log += Phone.Log(() => Send("stopRecordVideo"));
        Assert.False(script.mVideoRecording);
        Assert.Contains("currentActivity.startRecordVideo()", log);
        Assert.Contains("currentActivity.stopRecordVideo()", log);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Send("startRecordVideo");
        Send("stopRecordVideo");
        // Off Android only the end state is checked: the flag is false after stop.
        Assert.False(script.mVideoRecording);
    }

    [Fact]
    public void VideoTextureOnAndroidIsTheActivitysSidesSwappedAndMadeOnce()
    {
        NewBehaviourScript script = Phone.Start();
        Texture2D texture = null;
        string log = Phone.Log(() => texture = script.getVideoTexture2D(new Rect(0, 0, 1080, 1920)));
        Assert.Contains("currentActivity.getRecordTexture()", log);
        // The stub activity returns nothing, yet the texture comes back with the rect's sides
        // swapped, 1920 by 1080, and a second call returns the same object.
        Assert.Equal((1920, 1080), (texture.width, texture.height));
        Assert.Same(texture, script.getVideoTexture2D(new Rect(0, 0, 1080, 1920)));
    }

    [Fact]
    public void VideoTextureOffAndroidIsRgbOfTheRect()
    {
        NewBehaviourScript script = Phone.Start(() => Application.platform = RuntimePlatform.LinuxPlayer);
        Texture2D texture = script.getVideoTexture2D(new Rect(0, 0, 1080, 1920));
        Assert.Equal((1080, 1920, TextureFormat.RGB24), (texture.width, texture.height, texture.format));
    }

    [Fact]
    public void TimeStampIsMillisecondsSince1970()
    {
        long before = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        long stamp = long.Parse(NewBehaviourScript.GetTimeStamp());
        // The stamp must fall between clock readings taken before and after the call, with one
        // millisecond of slack above.
        Assert.InRange(stamp, before, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 1);
    }
}
