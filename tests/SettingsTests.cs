using System.IO;
using System.Linq;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class SettingsTests : Stage
{
    [Fact]
    public void FogLevelStartsAtAHalfAndFollowsTheSlider()
    {
        // Without a save file the fog starts at 0.5.
        File.Delete(Path.Combine(Application.persistentDataPath, "IxdeviaSave"));
        Receive(NewObject(0, 77));
        VLB.VolumetricLightBeam[] beams = Object.FindObjectsOfType<VLB.VolumetricLightBeam>();
        // A moving head carries five beams.
        Assert.Equal(5, beams.Length);
        Assert.All(beams, b => Assert.Equal(0.5f, b.alphaInside));
        Program.Execute("fog 0.3");
        Assert.All(beams, b => Assert.Equal(0.3f, b.alphaInside));
        Assert.All(beams, b => Assert.Equal(0.3f, b.alphaOutside));
    }

    [Fact]
    public void SettingsSavedAtQuitGiveTheNextStartItsFog()
    {
        Program.Execute("fog 0.2");
        // Quitting saves the settings, and the scene built next loads them.
        Dispose();
        Program.BuildScene();
        Receive(NewObject(0, 73));
        Assert.All(Object.FindObjectsOfType<VLB.VolumetricLightBeam>(), b => Assert.Equal(0.2f, b.alphaInside));
    }

    [Fact]
    public void OptionsPanelShowsWindowGoesOnTopAndExitEndsTheLoop()
    {
        GameObject panel = Object.FindObjectsOfType<GameObject>().Single(o => o.name == "Options");
        Program.Execute("options");
        Assert.False(panel.activeSelf);
        Program.Execute("options");
        Assert.True(panel.activeSelf);
        Program.Execute("top");
        // The window starts on top, so the first "top" takes it off.
        Assert.False(User32.windows.Single(w => w.title == "Ixdevia3D").topmost);
        Program.Execute("top");
        Assert.True(User32.windows.Single(w => w.title == "Ixdevia3D").topmost);
        PlayerLoop.Frame();
        Program.Execute("exit");
        PlayerLoop.Run();
        // Binding port 38998 throws if the receiver still holds it after exit.
        new UdpClient(38998).Close();
    }
}
