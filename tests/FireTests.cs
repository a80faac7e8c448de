/*
 * Drives the Camp_Fire object through drags, pinches, the Far, Near and Reset buttons and the
 * gyro, comparing its pose after each frame with Phone.Near.
 */
using UnityEngine;
using Xunit;

public class FireTests
{
    [Fact]
    public void DragTurnsFireAboutItsOwnAxes()
    {
        Phone.Start();
        Phone.Frame(Phone.Finger(540, 960, dx: 90));
        // A 90 pixel drag in x turns forward (0,0,1) to (-1,0,0), a quarter turn about y; the
        // following y drag then points up where forward pointed.
        Phone.Near(new Vector3(-1, 0, 0), Phone.Fire.rotation * new Vector3(0, 0, 1));
        Phone.Frame(Phone.Finger(540, 960, dy: 90));
        Phone.Near(new Vector3(-1, 0, 0), Phone.Fire.rotation * new Vector3(0, 1, 0));
    }

    [Fact]
    public void PinchMovesFireAlongZAfterTheFrameTheSecondFingerBegins()
    {
        Phone.Start();
        Phone.Frame(Phone.Finger(500, 900), Phone.Finger(550, 900, TouchPhase.Began));
        // The frame in which the second finger begins leaves z at 5; widening the gap from 50 to
        // 150 pixels brings it to 4, and narrowing it back to 50 returns it to 5.
        Phone.Near(new Vector3(0, 0, 5), Phone.Fire.position);
        Phone.Frame(Phone.Finger(500, 900), Phone.Finger(650, 900));
        Phone.Near(new Vector3(0, 0, 4), Phone.Fire.position);
        Phone.Frame(Phone.Finger(500, 900), Phone.Finger(550, 900));
        Phone.Near(new Vector3(0, 0, 5), Phone.Fire.position);
    }

    [Fact]
    public void FarAndNearMoveFireAlongItsOwnZ()
    {
        Phone.Start();
        Phone.Frame(Phone.Finger(540, 960, dx: 90));
        Phone.Tap(Phone.FarButton);
        Phone.Near(new Vector3(-3, 0, 5), Phone.Fire.position);
        Phone.Tap(Phone.NearButton);
        Phone.Near(new Vector3(0, 0, 5), Phone.Fire.position);
    }

    [Fact]
    public void ResetRestoresFireAndCamera()
    {
        Phone.Start();
        Transform camera = GameObject.Find("MainCamera").transform;
        (Vector3, Quaternion, Quaternion) start = (Phone.Fire.position, Phone.Fire.rotation, camera.rotation);
        Input.gyro.rotationRateUnbiased = new Vector3(10, 20, 30);
        PlayerLoop.RunFrame();
        Phone.Tap(Phone.FarButton);
        Phone.Frame(Phone.Finger(540, 960, dx: 30, dy: 10));
        Phone.Tap(Phone.ResetButton);
        Assert.Equal(start, (Phone.Fire.position, Phone.Fire.rotation, camera.rotation));
    }
}
