/*
 * Reads little-endian integers and bytes from a byte list through a cursor that each read
 * advances. Callers set array and call ResetTo before reading. A read past the end throws from the
 * list indexer.
 */
using System.Collections.Generic;
using UnityEngine;

public class IxdeviaDataProcessor
{
    private int counter = 0;

    public List<byte> array;


    public void ResetTo(int c)
    {
        this.counter = c;
    }

    public int ReadUnsignedInteger()
    {
        return (array[counter++] + array[counter++] * 256 + array[counter++] * 256 * 256 + array[counter++] * 256 * 256 * 256);
    }

    /// <summary>
    /// The low 31 bits are taken as is and the top bit acts as the sign, giving two's complement:
    /// FF FF FF FF gives 0x7FFFFFFF + int.MinValue = -1.
    /// </summary>
    public int ReadSignedInteger()
    {
        int returno = array[counter++];
        returno += array[counter++] * 256;
        returno += array[counter++] * 256 * 256;
        returno += (array[counter] & 0x7F) * 256 * 256 * 256; //Se 0x7F então signed bit é 0

        if ((array[counter++] & 0x80) == 0x80) //CHECA SIGNED BIT = 1
        {
            returno = int.MinValue + returno;
        }

        return returno;
    }

    public int ReadUnsignedSmallInteger()
    {
        return (array[counter++] + array[counter++] * 256);
    }

    /// <summary>
    /// The same scheme in 16 bits: FF FF gives 0x7FFF + short.MinValue = -1, and 00 80 gives
    /// -32768.
    /// </summary>
    public int ReadSignedSmallInteger()
    {
        int returno = array[counter++];
        returno += (array[counter] & 0x7F) * 256; //Se 0x7F então signed bit é 0

        if ((array[counter++] & 0x80) == 0x80) //CHECA SIGNED BIT = 1
        {
            returno = short.MinValue + returno;
        }

        return returno;
    }

    public byte ReadByte()
    {
        return array[counter++];
    }
}
