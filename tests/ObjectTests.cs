using System.Linq;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

public class ObjectTests : Stage
{
    [Fact]
    public void FramesSentToThePortReachTheGameManager()
    {
        byte[] cube = NewObject(0, 85);
        using (UdpClient console = new UdpClient())
        {
            // Packets sent before the receiver is listening are dropped, so the frame is sent
            // again each round until an object appears, for at most 300 rounds.
            for (int i = 0; i < 300 && Made().Length == 0; i++)
            {
                PlayerLoop.Frame();
                console.Send(cube, cube.Length, "127.0.0.1", 38998);
                Thread.Sleep(10);
                PlayerLoop.Frame();
            }
        }
        Assert.NotEmpty(Made());
    }

    [Fact]
    public void DeleteAllRemovesEveryObjectThatFramesMade()
    {
        // A 66 frame with reserved 2, 2 makes lamps with lights, so the deletion has to reach
        // lights and renderers as well as the tagged roots.
        Receive(NewObject(0, 68), NewObject(1, 85), NewObject(2, 69), NewObject(3, 77), NewObject(4, 66, reserved: new ushort[] { 2, 2 }));
        Assert.NotEmpty(Made());
        // A frame holding only the byte 42 removes every object.
        Receive(new byte[] { 42 });
        Assert.Empty(Made());
        Assert.Empty(Object.FindObjectsOfType<Light>());
        Assert.Empty(Object.FindObjectsOfType<MeshRenderer>());
    }

    [Fact]
    public void NewObjectPlacesScalesTurnsAndColoursAPrimitive()
    {
        // Distances and sizes are in ten-thousandths and angles in tenths of a degree: x -10000
        // gives 1, size 20000 gives 2, and rx 100, ry 300, rz 900 give Euler(-30, -90, -10). The
        // cylinder's y scale comes out half of x and z.
        Receive(NewObject(0, 85, x: -10000, y: 20000, z: 30000, rx: 100, ry: 300, rz: 900, size: 20000, r: 255, g: 128), NewObject(1, 89, size: 20000));
        Transform cube = Made("Cube");
        Near(new Vector3(1, 2, 3), cube.position);
        Near(new Vector3(2, 2, 2), cube.localScale);
        Turned(Quaternion.Euler(-30, -90, -10), cube.rotation);
        Near(new Color(1, 128 / 255f, 0), cube.GetComponent<MeshRenderer>().material.color);
        Near(new Vector3(2, 1, 2), Made("Cylinder").localScale);
    }

    [Fact]
    public void ObjectsBetweenDummyFramesMoveTurnAndScaleWithTheGroup()
    {
        // The 69 frame's place, turn and size act on the cube placed between 68 and 69. Local (1,
        // 0, 0) turned -90° about y and doubled gives (0, 0, 2), and lifting it by 2 gives (0, 2,
        // 2).
        Receive(NewObject(0, 68), NewObject(1, 85, x: -10000), NewObject(2, 69, y: 20000, rz: 900, size: 20000));
        Transform cube = Made("Cube");
        Near(new Vector3(0, 2, 2), cube.position);
        Near(new Vector3(2, 2, 2), cube.lossyScale);
        Turned(Quaternion.Euler(0, -90, 0), cube.rotation);
    }

    [Fact]
    public void ComplexFramesDriveMovingHeadsAndScans()
    {
        Receive(NewObject(0, 77), NewObject(1, 73));
        // Opening 200 gives a 20° face spot while the wash stays at 30°. Gobo 2 gives the cookie
        // "Gobo3", and faces 4 lights Prisma4 but not Prisma1.
        Receive(Complex(0, 200, 0, 255, 0, pan: 900, tilt: 450, gobo: 2, faces: 4), Complex(1, 200, 255, 0, 0, pan: 900));
        Transform head = Made("Movinghead1").Find("Body/Pan/Head");
        Turned(Quaternion.Euler(45, -90, 0), head.rotation);
        Near(new Color(0, 1, 0), head.Find("CylinderColor").GetComponent<MeshRenderer>().material.color);
        Light face = head.Find("Prisma4/Spot1").GetComponent<Light>();
        Light wash = head.Find("Wash").GetComponent<Light>();
        Assert.False(head.Find("Prisma1/Spot").GetComponent<Light>().enabled);
        Assert.True(face.enabled);
        Near(new Color(0, 1, 0), face.color);
        Near(new Color(0, 0, 0), wash.color);
        Assert.Equal("Gobo3", face.cookie.name);
        Assert.Equal(20, face.spotAngle);
        Assert.Equal(30, wash.spotAngle);
        // With wash 255 the colour moves from the face spots to the wash light.
        Receive(Complex(0, 200, 0, 255, 0, pan: 900, tilt: 450, gobo: 2, faces: 4, wash: 255));
        Near(new Color(0, 0, 0), face.color);
        Near(new Color(0, 1, 0), wash.color);

        Transform mirror = Made("Scan1").Find("Mirror");
        Turned(Quaternion.Euler(270, -180, 0), mirror.rotation);
        Near(new Color(1, 0, 0), mirror.Find("DummyMirror/Prisma1/Spot").GetComponent<VLB.VolumetricLightBeam>().color);
    }

