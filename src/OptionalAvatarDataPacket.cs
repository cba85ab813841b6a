/*
 * Network packet that carries one optional avatar data type and its bytes, taken from a per-thread
 * pool. Init sets the payload from the first length bytes of the source. Serialize writes the type
 * and then the bytes, and Deserialize reads them in that same order. Release clears the bytes and
 * returns the packet to the pool.
 */
using LiteNetLib.Utils;

namespace BeatSaber.AvatarCore
{
    public class OptionalAvatarDataPacket : INetSerializable, IPoolablePacket
    {
        public static PacketPool<OptionalAvatarDataPacket> pool
        {
            get
            {
                return ThreadStaticPacketPool<OptionalAvatarDataPacket>.pool;
            }
        }

        public void Serialize(NetDataWriter writer)
        {
            writer.Put(this.dataType);
            this.data.Serialize(writer);
        }

        public void Deserialize(NetDataReader reader)
        {
            this.dataType = reader.GetUInt();
            this.data.Deserialize(reader);
        }

        public void Release()
        {
            this.data.Clear();
            // The packet is cleared before it goes back to the pool, so a reused packet starts
            // with no data.
            pool.Release(this);
        }

        public OptionalAvatarDataPacket Init(OptionalAvatarData optionalAvatarData)
        {
            return this.Init(optionalAvatarData.dataType, optionalAvatarData.data, optionalAvatarData.length);
        }

        public OptionalAvatarDataPacket Init(uint dataType, byte[] data, int length)
        {
            this.dataType = dataType;
            this.data.SetData(data, 0, length);
            return this;
        }

        public uint dataType;

        public readonly ByteArrayNetSerializable data = new ByteArrayNetSerializable("Optional avatar data", 0, ushort.MaxValue / 2, true);
    }
}
