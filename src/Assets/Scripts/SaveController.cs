/*
 * Singleton that stores settings. OnDisable writes cameras, loop time and fog slider value under
 * SAVE_NAME. LoadValues reads that file on first call and returns the cached Save after that.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SaveController : SingletonBehaviour<SaveController>
{
    private const string SAVE_NAME = "IxdeviaSave";
    [SerializeField]
    private CamerasController m_cameraController = null;
    [SerializeField]
    private CameraABController m_cameraABController = null;
    [SerializeField]
    private Slider m_fogSlider = null;

    public IxdeviaSave Save;

    private void OnDisable()
    {
        SaveManager.Save(new IxdeviaSave()
        {
            Cameras = m_cameraController.GetCameras(),
            LoopTime = m_cameraABController.Speed,
            FogLevel = m_fogSlider.value,
        }, SAVE_NAME);
    }

    public IxdeviaSave LoadValues()
    {
        // Returns null when nothing is cached and no file exists, and returns a Save assigned from
        // outside without touching the file.
        if (Save == null && SaveManager.FileExist(SAVE_NAME))
        {
            Save = SaveManager.Load<IxdeviaSave>(SAVE_NAME);
            return Save;
        }
        else if (Save != null)
        {
            return Save;
        }
        return null;
    }
}
