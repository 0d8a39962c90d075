/*
 * Units a time span can be scaled by, from Days through Ticks, plus MinMax at 0x0F.
 */
namespace ProtoBuf
{
    internal enum TimeSpanScale
    {
        Days = 0x00,
        Hours = 0x01,
        Minutes = 0x02,
        Seconds = 0x03,
        Milliseconds = 0x04,
        Ticks = 0x05,
        MinMax = 0x0F,
    }
}
