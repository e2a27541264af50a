/*
 * Reads one TCP packet: parses the common header, then passes the stream to the image or error
 * reader its DataType selects.
 */
using System;
using System.IO;
using System.Linq;
using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore {
    public static class KmdTcpPacketMaker {
        public static IKmdDataPacket FromStream(Stream stream) {
            long remainLength = stream.Length - stream.Position;
            // Too few bytes for a base header means nothing is parsed and the stream is left where
            // it was.
            if (remainLength < KmdBase.PACKET_SIZE) {
                return null;
            }
            KmdBase header = KmdBase.FromStream(stream);
            // remainLength was taken before the header was read; a longer declared header yields
            // only the bare header.
            if (header.HeaderSize > remainLength) {
                return header;
            }
            if (header.DataType.SequenceEqual(PacketHelper.S2B(Resources.KMD_DATA_IMAGE))) {
                return KmdImage.FromStream(stream, header);
            }
            if (header.DataType.SequenceEqual(PacketHelper.S2B(Resources.KMD_DATA_ERROR))) {
                return KmdError.FromStream(stream, header);
            }
            throw new ArgumentException("未定義のData typeです。");
        }
    }
}
