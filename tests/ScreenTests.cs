/*
 * Each test builds the example's scene through Phone.Start, which runs one frame, then feeds input
 * or a native message, runs more frames and checks the camera, the flags, the fire's position or
 * what was logged. The tests share the engine's static state, so they run one at a time.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void GyroTurnsMainCamera()
    {
        Phone.Start();
        Input.gyro.rotationRateUnbiased = new Vector3(10, 20, 30);
        PlayerLoop.RunFrame();
        // A rate of (10, 20, 30) must give Euler(-10, -20, 30), so x and y are negated and z is
        // kept.
        Assert.Equal(Quaternion.Euler(new Vector3(-10, -20, 30)), GameObject.Find("MainCamera").transform.rotation);
    }

    [Fact]
    public void EscapeQuits()
    {
        Phone.Start();
        Input.keysDown.Add(KeyCode.Escape);
        PlayerLoop.RunFrame();
        Assert.True(Application.quitting);
    }

    [Fact]
    public void DoubleTapHidesButtons()
    {
        NewBehaviourScript script = Phone.Start();
        Phone.Tap(Phone.Elsewhere);
        // Without the sleep, this press lands within 0.2 s of the last one and counts as a double
        // tap.
        Phone.Tap(Phone.Elsewhere, alone: false);
        Assert.False(script.btnToggleMenu);
        Phone.Tap(Phone.FarButton);
        Phone.Near(new Vector3(0, 0, 5), Phone.Fire.position);
    }

    [Fact]
    public void PressesApartOrAfterAButtonDoNotToggle()
    {
        NewBehaviourScript script = Phone.Start();
        Phone.Tap(Phone.Elsewhere);
        Phone.Tap(Phone.Elsewhere);
        Phone.Tap(Phone.FarButton);
        // This press comes quickly, but the press before it hit a button, so it must not toggle
        // the menu.
        Phone.Tap(Phone.Elsewhere, alone: false);
        Assert.True(script.btnToggleMenu);
    }

    [Fact]
    public void PhotoButtonSavesScreenSizedPngForTheActivity()
    {
        Phone.Start();
        string log = Phone.Log(() => Phone.Tap(Phone.PhotoButton));
        string path = Regex.Match(log, @"currentActivity\.StartActivity0\((/sdcard/DCIM/Camera/ArFire\d+\.png)\)").Groups[1].Value;
        byte[] png = File.ReadAllBytes(path);
        // The file is deleted before the asserts, so it is gone even when an assert fails.
        File.Delete(path);
        Assert.Contains("cameras count = 2", log);
        // A PNG stores its width and height as big-endian ints at bytes 16 and 20, inside the IHDR
        // chunk.
        Assert.Equal((1080, 1920), (BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))));
    }

    [Fact]
    public void PhotoButtonDoesNothingInVideoMode()
    {
        Phone.Start();
        // The native message switches the script to video mode before the tap.
        Phone.Script.onMessageFromNative("modeVideo");
        Assert.DoesNotContain("CaptureCamera", Phone.Log(() => Phone.Tap(Phone.PhotoButton)));
    }
}
