/*
 * Splits a seekable source stream into consecutive pieces of ChopSize bytes. Each piece gets a
 * ContainerPacket header recording its index, the piece count, its size and offset, the total
 * length, and the serial number, request ID and data type given at construction. Callers use
 * SequenceCount to learn how many pieces exist and call Chop for each index; ChopedPair then
 * writes the header and the piece bytes to an output stream. Chop seeks the source on every call,
 * so it changes the source's position, and calls on the same source should not overlap.
 */
using System;
using System.IO;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// データを切り刻むクラス
    /// </summary>
    public class DataChopper
    {
        /// <summary>
        /// シリアル番号
        /// </summary>
        private long serialNumber;
        /// <summary>
        /// 分割する長さ
        /// </summary>
        private long chopSize;
        /// <summary>
        /// リクエスト番号
        /// </summary>
        private uint requestID;
        /// <summary>
        /// 分割されるデータ種
        /// </summary>
        private byte[] dataType;
        /// <summary>
        /// データIdを取得する。
        /// </summary>
        public long SerialNumber
        {
            get { return this.serialNumber; }
        }
        /// <summary>
        /// チョップサイズを取得する。
        /// </summary>
        public long ChopSize
        {
            get { return this.chopSize; }
        }

        /// <summary>
        /// リクエストIDを取得する。
        /// </summary>
        public uint RequestID
        {
            get { return this.requestID; }
        }

        /// <summary>
        /// 分割されたデータの種別
        /// </summary>
        public byte[] DataType
        {
            get { return this.dataType; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="uuid">UUID</param>
        /// <param name="serialNumber">シリアル番号</param>
        /// <param name="chopSize">分割する長さ</param>
        /// <param name="requestID">リクエスト番号</param>
        /// <param name="dataType">分割されるデータ種</param>
        /// <param name="source">分割元のデータ</param>
        public DataChopper(Guid uuid, long serialNumber, long chopSize, uint requestID, byte[] dataType, Stream source)
        {
            this.uuid = uuid;
            this.serialNumber = serialNumber;
            this.chopSize = chopSize;
            this.requestID = requestID;
            this.dataType = dataType;
            this.source = source;
            // The fields are assigned before this check. A dataType that is not exactly four bytes
            // fails with ArgumentException, and a null dataType fails here too, at the Length
            // access.
            if (4 != dataType.Length)
            {
                throw new ArgumentException("data type is not 4 characters");
            }
        }

        /// <summary>
        /// UUID
        /// </summary>
        private Guid uuid;
        /// <summary>
        /// データを取り出す元となるデータ領域
        /// </summary>
        private Stream source;
        /// <summary>
        /// 分割するデータの総長を取得する。
        /// </summary>
        public long TotalSize
        {
            // Read from the source on every access, so the length is not fixed at construction.
            get { return this.source.Length; }
        }

        /// <summary>
        /// まだ分割する必要のある部分の数を取得する。
        /// </summary>
        public long SequenceCount
        {
            get
            {
                // Ceiling division: a total of 10 bytes with ChopSize 4 gives 10 / 4 = 2 with
                // remainder 2, so the result is 3. An empty source gives 0, and a ChopSize of 0
                // throws DivideByZeroException.
                long result = this.TotalSize / this.ChopSize;
                if (TotalSize % ChopSize > 0)
                {
                    result++;
                }
                return result;
            }
        }

        /// <summary>
        /// 指定したインデックスのデータを分割する。
        /// </summary>
        /// <param name="index">分割位置のインデックス</param>
        /// <returns>分割したペア</returns>
        public ChopedPair Chop(long index)
        {
            // Example with TotalSize 10 and ChopSize 4: index 2 gives offset 8, while index 3
            // gives offset 12, which is past the end and throws. On an empty source even index 0
            // throws.
            long offset = this.ChopSize * index;
            if (offset >= this.TotalSize)
            {
                throw new ArgumentOutOfRangeException("out of range to index.");
            }
            long size = this.ChopSize;
            // Only the last piece is shortened. For index 2 in that example, 8 + 4 > 10, so size
            // becomes 2.
            if (offset + size > this.TotalSize)
            {
                size = this.TotalSize - offset;
            }

            ContainerPacket packet = new ContainerPacket(uuid);
            packet.CountainerDataIdentity = this.dataType;
            packet.SequenceIndex = index;
            packet.SequenceCount = this.SequenceCount;
            packet.Size = size;
            packet.TotalSize = this.TotalSize;
            packet.Offset = offset;
            packet.SerialNumber = this.SerialNumber;
            packet.RequestID = this.RequestID;

            byte[] buff = new byte[size];
            // The seek is needed because each call reads from its own offset, whatever order the
            // indexes are requested in.
            source.Seek(offset, SeekOrigin.Begin);
            source.Read(buff, 0, buff.Length);

            return new ChopedPair(packet, buff);
        }

        /// <summary>
        /// 分割したペア
        /// </summary>
        public class ChopedPair
        {
            /// <summary>
            /// 分割データが入ったパケット
            /// </summary>
            public readonly IContainerPacket Packet;
            /// <summary>
            /// パケットに続く分割データ
            /// </summary>
            public readonly byte[] Data;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="p">パケット</param>
            /// <param name="d">分割されたデータ</param>
            public ChopedPair(IContainerPacket p, byte[] d)
            {
                this.Packet = p;
                this.Data = d;
            }

            /// <summary>
            /// ストリームに変換する。
            /// </summary>
            /// <param name="s">ストリーム</param>
            /// <returns>戻りストリーム</returns>
            public Stream ToStream(Stream s)
            {
                this.Packet.WriteStream(s);
                // The piece bytes follow the header with nothing between them, so the header's
                // Size is the only record of how many bytes follow.
                s.Write(Data, 0, Data.Length);
                // Returning the same stream lets the caller chain further writes.
                return s;
            }
        }
    }
}
