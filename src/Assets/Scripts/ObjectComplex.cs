/*
 * Holds a complex fixture's last decoded state and tells subclasses what changed. ReadData decodes
 * a frame from offset 3 and feeds each value to a private setter. The setter stores it and calls
 * the matching Update hook only when the value differs, so a subclass redraws only changed
 * attributes. Hooks run in read order, so a hook that runs early still sees old values in later
 * fields.
 */
using UnityEngine;

public class ObjectComplex : ObjectBase
{
    /// <summary>
    /// All fields start at zero, so zero values in the first frame fire no hooks.
    /// </summary>
    public int openingAngle = 0;
    public byte color1r = 0;
    public byte color1g = 0;
    public byte color1b = 0;
    public byte color2r = 0;
    public byte color2b = 0;
    public byte color2g = 0;
    public int panAngle = 0;
    public int tiltAngle = 0;
    public int goboId = 0;
    public int goboRotateAngle = 0;
    public byte prismaFaceCount = 0;
    public int prismaRotateAngle = 0;
    public byte wash = 0;
    protected float[] goboFactor = new float[] { 0.9f, 0.8f, 0.7f, 0.6f, 0.5f, 0.4f, 0.3f, 0.15f, 0.6f, 0.8f, 0.7f, 0.6f, 0.8f, 0.9f, 0.7f, 0.6f, 0.8f, 0.7f, 0.8f, 0.7f, 0.8f, 0.6f, 0.7f, 0.8f, 0.7f, 0.7f, 0.6f, 0.8f, 0.8f, 0.7f, 0.6f, 0.7f, 0.4f, 0.7f, 0.6f, 0.8f, 0.8f, 0.7f, 0.6f, 0.7f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.7f, 0.6f, 0.5f, 0.4f, 0.6f, 0.5f, 0.4f, 0.3f, 0.6f, 0.8f, 0.7f, 0.6f, 0.8f, 0.9f, 0.7f, 0.6f, 0.8f, 0.7f, 0.8f, 0.7f, 0.8f, 0.6f, 0.7f, 0.8f, 0.7f, 0.7f, 0.6f, 0.8f, 0.8f, 0.7f, 0.6f, 0.7f, 0.4f, 0.7f, 0.6f, 0.8f, 0.8f, 0.7f, 0.6f, 0.7f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.5f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.7f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f, 0.6f };

    //
    // VIRTUAL FUNCTIONS TO BE OVERRIDEN BY HIS CHILDREN
    //

    public virtual void UpdateWash() { }
    /// <summary>
    /// Empty hooks for subclasses to override. Each runs after its field holds the new value, so it
    /// can read the field directly.
    /// </summary>
    public virtual void UpdatePrismaRotateAngle() { }
    public virtual void UpdatePrismaFaceCount() { }
    public virtual void UpdateGoboRotateAngle() { }
    public virtual void UpdateGoboId() { }
    public virtual void UpdateTiltAngle() { }
    public virtual void UpdatePanAngle() { }
    public virtual void UpdateColor2g() { }
    public virtual void UpdateColor2b() { }
    public virtual void UpdateColor2r() { }
    public virtual void UpdateColor1b() { }
    public virtual void UpdateColor1g() { }
    public virtual void UpdateColor1r() { }
    public virtual void UpdateOpeningAngle() { }

    /// <summary>
    /// Every setter here compares, stores and then calls its hook; an equal value does nothing.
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

    private void SetColor2r(byte value)
    {
        if (value != color2r)
        {
            color2r = value;
            UpdateColor2r();
        }
    }

    private void SetColor2b(byte value)
    {
        if (value != color2b)
        {
            color2b = value;
            UpdateColor2b();
        }
    }

    private void SetColor2g(byte value)
    {
        if (value != color2g)
        {
            color2g = value;
            UpdateColor2g();
        }
    }

    private void SetPanAngle(int value)
    {
        if (value != panAngle)
        {
            panAngle = value;
            UpdatePanAngle();
        }
    }

    private void SetTiltAngle(int value)
    {
        if (value != tiltAngle)
        {
            tiltAngle = value;
            UpdateTiltAngle();
        }
    }

    private void SetGoboId(int value)
    {
        if (value != goboId)
        {
            goboId = value;
            UpdateGoboId();
        }
    }

    private void SetGoboRotateAngle(int value)
    {
        if (value != goboRotateAngle)
        {
            goboRotateAngle = value;
            UpdateGoboRotateAngle();
        }
    }

    private void SetPrismaFaceCount(byte value)
    {
        if (value != prismaFaceCount)
        {
            prismaFaceCount = value;
            UpdatePrismaFaceCount();
        }
    }

    private void SetPrismaRotateAngle(int value)
    {
        if (value != prismaRotateAngle)
        {
            prismaRotateAngle = value;
            UpdatePrismaRotateAngle();
        }
    }

    private void SetWash(byte value)
    {
        if (value != wash)
        {
            wash = value;
            UpdateWash();
        }
    }

    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        // Offset 0 is the frame type and offsets 1-2 the index Update already read. The 20 bytes
        // from here are the opening angle (2, signed), color1 and color2 RGB, pan and tilt (2
        // signed each), gobo id (2 unsigned), gobo rotation (2 signed), prism face count (1),
        // prism rotation (2 signed) and wash (1).
        ixdeviaDataProcessor.ResetTo(3);

        // Read values and check if differs to update accordingly
        this.SetOpeningAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        this.SetColor1r(ixdeviaDataProcessor.ReadByte());
        this.SetColor1g(ixdeviaDataProcessor.ReadByte());
        this.SetColor1b(ixdeviaDataProcessor.ReadByte());
        // Color2 is read in red, green, blue order, even though its fields are declared red, blue,
        // green.
        this.SetColor2r(ixdeviaDataProcessor.ReadByte());
        this.SetColor2g(ixdeviaDataProcessor.ReadByte());
        this.SetColor2b(ixdeviaDataProcessor.ReadByte());
        this.SetPanAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        this.SetTiltAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        this.SetGoboId(ixdeviaDataProcessor.ReadUnsignedSmallInteger());
        this.SetGoboRotateAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        this.SetPrismaFaceCount(ixdeviaDataProcessor.ReadByte());
        this.SetPrismaRotateAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        this.SetWash(ixdeviaDataProcessor.ReadByte());
    }
}
