/*
 * Color wrapper that rises at once but fades down. ReadData stores only the target colors and may
 * fire the angle hook. ProcessColors, called every frame from GameManager.Update, moves the
 * current colors toward the targets. It calls UpdateColors once whenever any channel moved.
 */
using UnityEngine;

public class ObjectSimpleFadeOut : ObjectBase
{
    public int openingAngle = 0;
    public byte newColor1r = 0;
    public byte newColor1g = 0;
    public byte newColor1b = 0;
    public byte currentColor1r = 0;
    public byte currentColor1g = 0;
    public byte currentColor1b = 0;

    //
    // VIRTUAL FUNCTIONS TO BE OVERRIDEN BY HIS CHILDREN
    //
    public virtual void UpdateColors() { }
    public virtual void UpdateOpeningAngle() { }
    public virtual void UpdateDimmer() { }

    private void SetOpeningAngle(int value)
    {
        if (value != openingAngle)
        {
            openingAngle = value;
            UpdateOpeningAngle();
        }
    }

    /// <summary>
    /// These setters call no hook, unlike ObjectSimple's; the visible change comes later from
    /// ProcessColors.
    /// </summary>
    private void SetColor1r(byte value)
    {
        if (value != newColor1r)
        {
            newColor1r = value;
        }
    }

    private void SetColor1g(byte value)
    {
        if (value != newColor1g)
        {
            newColor1g = value;
        }
    }

    private void SetColor1b(byte value)
    {
        if (value != newColor1b)
        {
            newColor1b = value;
        }
    }


    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        ixdeviaDataProcessor.ResetTo(3);

        // Read values and check if differs to update accordingly
        this.SetOpeningAngle(ixdeviaDataProcessor.ReadSignedSmallInteger());
        this.SetColor1r(ixdeviaDataProcessor.ReadByte());
        this.SetColor1g(ixdeviaDataProcessor.ReadByte());
        this.SetColor1b(ixdeviaDataProcessor.ReadByte());
    }

    public void ProcessColors()
    {
        bool changed = false;

        // A rise is immediate: the current value jumps to the target, and the matching decrease
        // check below then finds nothing to do.
        if (newColor1r > currentColor1r)
        {
            currentColor1r = newColor1r;
            changed = true;
        }

        if (newColor1g > currentColor1g)
        {
            currentColor1g = newColor1g;
            changed = true;
        }

        if (newColor1b > currentColor1b)
        {
            currentColor1b = newColor1b;
            changed = true;
        }

        // A fall steps by 20 per call until within 20, then snaps; the difference check keeps the
        // byte from going below the target. Current 200 and target 50 give 180, 160, 140, 120,
        // 100, 80, 60, then 50 on the eighth call.
        if (newColor1r < currentColor1r)
        {
            if (currentColor1r - newColor1r > 20)
                currentColor1r -= 20;
            else
                currentColor1r = newColor1r;
            changed = true;
        }

        if (newColor1g < currentColor1g)
        {
            if (currentColor1g - newColor1g > 20)
                currentColor1g -= 20;
            else
                currentColor1g = newColor1g;
            changed = true;
        }

        if (newColor1b < currentColor1b)
        {
            if (currentColor1b - newColor1b > 20)
                currentColor1b -= 20;
            else
                currentColor1b = newColor1b;
            changed = true;
        }

        if (changed)
        {
            UpdateColors();
        }
    }


}
