/*
 * Contract for packet types that fill their own fields from a BinaryReader.
 */
using System.IO;

namespace CalviLor
{
    public interface ReceivedPacket
    {
		void Read(BinaryReader b);
    }
}
