// Plays Unity's part for Ixdevia3D: builds the scene that the editor keeps, opens the window and runs the
// player loop. Typed lines stand in for the options panel's clicks and for what a renderer would show.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Added to the UI object in BuildScene so the player loop calls its Update each frame.
/// </summary>
public class Program : MonoBehaviour
{
    private const string TITLE = "Ixdevia3D";
    /// <summary>
    /// Filled by the reader thread and drained by Update; the concurrent queue lets the two threads
    /// share it without locks.
    /// </summary>
    private static readonly ConcurrentQueue<string> s_lines = new ConcurrentQueue<string>();
    /// <summary>
    /// This field and the three after it are set only by BuildScene, so Execute needs BuildScene to
    /// have run first.
    /// </summary>
    private static GameManager s_gameManager;
    private static GameObject s_options;
    private static Slider s_fogSlider;
    private static GameUIController s_ui;

    public static void Main()
    {
        BuildScene();
        // A background thread does not keep the process alive, and its blocking reads never stall
        // the loop.
        new Thread(ReadLines) { IsBackground = true }.Start();
        PlayerLoop.Run();
    }

    public static void BuildScene()
    {
        // The window opens on top, as GameUIController expects
        User32.windows.RemoveAll(w => w.title == TITLE);
        User32.windows.Add(new Window { title = TITLE, topmost = true });

        GameObject manager = new GameObject("GameManager");
        manager.AddComponent<UDPReceive>();
        s_gameManager = manager.AddComponent<GameManager>();

        GameObject cameras = new GameObject("Cameras");
        CamerasController camerasController = cameras.AddComponent<CamerasController>();
        CameraABController cameraABController = cameras.AddComponent<CameraABController>();

        s_options = new GameObject("Options");
        s_fogSlider = s_options.AddComponent<Slider>();
        s_fogSlider.value = 0.5f;

        // The SaveController is wired to both camera controllers and to the fog slider through its
        // private fields.
        SaveController save = new GameObject("SaveController").AddComponent<SaveController>();
        Set(save, "m_cameraController", camerasController);
        Set(save, "m_cameraABController", cameraABController);
        Set(save, "m_fogSlider", s_fogSlider);

        GameObject ui = new GameObject("UI");
        s_ui = ui.AddComponent<GameUIController>();
        Set(s_ui, "m_optionsUI", s_options);
        Set(s_ui, "m_alwaysOnTopScript", ui.AddComponent<AlwaysOnTop>());
        ui.AddComponent<Program>();
    }

    // Sets a [SerializeField] as Unity's scene loading does
    private static void Set(object target, string field, object value)
    {
        // Only instance non-public fields declared on the target's own type are found; an unknown
        // name makes GetField return null, and SetValue then throws NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    private static void ReadLines()
    {
        string line;
        // ReadLine returns null at end of input, which ends the loop and the thread.
        while ((line = Console.ReadLine()) != null)
        {
            s_lines.Enqueue(line);
        }
    }

    private void Update()
    {
        string line;
        // Drains every queued line each frame, so commands always run on the loop thread that owns
        // the scene objects.
        while (s_lines.TryDequeue(out line))
        {
            Execute(line);
        }
    }

    public static void Execute(string line)
    {
        // Splits on single spaces; an empty line gives words[0] as "" and reaches the help text.
        string[] words = line.Trim().Split(' ');
        switch (words[0])
        {
            case "options":
                s_ui.OnShowClick();
                break;
            case "top":
                s_ui.OnTopClick();
                break;
            case "fog":
                // The invariant culture makes "0.25" parse with a dot whatever the machine's
                // locale, and the stored slider value is what GameManager receives.
                s_fogSlider.value = float.Parse(words[1], CultureInfo.InvariantCulture);
                s_gameManager.UpdateFogLevel(s_fogSlider.value);
                break;
            case "exit":
                s_ui.OnExitClick();
                break;
            case "scene":
                foreach (GameObject o in FindObjectsOfType<GameObject>())
                {
                    // Only tagged root objects start a listing; their descendants are printed
                    // whatever their tag.
                    if (o.tag == "Ixdevia" && o.transform.parent == null)
                    {
                        Print(o.transform, "");
                    }
                }
                Console.WriteLine("options {0}, fog {1}, on top {2}", s_options.activeSelf ? "shown" : "hidden", s_fogSlider.value, User32.windows.Find(w => w.title == TITLE).topmost);
                break;
            default:
                Console.WriteLine("commands: options, top, fog <0 to 1>, scene, exit");
                break;
        }
    }

    private static void Print(Transform t, string indent)
    {
        // Position, rotation and lossyScale are all in world space, so parent transforms are
        // already applied.
        string line = indent + t.gameObject.name + " at " + t.position + " rotation " + t.rotation.eulerAngles + " scale " + t.lossyScale;
        MeshRenderer renderer = t.GetComponent<MeshRenderer>();
        if (renderer != null)
        {
            // One colour is printed for each material on the renderer.
            foreach (Material m in renderer.materials)
            {
                line += " colour " + m.color;
            }
        }
        Light l = t.GetComponent<Light>();
        if (l != null)
        {
            line += string.Format(" light {0} {1} angle {2} range {3} intensity {4} cookie {5}", l.enabled ? "on" : "off", l.color, l.spotAngle, l.range, l.intensity, l.cookie == null ? "none" : l.cookie.name);
        }
        VLB.VolumetricLightBeam beam = t.GetComponent<VLB.VolumetricLightBeam>();
        if (beam != null)
        {
            line += string.Format(" beam {0} {1} angle {2} alpha {3}", beam.enabled ? "on" : "off", beam.color, beam.spotAngle, beam.alphaInside);
        }
        Console.WriteLine(line);
        // Enumerating a Transform yields its direct children, and each level adds two spaces of
        // indent.
        foreach (Transform child in t)
        {
            Print(child, indent + "  ");
        }
    }
}
