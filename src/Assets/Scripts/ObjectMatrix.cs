/*
 * Wrapper for pixel-matrix fixtures. A frame carries pan, tilt, dimmer and a line number followed
 * by color bytes; ReadData copies the bytes into data and then calls UpdateData.
 */
using UnityEngine;

public class ObjectMatrix : ObjectBase
{
    /// <summary>
    /// Starts at 255, so UpdateDimmer fires only for a frame whose dimmer differs from that.
    /// </summary>
    public byte dimmerValue = 255;
    public int panAngle = 0;
    public int tiltAngle = 0;
    /// <summary>
    /// Empty until something resizes it; at zero length ReadData copies nothing but still calls
    /// UpdateData.
    /// </summary>
    public byte[] data = new byte[0];


    //
    // VIRTUAL FUNCTIONS TO BE OVERRIDEN BY HIS CHILDREN
    //

    public virtual void UpdateData(int line) { }
    public virtual void UpdatePanAngle() { }
    public virtual void UpdateTiltAngle() { }
    public virtual void UpdateDimmer() { }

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

    private void SetDimmer(byte value)
    {
        if (value != dimmerValue)
        {
            dimmerValue = value;
            UpdateDimmer();
        }
    }

    public override void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
        ixdeviaDataProcessor.ResetTo(3);

        // Read values and check if differs to update accordingly
        int angX = ixdeviaDataProcessor.ReadSignedSmallInteger();
        int angY = ixdeviaDataProcessor.ReadSignedSmallInteger();
        byte wDimmer = ixdeviaDataProcessor.ReadByte();
        int line = ixdeviaDataProcessor.ReadSignedSmallInteger();

        if (line == 0)
        {
            this.SetPanAngle(angX);
            this.SetTiltAngle(angY);
            this.SetDimmer(wDimmer);
        }

        // Converte line para offset
        line *= 450;

        // Load Colors
        for (int i = line * 3; i < (line + 450) * 3; i++)
        {
            // Indices beyond data's length are skipped without reading, so a short array gets a
            // partial copy.
            if (i < data.Length)
            {
                data[i] = ixdeviaDataProcessor.ReadByte();
            }
        }

        // UpdateData receives the entry offset, not the raw line number.
        this.UpdateData(line);
    }
}
