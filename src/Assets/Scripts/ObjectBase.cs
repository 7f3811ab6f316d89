/*
 * Base type for the wrapper lists; its ReadData does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class ObjectBase
{
    public virtual void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
    }
}
