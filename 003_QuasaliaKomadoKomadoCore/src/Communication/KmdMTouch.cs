/*
 * Carries one multi-touch sample: the common header, a 64-bit time count, the touch rectangle, the
 * screen size and exactly TOUCH_COUNT touch entries. Each entry holds an id, a status, a location
 * and a size. WriteStream refuses to write unless the list holds exactly ten entries and
 * FromStream always reads ten, so senders must pad the list. Unlike the other packet types here,
 * FromStream never reads the header itself and takes it only from the caller.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using Quasalia.Komado.KomadoCore.Properties;

namespace Quasalia.Komado.KomadoCore.Communication
{
    /// <summary>
    /// マルチタッチ専用クラス
    /// </summary>
    public class KmdMTouch : IKmdMTouchPacket
    {
        /// <summary>
        /// 固定パケットサイズ
        /// </summary>
        public const uint PACKET_SIZE = 264;
        /// <summary>
        /// 最大タッチ数
        /// </summary>
        public const int TOUCH_COUNT = 10;

        private KmdBase kmdBase;

        /// <summary>
        /// パケット生成
        /// </summary>
        /// <param name="id">Uuid</param>
        public KmdMTouch(Guid id, long timeCount, RectangleF range, SizeF size)
        {
            // PACKET_SIZE 264 matches 32 header + 8 time + 16 rectangle + 8 size + 10 × 20 per
            // entry, given 4-byte floats and 2-byte shorts.
            kmdBase = new KmdBase(PACKET_SIZE, id, DataIdentify);
            TimeCount = timeCount;
            TouchRange = range;
            ScreenSize = size;
        }

        /// <summary>
        /// FromStream専用
        /// </summary>
        protected KmdMTouch()
        {
            kmdBase = new KmdBase(PACKET_SIZE, Guid.Empty, DataIdentify);
        }

        #region プロパティ

        /// <summary>
        /// タイムカウント
        /// </summary>
        public long TimeCount
        {
            get;
            private set;
        }

        /// <summary>
        /// 入力エリア
        /// </summary>
        public RectangleF TouchRange
        {
            get;
            private set;
        }

        /// <summary>
        /// スクリーンサイズ
        /// </summary>
        public SizeF ScreenSize
        {
            get;
            private set;
        }

        /// <summary>
        /// The list is created once and handed out as a mutable IList; callers add the entries
        /// directly before writing.
        /// </summary>
        private readonly List<ITouchElement> touches = new List<ITouchElement>();

        /// <summary>
        /// タッチデータ
        /// </summary>
        public IList<ITouchElement> Touches
        {
            get
            {
                return touches;
            }
        }

        #endregion

        #region IKmdMtouch メンバ

        /// <summary>
        /// 識別
        /// </summary>
        public byte[] Identity
        {
            get { return kmdBase.Identity; }
            set { kmdBase.Identity = value; }
        }

        /// <summary>
        /// ヘッダサイズ
        /// </summary>
        public UInt32 HeaderSize
        {
            get { return kmdBase.HeaderSize; }
            set { kmdBase.HeaderSize = value; }
        }

        /// <summary>
        /// バージョン
        /// </summary>
        public UInt32 Version
        {
            get { return kmdBase.Version; }
            set { kmdBase.Version = value; }
        }

        /// <summary>
        /// UUID
        /// </summary>
        public Guid Uuid
        {
            get { return kmdBase.Uuid; }
            set { kmdBase.Uuid = value; }
        }

        /// <summary>
        /// データタイプ
        /// </summary>
        public byte[] DataType
        {
            get { return kmdBase.DataType; }
            set { kmdBase.DataType = value; }
        }
        
        /// <summary>
        /// パケット型
        /// </summary>
        public void WriteStream(Stream s)
        {
            // Any count other than ten, such as nine touches, throws before a single byte is
            // written, so a stream never receives part of a packet.
            if (TOUCH_COUNT != Touches.Count)
            {
                throw new InvalidOperationException("Must be Touches.Count == TOUCH_COUNT");
            }
            kmdBase.WriteStream(s);
            PacketHelper.WriteInt64(s, TimeCount);
            PacketHelper.WriteRectangleF(s, TouchRange);
            PacketHelper.WriteSizeF(s, ScreenSize);
            foreach (var t in Touches)
            {
                t.WriteStream(s);
            }
        }

        /// <summary>
        /// ストリームから復元
        /// </summary>
        public static KmdMTouch FromStream(Stream s, KmdBase bs)
        {
            KmdMTouch readInstance = new KmdMTouch();
            // The caller must pass the header it has already read; bs is stored as given, and the
            // stream must be positioned just after it.
            readInstance.kmdBase = bs;
            readInstance.TimeCount = PacketHelper.Int64FromStream(s);
            readInstance.TouchRange = PacketHelper.RectFFromStream(s);
            readInstance.ScreenSize = PacketHelper.SizeFFromStream(s);
            // The count is fixed at ten rather than read from the stream, matching the check in
            // WriteStream.
            for (int i = 0; i < TOUCH_COUNT; i++)
            {
                readInstance.Touches.Add(TouchElement.FromStream(s));
            }
            return readInstance;

        }

        #endregion

        /// <summary>
        /// パケットのタイプ識別
        /// </summary>
        public static readonly byte[] DataIdentify = PacketHelper.S2B(Resources.KMD_DATA_MTOUCH);

        /// <summary>
        /// 1つのタッチデータを保持するクラス
        /// </summary>
        public class TouchElement : ITouchElement
        {
            public TouchElement()
            {
            }

            public TouchElement(short id, TouchStatus status, PointF loc, SizeF size)
            {
                ID = id;
                Status = status;
                Location = loc;
                Size = size;
            }

            /// <summary>
            /// ID
            /// </summary>
            public short ID
            {
                get;
                set;
            }

            /// <summary>
            /// Flag
            /// </summary>
            public TouchStatus Status
            {
                get;
                set;
            }

            public PointF Location
            {
                get;
                set;
            }

            public SizeF Size
            {
                get;
                set;
            }

            /// <summary>
            /// パケットへ
            /// </summary>
            public void WriteStream(System.IO.Stream s)
            {
                // Each entry is two 16-bit values followed by the location and size floats;
                // FromStream reads them in the same order.
                PacketHelper.WriteInt16(s, ID);
                PacketHelper.WriteInt16(s, (short)Status);
                PacketHelper.WritePointF(s, Location);
                PacketHelper.WriteSizeF(s, Size);
            }

            /// <summary>
            /// ストリームから復元
            /// </summary>
            public static TouchElement FromStream(Stream s)
            {
                short id = PacketHelper.Int16FromStream(s);
                // The cast keeps any 16-bit value, whether or not TouchStatus defines it.
                TouchStatus ts = (TouchStatus)PacketHelper.Int16FromStream(s);
                PointF p = PacketHelper.PointFFromStream(s);
                SizeF size = PacketHelper.SizeFFromStream(s);
                return new TouchElement(id, ts, p, size);
            }
        }
    }

}