    [Fact]
    public void MatrixFramesColourPixelsByLineAndTurnTheHeads()
    {
        Receive(NewObject(0, 78, reserved: new ushort[] { 451, 1 }), NewObject(1, 74, reserved: new ushort[] { 1, 1, 0, 0, 50 }),
            NewObject(2, 72, reserved: new ushort[] { 1, 1 }), NewObject(3, 82, reserved: new ushort[] { 2, 1, 0, 0, 300 }));
        byte[] line0 = new byte[450 * 3];
        line0[0] = 255;
        Receive(Matrix(0, 0, 0, 255, 0, line0), Matrix(0, 0, 0, 255, 1, 0, 0, 255), Matrix(1, 0, 0, 255, 0, 0, 255, 0),
            Matrix(2, 900, 450, 255, 0, 0, 0, 255), Matrix(3, 0, 450, 51, 0, 255, 0, 0, 255, 255, 255));
        Transform[] pixels = Made("Panel1").Cast<Transform>().ToArray();
        Near(new Color(1, 0, 0), pixels[0].GetComponent<MeshRenderer>().material.color);
        Near(new Color(0, 0, 1), pixels[450].GetComponent<MeshRenderer>().material.color);
        Near(new Color(0, 1, 0), Made("PanelZ1").GetComponentInChildren<MeshRenderer>().material.color);

        Transform tilt = Made("MovingPanel1").Find("Body/Pan/Head/Tilt");
        Turned(Quaternion.Euler(45, -90, 0), tilt.rotation);
        Near(new Color(0, 0, 1), tilt.GetComponentInChildren<MeshRenderer>().material.color);

        Transform headbase = Made("Ribalta1").Find("Body/Headbase");
        Turned(Quaternion.Euler(45, 0, 0), headbase.localRotation);
        // "Head" is left out because it is not one of the lit heads.
        Transform[] heads = headbase.Cast<Transform>().Where(t => t.gameObject.name != "Head").ToArray();
        // Dimmer 51 scales each colour by 51/255 = 0.2.
        Near(new Color(0.2f, 0, 0), heads[0].GetComponentInChildren<MeshRenderer>().material.color);
        Near(new Color(0.2f, 0.2f, 0.2f), heads[1].GetComponentInChildren<Light>().color);

        VisualizerGlobals vg = new VisualizerGlobals();
        vg.LoadObjects();
        GameObject movingPanel = Object.Instantiate(vg.objFixtures[ObjectsFixture.MovingPanel1], new Vector3(0, 0, 0), Quaternion.identity);
        Transform leds = movingPanel.transform.Find("Body/Pan/Head/Tilt/HeadLEDs");
        // HeadLEDs is moved and scaled before the fixture is made, so the cell layout is checked
        // against those values.
        leds.localPosition = new Vector3(0, 1, 0);
        leds.localScale = new Vector3(2, 2, 2);
        new FixtureMovingPanel(movingPanel, vg, 2, 1, false, false);
        Transform cell = leds.Cast<Transform>().First();
        Near(new Vector3(0, -0.5f, 0), cell.localPosition);
        Near(new Vector3(0.5f, 1, 0.1f), cell.localScale);
    }

    [Fact]
    public void LedParsTakeColourAndAngleFromSimpleAndComplexFrames()
    {
        Receive(NewObject(0, 80), NewObject(1, 84), NewObject(2, 67), NewObject(3, 75));
        // Simple and complex frames colour the lens and the spot alike, and opening 150 gives 15°.
        Receive(Simple(0, 150, 255, 0, 0), Simple(1, 150, 255, 0, 0), Complex(2, 150, 0, 0, 255), Complex(3, 150, 0, 0, 255));
        foreach (string name in new[] { "LEDRound1", "LEDRect1", "LEDRound2", "LEDRect2" })
        {
            Color expected = name.EndsWith("1") ? new Color(1, 0, 0) : new Color(0, 0, 1);
            Light spot = Made(name).Find("Spot").GetComponent<Light>();
            Near(expected, Made(name).Find("Lens").GetComponent<MeshRenderer>().material.color);
            Near(expected, spot.color);
            Assert.Equal(15, spot.spotAngle);
        }
    }

    [Fact]
    public void BlockLampsRiseAtOnceAndFallTwentyAFrame()
    {
        Receive(NewObject(0, 66, reserved: new ushort[] { 2, 2 }));
        Receive(Simple(0, 300, 100, 0, 0));
        Light[] lamps = Object.FindObjectsOfType<Light>();
        Assert.Equal(4, lamps.Length);
        Assert.All(lamps, l => Near(new Color(100 / 255f, 0, 0), l.color));
        Assert.All(lamps, l => Assert.Equal(30, l.spotAngle));
        Receive(Simple(0, 300, 0, 0, 0));
        // After one frame the 100 has already dropped to 80. Three more frames give 20 and a
        // fourth gives 0.
        Assert.All(Object.FindObjectsOfType<MeshRenderer>(), r => Near(new Color(80 / 255f, 0, 0), r.material.color));
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        PlayerLoop.Frame();
        Assert.All(lamps, l => Near(new Color(20 / 255f, 0, 0), l.color));
        PlayerLoop.Frame();
        Assert.All(lamps, l => Near(new Color(0, 0, 0), l.color));
    }

    [Fact]
    public void CustomObjectComesFromHD()
    {
        Receive(NewObject(0, 88, y: 10000, reserved: new ushort[] { 1 }));
        Near(new Vector3(0, 1, 0), Made("Custom1").position);
        // Reserved 0 makes no custom object, so only Custom1 and the cube are counted.
        Receive(NewObject(1, 88, reserved: new ushort[] { 0 }), NewObject(2, 85));
        Assert.Equal(2, Made().Length);
    }

    [Fact]
    public void DataForAnIndexWithNoObjectIsIgnored()
    {
        // Data for index 5 is skipped without stopping the frames after it in the same batch.
        Receive(Simple(5, 0, 1, 1, 1), Complex(5, 0, 1, 1, 1), Matrix(5, 0, 0, 0, 0), NewObject(0, 85));
        Assert.Single(Made());
    }
}
