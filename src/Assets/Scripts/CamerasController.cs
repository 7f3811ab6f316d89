using System.Collections.Generic;
using UnityEngine;

public class CamerasController : MonoBehaviour
{
    [SerializeField]
    private List<CameraModel> m_cameras = new List<CameraModel>();

    public List<CameraModel> GetCameras()
    {
        return m_cameras;
    }
}
