/*
 * Wrapper for single-color fixtures. ReadData decodes the opening angle and one RGB color from
 * offset 3, and through setters calls a subclass hook only for values that changed.
 */
using UnityEngine;

public class ObjectSimple : ObjectBase
{
    public int openingAngle = 0;
    public byte color1r = 0;
    public byte color1g = 0;
    public byte color1b = 0;

    //
    // VIRTUAL FUNCTIONS TO BE OVERRIDEN BY HIS CHILDREN
    //
    public virtual void UpdateColor1b() { }
    public virtual void UpdateColor1g() { }
    public virtual void UpdateColor1r() { }
    public virtual void UpdateOpeningAngle() { }
    public virtual void UpdateDimmer() { }

    /// <summary>
    /// Fields start at zero, so zero values in the first frame fire no hooks, and a changed value
    /// is stored before its hook runs.
    /// </summary>
    private void SetOpeningAngle(int value)
    {
        if (value != openingAngle)
        {
            openingAngle = value;
            UpdateOpeningAngle();
        }
    }

    private void SetColor1r(byte value)
    {
        if (value != color1r)
        {
            color1r = value;
            UpdateColor1r();
        }
    }

    private void SetColor1g(byte value)
    {
        if (value != color1g)
        {
            color1g = value;
            UpdateColor1g();
        }
    }

    private void SetColor1b(byte value)
    {
        if (value != color1b)
        {
            color1b = value;
            UpdateColor1b();
        }
    }


    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        // Offsets 0-2 are the frame type and index; this reads 5 bytes, a signed 16-bit angle and
        // then red, green and blue.
        ixdeviaDataProcessor.ResetTo(3);

        // Read values and check if differs to update accordingly
        this.SetOpeningAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        this.SetColor1r(ixdeviaDataProcessor.ReadByte());
        this.SetColor1g(ixdeviaDataProcessor.ReadByte());
        this.SetColor1b(ixdeviaDataProcessor.ReadByte());
    }
}
