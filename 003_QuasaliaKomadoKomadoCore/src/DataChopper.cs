/*
 * Splits a seekable stream into numbered slices of at most ChopSize bytes and pairs each slice
 * with a ContainerPacket header that says where it sits in the whole. The size and the slice count
 * are computed from the stream's Length each time they are read. Chop can be called for any index
 * in any order, because it seeks to the start of the slice before reading. The stream is passed in
 * by the caller, and this class only seeks in it and reads from it.
 */
using System;


namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// バイトデータをデータパケットに切り離すクラス
    /// </summary>
    public class DataChopper
    {
        /// <summary>
        /// データのコンテナID。
        /// </summary>
        private readonly uint containerID;

        /// <summary>
        /// コンテナID。
        /// </summary>
        public uint ContainerID
        {
            get { return containerID; }
        }

        /// <summary>
        /// 1データに割り当てるデータのサイズ。
        /// </summary>
        private readonly uint chopSize;
        
        /// <summary>
        /// データパケットごとに割り当てるデータのサイズ。
        /// </summary>
        public uint ChopSize
        {
            get { return chopSize ; }
        }

        /// <summary>
        /// リクエストID。
        /// </summary>
        private readonly uint requestID;

        /// <summary>
        /// リクエストID。
        /// </summary>
        public uint RequestID
        {
            get { return requestID; }
        }


        /// <summary>
        /// データの種別情報。
        /// </summary>
        private readonly byte[] dataType;

        /// <summary>
        /// データの種別情報。
        /// </summary>
        public byte[] DataType
        {
            get { return dataType; }
        }

        // 送信元Uuid
        private readonly Guid uuid;

        // 送信元ストリーム
        private readonly System.IO.Stream source;
        
        /// <summary>
        /// 新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="uuid">送信者UUID</param>
        /// <param name="containerID">コンテナID</param>
        /// <param name="chopSize">データパケットごとのサイズ</param>
        /// <param name="requestID">リクエストID</param>
        /// <param name="dataType">データ種別（4文字）</param>
        /// <param name="source">切り離し元のストリーム</param>
        /// <exception cref="System.ArgumentException">データ種別が 4文字ではない。</exception>
        public DataChopper(Guid uuid, uint containerID, uint chopSize, uint requestID, 
            byte[] dataType, System.IO.Stream source)
        {
            this.uuid = uuid;
            this.containerID = containerID;
            // Used as a divisor in SequenceCount and as a multiplier in Chop, so it must be
            // nonzero.
            this.chopSize = chopSize;
            this.requestID = requestID;
            this.dataType = dataType;
            this.source = source;
            // The check runs after the fields are assigned; the data type is copied into each
            // packet's container data identifier, which ContainerPacket.FromStream reads back as
            // exactly 4 bytes.
            if (4 != dataType.Length)
                throw new ArgumentException("data type is not 4 characters");
        }

        /// <summary>
        /// データのサイズ（バイト）。
        /// </summary>
        public uint TotalSize
        {
            // Read from the stream on every access, so the count and sizes follow the stream if
            // its length changes between calls.
            get { return (uint) source.Length; }
        }

        /// <summary>
        /// データパケットの分割数。
        /// </summary>
        public uint SequenceCount
        {
            get
            {
                // Rounds up: a 10-byte stream with a chop size of 4 gives 2 full slices plus a
                // 2-byte remainder, so 3 slices; an empty stream gives 0.
                uint count = TotalSize / ChopSize;
                if (0 < TotalSize % ChopSize)
                {
                    ++count;
                }
                return count;
            }
        }


        /// <summary>
        /// 指定されたシーケンスインデックスのデータパケットを取得する。
        /// </summary>
        /// <param name="index">取得したいシーケンスインデックス。</param>
        /// <returns>データパケット。</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">存在しないインデックスが指定された。</exception>
        public ChopedPair Chop(uint index)
        {
            // 生成開始位置
            uint offset = ChopSize * index;
            // In the 10-byte, chop-size-4 example, index 3 starts at 12, past the end, so it
            // throws; for an empty stream every index throws.
            if (offset >= TotalSize)
                throw new ArgumentOutOfRangeException("out of range to index.");

            // コンテナデータ情報
            uint size = ChopSize;
            // Only the last slice is shortened: index 2 in the same example starts at 8, and 8 + 4
            // exceeds 10, so its size becomes 2.
            if (offset + size > TotalSize)
                size = TotalSize - offset;
            
            ContainerPacket packet = new ContainerPacket(uuid);
            packet.ContainerID             = this.ContainerID;
            packet.CountainerDataIdentity = this.dataType;
            packet.SequenceIndex = index;
            packet.SequenceCount = this.SequenceCount;
            packet.TotalSize               = TotalSize;
            packet.Size = size;
            packet.Offset = offset;
            packet.RequiestID              = RequestID;

            // データの実体。
            byte[] data = new byte[size];
            // Seeking to the slice start on every call is what lets slices be produced in any
            // order and more than once.
            source.Seek(offset, System.IO.SeekOrigin.Begin);
            source.Read(data, 0, data.Length);

            return new ChopedPair(packet, data);
        }

        /// <summary>
        /// コンテナデータ情報とデータのペアを表すクラス
        /// </summary>
        public class ChopedPair
        {
            /// <summary>
            /// コンテナデータ情報。
            /// </summary>
            public readonly IContainerPacket Packet;

            /// <summary>
            /// コンテナデータの実体。
            /// </summary>
            public readonly byte[] Data;
            
            /// <summary>
            /// 新しいインスタンスを初期化する
            /// </summary>
            /// <param name="p">コンテナデータ情報</param>
            /// <param name="d">コンテナデータの実体</param>
            public ChopedPair(IContainerPacket p, byte[] d)
            {
                Packet = p;
                Data = d;
            }
        }
    }
}
