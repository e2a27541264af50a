/*
 * Reads one TCP data packet from a stream by first decoding the common header and then dispatching
 * on its data type tag. Only image and error packets are built in full; any other tag throws
 * ArgumentException.
 */
using System;
using System.IO;
using System.Linq;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// TCPパケットを生成する
    /// </summary>
    public static class KmdTcpPacketMaker
    {
        /// <summary>
        /// ストリームから、パケットを生成する 
        /// </summary>
        public static IKmdDataPacket FromStream(Stream stream)
        {
            //残りデータ長さ確認
            long dlen = stream.Length - stream.Position;
            //BasePacketを読めない場合は何かおかしい。
            if (dlen < KmdBase.PACKET_SIZE)
                return null;
            // The header is consumed before the size check, so when HeaderSize exceeds the bytes
            // that were left (72 against 50, say), the caller gets just the KmdBase with the
            // stream already 32 bytes further on.
            KmdBase bs = KmdBase.FromStream(stream);
            //ストリームにデータが来てないとき
            if (bs.HeaderSize > dlen)
                return bs;
            //ヘッダサイズまで読めてる場合は、続きを読んでパケット生成
            if (bs.DataType.SequenceEqual(PacketHelper.S2B(Resources.KMD_DATA_IMAGE)))
                return KmdImage.FromStream(stream, bs);
            else if (bs.DataType.SequenceEqual(PacketHelper.S2B(Resources.KMD_DATA_ERROR)))
                return KmdError.FromStream(stream, bs);
            else
                //エラー投げる
                throw new ArgumentException("未定義のData typeです。");
        }
    }
}
