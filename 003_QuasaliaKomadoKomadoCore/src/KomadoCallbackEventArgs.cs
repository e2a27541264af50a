using System;
using System.Net;

namespace Quasalia.Komado.KomadoCore
{
    /// <summary>
    /// KomadoCallbackをイベントで行った時の引数となるクラス
    /// </summary>
    public class KomadoCallbackEventArgs : EventArgs
    {
        /// <summary>
        /// 新しいインスタンスの作成
        /// </summary>
        /// <param name="success">処理の正常終了か（成功か）</param>
        /// <param name="cause">処理の理由</param>
        /// <param name="message">処理がエラー時に原因を説明するメッセージ</param>
        /// <param name="peerAddress">接続している相手先のアドレス</param>
        /// <param name="clientName">接続している相手先の名前</param>
        /// <param name="extended">補完データ</param>
        public KomadoCallbackEventArgs(bool success, CallbackCause cause, string message, IPAddress peerAddress, string clientName = null, object extended = null)
        {
            // Every value except Cancel is fixed here; handlers can read them but only Cancel is
            // writable.
            Success = success;
            Cause = cause;
            CauseMessage = message;
            PeerAddress = peerAddress;
            ClientName = clientName;
            // Cancel always starts false, so a handler must set it explicitly to stop the
            // operation.
            Cancel = false;
            Extended = extended;
        }
        /// <summary>
        /// 処理の正常終了か（成功か）
        /// </summary>
        public bool Success { get; private set; }
        /// <summary>
        /// 処理の理由
        /// </summary>
        public CallbackCause Cause { get; private set; }
        /// <summary>
        /// 処理がエラー時に原因を説明するメッセージ
        /// </summary>
        public String CauseMessage { get; private set; }
        /// <summary>
        /// 接続している相手先のアドレス
        /// </summary>
        public IPAddress PeerAddress { get; private set; }
        /// <summary>
        /// 接続している相手先の名前
        /// </summary>
        public String ClientName { get; private set; }
        /// <summary>
        /// 補完データ
        /// </summary>
        public Object Extended { get; private set; }
        /// <summary>
        /// 処理を継続するかどうか
        /// </summary>
        public Boolean Cancel { get; set; }
    }
}
