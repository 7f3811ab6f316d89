/*
 * Base class for tests that build the program's scene before each test and quit it afterward. Its
 * helpers encode binary frames, put them into UDPReceive's buffers, run one player-loop frame, and
 * then find and compare the spawned objects. Parallel test runs are disabled because every test
 * shares this one scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The program's scene, built as example/ builds it, with frames put where UDPReceive's thread puts them.
public abstract class Stage : IDisposable
{
    static Stage()
    {
        // Runs once per test process, pointing XDG_CONFIG_HOME at a new, uniquely named temp
        // directory.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "ixdevia-tests-" + Guid.NewGuid()));
    }

    protected Stage()
    {
        Program.BuildScene();
    }

    public void Dispose()
    {
        Application.Quit();
        PlayerLoop.Run();
    }

    internal static void Receive(params byte[][] frames)
    {
        UDPReceive udp = (UDPReceive)UnityEngine.Object.FindObjectOfType(typeof(UDPReceive));
        // Each frame is added, in the given order, to arrayFlop when flipFlop is true and to
        // arrayFlip otherwise.
        foreach (byte[] frame in frames)
        {
            (udp.flipFlop ? udp.arrayFlop : udp.arrayFlip).Add(frame.ToList());
        }
        PlayerLoop.Frame();
    }

    internal static GameObject[] Made()
    {
        return UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.tag == "Ixdevia").ToArray();
    }

    internal static Transform Made(string name)
    {
        // Single throws unless exactly one tagged object has the name with "(Clone)" appended.
        return Made().Single(o => o.name == name + "(Clone)").transform;
    }

    internal static byte[] Frame(params object[] values)
    {
        MemoryStream m = new MemoryStream();
        BinaryWriter w = new BinaryWriter(m);
        // With dynamic, the Write overload is chosen by each value's runtime type: a byte writes 1
        // byte, a short 2, an int 4, and a byte[] its raw bytes with no length prefix.
        foreach (dynamic v in values)
        {
            w.Write(v);
        }
        return m.ToArray();
    }

    internal static byte[] NewObject(int index, byte type, int x = 0, int y = 0, int z = 0, short rx = 0, short ry = 0, short rz = 0, int size = 10000, byte r = 0, byte g = 0, byte b = 0, byte distance = 20, byte intensity = 255, params ushort[] reserved)
    {
        // The reserved values are padded with zeros or cut to exactly seven ushorts, so reserved
        // {5} writes 5,0,0,0,0,0,0.
        return Frame(new object[] { (byte)43, 1, index, type, size, size, size, x, y, z, rx, ry, rz, r, g, b, distance, intensity }
            .Concat(reserved.Concat(new ushort[7]).Take(7).Cast<object>()).ToArray());
    }

    internal static byte[] Simple(int index, short openingAngle, byte r, byte g, byte b)
    {
        return Frame((byte)49, (ushort)index, openingAngle, r, g, b);
    }

    internal static byte[] Complex(int index, short openingAngle, byte r, byte g, byte b, short pan = 0, short tilt = 0, ushort gobo = 0, byte faces = 0, byte wash = 0)
    {
        return Frame((byte)50, (ushort)index, openingAngle, r, g, b, new byte[3], pan, tilt, gobo, (short)0, faces, (short)0, wash);
    }

    internal static byte[] Matrix(int index, short pan, short tilt, byte dimmer, short line, params byte[] colours)
    {
        return Frame((byte)51, (ushort)index, pan, tilt, dimmer, line, colours);
    }

    internal static void Near(Vector3 expected, Vector3 actual)
    {
        // Equality is checked on the rounded string forms, so tiny float differences still pass.
        Assert.Equal(expected.ToString(), actual.ToString());
    }

    internal static void Near(Color expected, Color actual)
    {
        Assert.Equal(expected.ToString(), actual.ToString());
    }

    internal static void Turned(Quaternion e, Quaternion q)
    {
        // The absolute dot product of two unit quaternions is near 1 when they give the same
        // rotation, and Abs also accepts q and -q.
        Assert.True(Math.Abs(e.x * q.x + e.y * q.y + e.z * q.z + e.w * q.w) > 0.9999f, q.eulerAngles.ToString());
    }
}
