using System;

[Serializable]
public class CameraModel
{
}
