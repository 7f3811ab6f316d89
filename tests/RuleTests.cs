using System.Collections.Generic;
using System.Linq;
using Xunit;

public class RuleTests
{
    private class Counted : ObjectComplex
    {
        public int calls;

        public override void UpdatePanAngle()
        {
            calls++;
        }
    }

    [Fact]
    public void SignedReadsTakeTheTopBitAsTheSign()
    {
        // The bytes are little-endian, so FE FF FF FF reads as -2, 00 80 as -32768 and FF 7F as
        // 32767.
        IxdeviaDataProcessor p = new IxdeviaDataProcessor { array = new List<byte> { 0xFE, 0xFF, 0xFF, 0xFF, 0x00, 0x80, 0xFF, 0x7F } };
        p.ResetTo(0);
        Assert.Equal(-2, p.ReadSignedInteger());
        Assert.Equal(-32768, p.ReadSignedSmallInteger());
        Assert.Equal(32767, p.ReadSignedSmallInteger());
    }

    [Fact]
    public void AValueThatDidNotChangeCallsNoUpdate()
    {
        Counted o = new Counted();
        IxdeviaDataProcessor p = new IxdeviaDataProcessor { array = Stage.Complex(0, 0, 0, 0, 0, pan: -900).ToList() };
        // The second read brings the same pan, so only the first read calls UpdatePanAngle.
        o.ReadData(p);
        o.ReadData(p);
        Assert.Equal(-900, o.panAngle);
        Assert.Equal(1, o.calls);
    }
}
