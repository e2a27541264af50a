/*
 * Container packet made of a KmdBase header followed by a body: a four-byte identity, six 64-bit
 * fields and a 32-bit request ID. The header properties Identity through DataType are forwarded to
 * the wrapped KmdBase and are not stored here. WriteStream emits the base and then the body fields
 * in a fixed order, and FromStream reads them back in that same order, so the two must always
 * change together.
 */
using System;
using System.IO;
using Quasalia.Komado.KomadoCore;

namespace Quasalia.Komado.KomadoCore.Communication
{
    public class ContainerPacket : IContainerPacket, IKmdDataPacket
    {
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Properties.Resources.KMD_CONTAINER_ID);
        /// <summary>
        /// Passed to the KmdBase constructor when a packet is built from a Guid.
        /// </summary>
        public const uint PACKET_SIZE = 36 + 52;

        public byte[] Identity { get { return kmdBase.Identity; } set { kmdBase.Identity = value; } }
        public uint HeaderSize { get { return kmdBase.HeaderSize; } set { kmdBase.HeaderSize = value; } }
        public uint Version { get { return kmdBase.Version; } set { kmdBase.Version = value; } }
        public Guid Uuid { get { return kmdBase.Uuid; } set { kmdBase.Uuid = value; } }
        public byte[] DataType { get { return kmdBase.DataType; } set { kmdBase.DataType = value; } }

        public byte[] CountainerDataIdentity { get; set; }
        public long SequenceIndex { get; set; }
        public long SequenceCount { get; set; }
        public long Size { get; set; }
        public long TotalSize { get; set; }
        public long Offset { get; set; }
        public long SerialNumber { get; set; }
        public uint RequestID { get; set; }

        private readonly KmdBase kmdBase;

        /// <summary>
        /// Used only by FromStream, to wrap a base header that has already been read.
        /// </summary>
        private ContainerPacket(KmdBase kmdBase)
        {
            this.kmdBase = kmdBase;
        }

        public ContainerPacket(Guid uuid)
        {
            this.kmdBase = new KmdBase(PACKET_SIZE, uuid, DataIdentify);
        }

        public void WriteStream(Stream s)
        {
            kmdBase.WriteStream(s);
            // Whatever length this array has is written, while FromStream always reads back
            // exactly four bytes. It must be assigned before writing.
            s.Write(CountainerDataIdentity, 0, CountainerDataIdentity.Length);
            PacketHelper.WriteInt64(s, SequenceIndex);
            PacketHelper.WriteInt64(s, SequenceCount);
            PacketHelper.WriteInt64(s, Size);
            PacketHelper.WriteInt64(s, TotalSize);
            PacketHelper.WriteInt64(s, Offset);
            PacketHelper.WriteInt64(s, SerialNumber);
            PacketHelper.WriteUInt32(s, RequestID);
        }

        public static ContainerPacket FromStream(Stream s, KmdBase bs)
        {
            ContainerPacket c = null;
            // When bs is null, the base header is read from the stream first. Otherwise the
            // supplied KmdBase is taken as already consumed, and reading starts directly at the
            // body.
            if (bs == null)
            {
                c = new ContainerPacket(KmdBase.FromStream(s));
            }
            else
            {
                c = new ContainerPacket(bs);
            }
            c.CountainerDataIdentity = new byte[4];
            PacketHelper.ReadFully(s, c.CountainerDataIdentity);
            c.SequenceIndex = PacketHelper.Int64FromStream(s);
            c.SequenceCount = PacketHelper.Int64FromStream(s);
            c.Size = PacketHelper.Int64FromStream(s);
            c.TotalSize = PacketHelper.Int64FromStream(s);
            c.Offset = PacketHelper.Int64FromStream(s);
            c.SerialNumber = PacketHelper.Int64FromStream(s);
            c.RequestID = PacketHelper.UInt32FromStream(s);
            return c;
        }

    }
}
