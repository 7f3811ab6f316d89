/*
 * Serializable settings record holding fog level, camera loop time and cameras.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class IxdeviaSave
{
    public float FogLevel;
    public float LoopTime;
    public List<CameraModel> Cameras;
}
