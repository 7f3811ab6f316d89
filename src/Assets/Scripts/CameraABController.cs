using UnityEngine;

public class CameraABController : MonoBehaviour
{
    // Time of the camera A/B loop
    public float Speed;
}
