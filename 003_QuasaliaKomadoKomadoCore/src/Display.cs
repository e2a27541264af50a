/*
 * Holds one display as a serializable snapshot: its device name, primary and Komado-video flags,
 * its placed rectangle on the desktop and the resolutions it supports. The constructor stores the
 * given objects as they are, and each getter hands back the same object. A new snapshot is built
 * on each enumeration rather than updating an old one, so identity across snapshots rests on
 * CompareSignature.
 */
using System;
using System.Collections.Generic;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// デスクトップに接続されているディスプレイ1台の情報
    /// </summary>
    [Serializable]
    public class Display
    {
        private string name;
        private bool isPrimary;
        private bool isKomadoVideo;
        private AttachedRectangle current;
        private IList<Resolution> resolutions;

        /// <summary>
        /// No argument is checked; the tests build a display with null for both the rectangle and
        /// the resolution list.
        /// </summary>
        public Display(string name, bool isPrimary, bool isKomadoVideo, AttachedRectangle current, IList<Resolution> resolutions)
        {
            this.name = name;
            this.isPrimary = isPrimary;
            this.isKomadoVideo = isKomadoVideo;
            this.current = current;
            this.resolutions = resolutions;
        }

        /// <summary>
        /// ハードウェアデバイス名 (例: \\.\DISPLAY1)
        /// </summary>
        public string Name { get { return this.name; } }
        /// <summary>
        /// プライマリディスプレイなら真
        /// </summary>
        public bool IsPrimary { get { return this.isPrimary; } }
        /// <summary>
        /// Komadoのビデオデバイスなら真
        /// </summary>
        public bool IsKomadoVideo { get { return this.isKomadoVideo; } }
        /// <summary>
        /// デスクトップ上の位置と現在の解像度
        /// </summary>
        public AttachedRectangle Current { get { return this.current; } }
        /// <summary>
        /// デバイスが対応する解像度の一覧
        /// </summary>
        public IList<Resolution> Resolutions { get { return this.resolutions; } }

        /// <summary>
        /// 同じデバイスを指していれば真
        /// </summary>
        public bool CompareSignature(Display other)
        {
            // Only the device name counts: a snapshot of \\.\DISPLAY2 taken before a resolution
            // change matches one taken after it, though position and size differ; null never
            // matches.
            return other != null && this.name == other.name;
        }
    }
}
