using System;
using System.Collections.Generic;
using System.Net;
using System.Drawing;
using System.IO;
using System.Threading;
using Quasalia.Komado.KomadoCore.Communication;

namespace Quasalia.Komado.KomadoCore {
    /// <summary>
    /// イベント処理の呼出元を識別する為に使用される列挙型
    /// </summary>
    public enum CallbackCause {
        /// <summary>
        /// 接続に成功した
        /// </summary>
        CompleteConnection,

        /// <summary>
        /// 最初のイメージリクエストを受信した
        /// </summary>
        FirstRequest,

        /// <summary>
        /// ディスプレイの解像度が変更された
        /// </summary>
        DisplayChanged,

        /// <summary>
        /// 切断可能
        /// </summary>
        PrepareDisconnect,

        /// <summary>
        /// 全てのクライアントが切断された処理の前
        /// 切断(KomadoCore::DisconnectAll)が呼び出された場合を除く
        /// </summary>        
        DisconnectedAllClients,

        /// <summary>
        /// いずれかのクライアントが切断された処理の後
        /// </summary>
        DisconnectedAny,

        /// <summary>
        /// 画面のキャプチャに失敗した
        /// </summary>
        ErrorCapture,

        /// <summary>
        /// 接続に失敗した
        /// </summary>
        ErrorConnection,

        /// <summary>
        /// エラーコードにマッチしないエラーが発生した
        /// </summary>
        ErrorNoDefined
    }

    /// <summary>
    /// クライアントの接続状態がかわったことを示すコールバック
    /// </summary>
    public enum ClientCallbackCause {
        /// <summary>
        /// Connection-state change reported for a single client.
        /// </summary>
        Connected,
        Disocnnected
    }

    /// <summary>
    /// 送受信する画像を圧縮する方式の列挙型
    /// </summary>
    public enum CodecKind {
        /// <summary>
        /// 非圧縮
        /// </summary>
        RAW = 1,

        /// <summary>
        /// PNG圧縮
        /// </summary>
        PNG = 2,

        /// <summary>
        /// JPG圧縮
        /// </summary>
        JPG = 3,

        /// <summary>
        /// RGB 565(Otof 5/6/5, 計16bit)
        /// </summary>
        RGB565 = 4
    }

    /// <summary>
    /// Kmdデータパケットの中から
    /// 固定文字列によって判別されるパケットを区別する為の
    /// 列挙型
    /// </summary>
    public enum FixedPacketType {
        /// <summary>
        /// 解釈できな下位パケット項目
        /// </summary>
        Undefined,

        /// <summary>
        /// 名前解決のパケット
        /// </summary>
        NameResolution,

        /// <summary>
        /// データ制御系
        /// </summary>
        Data,
    }

    /// <summary>
    /// ビーコンによる検出に失敗した時の原因
    /// </summary>
    public enum BeaconErrorCause {
        /// <summary>
        /// タイムアウト
        /// </summary>
        Timeout,

        /// <summary>
        /// 例外発生
        /// </summary>
        RiseException,
    }

    /// <summary>
    /// アンテナ通信において、Udp(Class2 Limited Broadcast)のパケットの種別
    /// </summary>
    public enum UdpPacketKind {
        /// <summary>
        /// 問い合わせ
        /// </summary>
        Yell,

        /// <summary>
        /// レスポンス
        /// </summary>
        Replay,
    }
}

namespace Quasalia.Komado.KomadoCore.Communication {
    /// <summary>
    /// 1P機、2P機を区別する為の列挙型
    /// </summary>
    public enum KomadoType {
        /// <summary>
        /// 1P機でも2P機でもない
        /// </summary>
        Other = 0,

        /// <summary>
        /// 1P機
        /// </summary>
        Komado1 = 1,

        /// <summary>
        /// 2P機
        /// </summary>
        Komado2 = 2,
    }

    /// <summary>
    /// コマンドの種類
    /// </summary>
    public enum CommandKind {
        /// <summary>
        /// 画像の取得を要求する
        /// </summary>
        Get,

        /// <summary>
        /// Notification sent by the other side.
        /// </summary>
        Notify,

        /// <summary>
        /// データパケットを含む
        /// </summary>
        Packet,

        /// <summary>
        /// バージョン情報を送信する
        /// タッチ情報を含む
        /// </summary>
        Hello,
    }

    /// <summary>
    /// カーソルの状態を示す
    /// </summary>
    public enum CursorState {
        /// <summary>
        /// 転送先の矩形内にカーソルがある
        /// </summary>
        InRange = 1,

        /// <summary>
        /// 転送先の矩形外にカーソルがある
        /// </summary>
        OutRange = 2
    }

    /// <summary>
    /// カーソルの描画方法と、種別を示す
    /// </summary>
    [Flags]
    public enum CursorImageKind : uint {
        /// <summary>
        /// PNGのみ
        /// </summary>
        PngOnly = 0x1,

        /// <summary>
        /// マスクのみ
        /// </summary>
        MaskOnly = 0x2,

        /// <summary>
        /// マスクとPNGの併用
        /// </summary>
        Both = 0x3,

        /// <summary>
        /// アニメーションカーソル
        /// PNGのみ
        /// </summary>
        PngVariable = 0x4,

        /// <summary>
        /// カーソルを隠す
        /// </summary>
        Hidden = 0x8000_0000,
    }

    /// <summary>
    /// 送られたError ID
    /// </summary>
    public enum KmdErrorCode {
        /// <summary>
        /// The value groups by hundreds and thousands suggest kinds of error, but only these exact
        /// values are defined.
        /// </summary>
        NoError = 0,
        FailedCommandParse = 1,
        UndefinedCommand = 2,
        UnknownVersion = 3,
        UnknownCodec = 4,
        InvalidImageRectangle = 5,
        IncorrectKeyCode = 1_01,
        DisconnectReqeust = 2_01,
        FailedToGetImage = 10_01,
        UdpOverImage = 20_01,
        OtherError = 10_001,
    }

    /// <summary>
    /// Kmdコンテナに格納されてくるデータの種類を区別するID
    /// </summary>
    public enum PacketDataKind {
        /// <summary>
        /// 格納されているデータを識別できない
        /// この場合はコンテナのデータ部を解釈してはならない。
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Image packets, with the number telling the formats apart.
        /// </summary>
        Image1 = 1,
        Image2 = 2,
        Image3 = 3,
        Error = 4,
        /// <summary>
        /// カーソル情報
        /// </summary>
        Cursor = 5,
        /// <summary>
        /// コンテナパケット本身
        /// コンテナパケットの送信に失敗したときに、別のデータとして送られてくる事がある
        /// </summary>
        Container = 6,
        /// <summary>
        /// 送達確認要求
        /// </summary>
        RetransmissionReq = 7,
        /// <summary>
        /// フラグメントされた画像データ
        /// </summary>
        FragmentsImage = 8,
        /// <summary>
        /// 接続相手の情報
        /// </summary>
        HostInformation = 9,
        /// <summary>
        /// マルチタッチ情報
        /// </summary>
        MToutch = 10,
        /// <summary>
        /// タッチ情報
        /// </summary>
        TouchInformation = 11,
        /// <summary>
        /// キーボード情報
        /// </summary>
        Keyboard = 12,
    }

    /// <summary>
    /// ホストのOSを区別する為の列挙
    /// </summary>
    public enum HostOS : uint {
        /// <summary>
        /// No host OS was given.
        /// </summary>
        Undefined = 0,
        Windows = 1,
    }

    /// <summary>
    /// クライアントデバイスのプラットフォームを区別する列挙型
    /// </summary>
    public enum Platform {
        /// <summary>
        /// The platform was not given.
        /// </summary>
        Undefined = 0,
        Other = 1,
        Android = 2,
        iOS = 3,
    }
}

namespace Quasalia.Komado.KomadoCore {
    /// <summary>
    /// アンテナの構成要素であるKomadoCoreの拡張機能の、
    /// 送信側機能のインターフェイス層
    /// </summary>
    public interface IAntennaSender {
        /// <summary>
        /// 指定した領域を指定してコネクションを確立する
        /// </summary>
        /// <param name="capturePosition">キャプチャする画面解像度と一致する仮想画面座標領域の指定</param>
        /// <param name="force">強制接続するか否か</param>
        void Connect(AttachedRectangle capturePosition, bool force);

        /// <summary>
        /// 全ての接続をを切る
        /// </summary>
        void Disconnect();

        /// <summary>
        /// システムのサスペンド動作を行った後に、このメソッドを呼び出すこと
        /// </summary>
        void SystemSuspend();

        /// <summary>
        /// システムのレジュームが終わった後にこのメソッドを実装すること
        /// </summary>
        void SystemResume();

        /// <summary>
        /// 通知を受けた後に、ディスプレイと設定の状態をKomadoWhat向けに変形して
        /// 転送可能な状態に保持するEnumDisplaySettingsを用いて
        /// データを保持する
        /// </summary>
        void ChangeDisplaySetting();

        /// <summary>
        /// 通信を終了させ、インスタンスを解放する
        /// </summary>
        void Close();

        /// <summary>
        /// 送信中なら真を返す
        /// </summary>
        bool IsRunning();

        /// <summary>
        /// キャッシュしているイメージを消去する
        /// </summary>
        void ClearCache();

        /// <summary>
        /// Komadoが送信する領域に指定された矩形
        /// </summary>
        AttachedRectangle SourcePosition { get; }

        /// <summary>
        /// 再転送までの連続送信回数
        /// 大きな値を設定しても無視される
        /// </summary>
        int Quality { get; set; }

        /// <summary>
        /// True while at least one connection is open.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Addresses of the devices currently connected.
        /// </summary>
        IList<System.Net.IPAddress> ConnectingRemoteAddresses { get; }

        /// <summary>
        /// アンテナからの通知用イベントメソッド
        /// </summary>
        event KomadoCallbackHandler CallbackEvent;

        /// <summary>
        /// The interval between captures.
        /// </summary>
        int CaptureInterval { get; set; }

        /// <summary>
        /// Called when the device configuration changes.
        /// </summary>
        void OnDeviceChange();
    }

    /// <summary>
    /// アンテナからの通知を受け取るイベントハンドラ
    /// </summary>
    /// <param name="args">通知内容</param>
    public delegate void KomadoCallbackHandler(KomadoCallbackEventArgs args);

    /// <summary>
    /// 画像が送られてきたコールバック
    /// sender で送元のアンテナのに対して画像を要求できる
    /// </summary>
    public delegate void ReceiverImageHandler(object sender, Stream image, Rectangle imageRect, Rectangle displayRect);

    /// <summary>
    /// kmd受信用の接続先の通知する為のイベントハンドラ
    /// </summary>
    /// <param name="sender">受信したアンテナ</param>
    /// <param name="args">付加情報</param>
    public delegate void ReceiverKomadoEventHandler(object sender, KomadoClientEventArgs args, System.EventArgs additionArgs);

    /// <summary>
    /// Kmdの受信動作を行うアンテナに与える
    /// </summary>
    public interface IAntennaReceiver {
        /// <summary>
        /// 接続する
        /// </summary>
        /// <param name="address">送信側のIPアドレス</param>
        void Connect(IPAddress address);

        /// <summary>
        /// 切断し、Receiverを開放する
        /// </summary>
        void Close();

        /// <summary>
        /// 接続中ならば真を、切断中なら偽を示す
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// 要求領域と圧縮フォーマットを指定して画像を要求する
        /// </summary>
        /// <param name="rect">要求領域</param>
        /// <param name="codec">圧縮フォーマット</param>
        void RequireImage(Rectangle rect, CodecKind codec, bool isWhole);

        /// <summary>
        /// 接続して画像を受け取った際に送られる
        /// </summary>
        event ReceiverImageHandler ReceiverImageEvent;

        /// <summary>
        /// 相手から通知を受けた時のイベント
        /// </summary>
        event ReceiverKomadoEventHandler ReceiverEvent;
    }

    /// <summary>
    /// 端末のビーコン機能用のインタフェース
    /// </summary>
    public interface IBeacon {
        /// <summary>
        /// ビーコンの発信を開始する
        /// </summary>
        void Start(int timeout);

        /// <summary>
        /// ビーコンを一時停止する
        /// </summary>
        void Stop();

        /// <summary>
        /// ビーコンを終了し、開放する
        /// </summary>
        void Shutdown();

        /// <summary>
        /// ビーコンの処理を一時的に止める
        /// </summary>
        void Pause();

        /// <summary>
        /// ビーコンの処理を再開する
        /// </summary>
        void Resume();

        /// <summary>
        /// 接続可能な端末を検出したときに呼び出されるイベントメソッド
        /// </summary>
        event FoundPointHandler FoundEvent;
    }

    /// <summary>
    /// 接続可能な端末が見つかった時のイベント
    /// ビーコンクラスのFoundEventを参照
    /// </summary>
    public delegate void FoundPointHandler(KomadoPoint kmdPoint);

    /// <summary>
    /// Called when finding devices through the beacon fails, with the cause and the exception if
    /// there is one.
    /// </summary>
    public delegate void FoundPointErrorHandler(BeaconErrorCause cause, Exception e);
}

namespace Quasalia.Komado.KomadoCore {
    /// <summary>
    /// Gets display information, changes resolution and controls capture through the hardware
    /// driver.
    /// </summary>
    public interface IDisplayManager {
        /// <summary>
        /// ディスプレイの情報を一覧を取得する
        /// </summary>
        /// <returns>ディスプレイ情報の一覧</returns>
        IList<Display> EnumerateDisplayInfo();

        /// <summary>
        /// ディスプレイのハードウェアレベルで解像度を変更する
        /// </summary>
        /// <param name="display">ハードウェアデバイス名</param>
        /// <returns>本メソッドが変更に成功した場合は、本メソッドが適応した値が返る。変更に失敗した場合はnullが返る。</returns>
        Resolution ChangeResolution(Display display, AttachedRectangle attachedRectangle);

        /// <summary>
        /// ハードウェアドライバを使用して取り込みを開始する
        /// </summary>
        bool AttachKomadoVideo();

        /// <summary>
        /// ハードウェアドライバの取り込みを終了させる
        /// </summary>
        bool DetachKomadoVideo();

        /// <summary>
        /// ハードウェアドライバによる取り込みが可能な状態なら真を返す
        /// </summary>
        bool IsAvailableKomadoVideo { get; }

        /// <summary>
        /// The list of displays that are held.
        /// </summary>
        IList<Display> Displays { get; }
    }
    /// <summary>
    /// Manages input events such as touches coming from the client.
    /// </summary>
    public interface IClientEventManager {
        bool Start();
        void Stop();
        bool IsAvailable { get; }
        void ClearTouchBuffer();

        /// <summary>
        /// マルチタッチの実装
        /// </summary>
        IList<TouchImplementationKind> SupportedTouchImplementations { get; }
    }

    /// <summary>
    /// マルチタッチの実装を区別する為の列挙型
    /// </summary>
    public enum TouchImplementationKind {
        /// <summary>
        /// DLLとして提供されており、呼び出してマルチタッチイベントを発生させられる
        /// </summary>
        TouchInjectionAPI,

        /// <summary>
        /// ドライバとして提供され、
        /// DeviceIoControl経由でマルチタッチイベントを生成する
        /// </summary>
        KmdTouchDriver,
    }
}

namespace Quasalia.Komado.KomadoCore {
    /// <summary>
    /// Settings of this host that are used for connecting and for finding devices.
    /// </summary>
    public interface IKomadoProperties {
        Guid Uuid { get; }
        byte[] ProductCode { get; }
        string HostName { get; }
        bool IsNeedsPassword { get; }
        byte[] PasswordHash { get; }
        bool ValidateProductCode(Guid guid, byte[] productCode);
        AttachedRectangle AttachedRectangle { get; }

        Communication.TouchAvailability TouchAvailability { get; }
        Communication.TouchCapability TouchCapability { get; }
        Communication.TouchMode TouchStatus { get; }

        TouchImplementationKind TouchImplementation { get; }

        int TcpPort { get; }
        int UdpPort { get; }
        int MaxClients { get; }

        event ChangedKomadoPropertyEventHandler ChangedKomadoProperty;
    }
    public delegate void ChangedKomadoPropertyEventHandler(object sender, string propertyName);

    /// <summary>
    /// パケットの識別方法を差し替える為のインターフェイス
    /// </summary>
    public interface IPacketIdentifierCustomizer {
        /// <summary>
        /// Decides the packet type from the fixed identifier that starts at offset.
        /// </summary>
        FixedPacketType CheckFixedPacket(byte[] bytes, int offset);
        UdpPacketKind CheckNameResolvePacket(byte[] bytes, int offset);
        byte[] PacketYellID { get; }
        byte[] PacketReplayID { get; }
        byte[] PacketDataID { get; }
    }
}

namespace Quasalia.Komado.KomadoCore.Communication {
    /// <summary>
    /// A text command. ToBytes gives the line that CommandMaker.FromBytes can parse.
    /// </summary>
    public interface IKomadoCommand {
        CommandKind Kind { get; }
        int Version { get; }
        Guid Uuid { get; }

        byte[] ToBytes();
    }
    /// <summary>
    /// How a key code is to be interpreted.
    /// </summary>
    public enum KeyType : uint {
        Windows = 0x0,
    };

    /// <summary>
    /// キーの状態
    /// </summary>
    public enum KeyState : uint {
        /// <summary>
        /// 下
        /// </summary>
        Down                = 0x0000,

        /// <summary>
        /// 上
        /// </summary>
        Up                  = 0x8000,

        /// <summary>
        /// 押したまま
        /// </summary>
        DownContinue        = 0x4000,

        /// <summary>
        /// クリック
        /// </summary>
        SingleClick = 0x0001,

        /// <summary>
        /// ダブルクリック
        /// </summary>
        DoubleClick = 0x0002,

        /// <summary>
        /// トリプルクリック
        /// </summary>
        TripleClick = 0x0003,

        /// <summary>
        /// 4連クリック
        /// </summary>
        QuadrupleClick = 0x0004,
    }


    /// <summary>
    /// Touchの可用性
    /// </summary>
    public enum TouchAvailability : uint {
        /// <summary>
        /// 無効
        /// </summary>
        Unavailable,
        /// <summary>
        /// ミラー
        /// </summary>
        Mirror,
        /// <summary>
        /// 拡張
        /// </summary>
        Expand,
    }

    /// <summary>
    /// Touchの能力
    /// </summary>
    public enum TouchCapability : uint {
        /// <summary>
        /// 無効
        /// </summary>
        Unavailable,

        /// <summary>
        /// シングルタッチ
        /// </summary>
        SingleTouch,

        /// <summary>
        /// マルチタッチ
        /// </summary>
        MultiTouch,
    }

    /// <summary>
    /// Touchの状態
    /// </summary>
    public enum TouchMode : uint {
        /// <summary>
        /// タッチ無効、その他原因
        /// </summary>
        TouchUnavailableCauseOther = 0,

        /// <summary>
        /// タッチ無効、クライアントがこの機能をサポートしない
        /// </summary>
        TouchUnavailableCauseNotSupport = 1,

        /// <summary>
        /// 映像取り込みモードによるタッチ無効
        /// </summary>
        TouchUnavailableCauseMirrorMode = 2,

        /// <summary>
        /// 映像取り込みモードによるタッチ無効
        /// </summary>
        TouchUnavailableCauseExpandMode = 3,

        /// <summary>
        /// タッチ有効
        /// </summary>
        TouchAvailable = 4,
    }

    /// <summary>
    /// How images are sent, either normally or in bursts.
    /// </summary>
    public enum TransferMode : uint {
        Normal = 0,
        Burst = 1,
    }

    /// <summary>
    /// Holds one piece of a data block that has been split up. Offset, Size and TotalSize describe
    /// where the piece sits within the whole.
    /// </summary>
    public interface IContainerPacket : IKmdDataPacket {
        byte[] CountainerDataIdentity { get; set; }

        Int64 SequenceIndex { get; set; }

        Int64 SequenceCount { get; set; }

        Int64 Size { get; set; }

        Int64 TotalSize { get; set; }

        Int64 Offset { get; set; }

        Int64 SerialNumber { get; set; }

        UInt32 RequestID { get; set; }

    }

    /// <summary>
    /// Kmdカーソルパケットのインターフェイス
    /// </summary>
    public interface ICursorPacket : IKmdDataPacket {
        Int64 CursorID { get; set; }
        Rectangle TransferRect { get; set; }
        CursorState State { get; set; }
        CursorImageKind ImageKind { get; set; }
        Size MaskSize { get; set; }
        UInt32 ImageSize { get; set; }
        UInt32 MaskImageSize { get; set; }
    }

    /// <summary>
    /// フラグメント化された画像情報を有するパケットのインターフェイス
    /// </summary>
    interface IFragmentImageHeader {
        Rectangle TransferRect { get; set; }
        Size RealSize { get; set; }
        UInt32 ImageSize { get; set; }
        void WriteStream(Stream s);
    }

    /// <summary>
    /// KmdDeviceインフォメーションパケットのインターフェイス
    /// </summary>
    public interface IKmdDeviceInformation : IKmdDataPacket {
        String Name { get; set; }
        UInt32 VersionMajorOfHost { get; set; }
        UInt32 VersionMinorOfHost { get; set; }
        UInt32 VersionBuildOfHost { get; set; }
        UInt32 VersionReleaseOfHost { get; set; }
        HostOS HostOS { get; set; }
        UInt32 VersionMajorOfHostOS { get; set; }
        UInt32 VersionMinorOfHostOS { get; set; }
        UInt32 VersionBuildOfHostOS { get; set; }
    }

    /// <summary>
    /// Kmdの共通したパケットのインターフェイス
    /// </summary>
    public interface IKmdDataPacket {
        /// <summary>
        /// 識別記号
        /// </summary>
        byte[] Identity { get; set; }

        /// <summary>
        /// ヘッダの大きさ
        /// </summary>
        uint HeaderSize { get; set; }

        /// <summary>
        /// プロトコルのバージョン
        /// </summary>
        uint Version { get; set; }

        /// <summary>
        /// 端末を識別するUUID
        /// </summary>
        Guid Uuid { get; set; }

        /// <summary>
        /// データ種別ID
        /// </summary>
        byte[] DataType { get; set; }

        /// <summary>
        /// 状態をストリームインスタンスに書き込む
        /// </summary>
        void WriteStream(Stream s);
    }

    /// <summary>
    /// キーボードイベントのインターフェイス
    /// </summary>
    public interface IKmdKeyboardPacket : IKmdDataPacket {
        long TimeCount { get; }
        KeyType KeyType { get; }
        uint Reserved { get; }
        uint KeyCode { get; }
        KeyState KeyState { get; }
    }
    /// <summary>
    /// Kmdマルチタッチ情報パケットのインターフェイス
    /// </summary>
    public interface IKmdMTouchPacket : IKmdDataPacket {
        long TimeCount { get; }
        RectangleF TouchRange { get; }
        SizeF ScreenSize { get; }
        IList<ITouchElement> Touches { get; }
    }

    /// <summary>
    /// KmdTcpのエラーパケットを管理するパケットのインタフェース
    /// </summary>
    public interface IKmdTcpErrorPacket : IKmdDataPacket {
        /// <summary>
        /// メインのエラーコード
        /// </summary>
        KmdErrorCode Error1 {
            get;
            set;
        }

        /// <summary>
        /// エラーの追加情報
        /// </summary>
        UInt32 Error2 { get; set; }
    }

    /// <summary>
    ///  フラグメント化されたKmd画像データをもつパケットのインターフェイス
    /// </summary>
    public interface IKmdTcpFragmentImagePacket : IKmdDataPacket {
        UInt32 RequestID { get; set; }
        CodecKind CodecID { get; set; }
        Rectangle ScreenRect { get; set; }
        Rectangle TransferRect { get; set; }
        Rectangle OriginalRect { get; set; }
        Rectangle ViewRect { get; set; }
        UInt32 BlockCount { get; set; }
    }

    /// <summary>
    /// Kmd画像データをもつパケットのインターフェイス
    /// </summary>
    public interface IKmdTcpImagePacket : IKmdDataPacket {
        UInt32 FrameID { get; set; }
        CodecKind CodecID { get; set; }
        Rectangle TransferRect { get; set; }
        UInt32 ColorDepth { get; set; }
        UInt32 ImageSize { get; set; }
        Size ScreenSize { get; set; }
    }

    /// <summary>
    /// Image packet for protocol version 3 and later.
    /// </summary>
    public interface IKmdTcpImagePacketVer3 : IKmdDataPacket {
        UInt32 RequestID { get; set; }
        CodecKind CodecID { get; set; }
        Rectangle ScreenRect { get; set; }
        Rectangle TransferRect { get; set; }
        Rectangle OriginalRect { get; set; }
        Rectangle ViewRect { get; set; }
        UInt32 ImageSize { get; set; }
    }

    public interface IKmdTcpImagePacketVer31 : IKmdTcpImagePacketVer3 {
        /// <summary>
        /// 転送モード、通常/バースト
        /// </summary>
        TransferMode TransferMode { get; set; }

        /// <summary>
        /// タッチモード
        /// </summary>
        TouchMode TouchMode { get; set; }
    }

    /// <summary>
    /// KmdタッチパケットVer2.7以降
    /// </summary>
    public interface IKmdTcpTouchInfo : IKmdDataPacket {
        /// <summary>
        /// 可用性
        /// </summary>
        TouchAvailability TouchAvailability { get; set; }

        /// <summary>
        /// タッチパネルの能力
        /// </summary>
        TouchCapability TouchCapability { get; set; }

        /// <summary>
        /// 現在のタッチパネルの状態
        /// </summary>
        TouchMode TouchStatus { get; set; }
    }
    /// <summary>
    /// IAMHEREパケットのインターフェイス
    /// </summary>
    public interface IKmdUdpIamHere : IKmdUdpPacket {
        /// <summary>
        /// パスワードが必要なら真
        /// </summary>
        bool IsNeedsPassword { get; set; }
    }
    /// <summary>
    /// UDPパケットのインターフェイス
    /// </summary>
    public interface IKmdUdpPacket {
        /// <summary>
        /// Tells whether this is a query or a response.
        /// </summary>
        UdpPacketKind KindIdentity { get; }
        byte[] Identity { get; set; }
        uint HeaderSize { get; set; }
        uint Version { get; set; }
        Guid Uuid { get; set; }
        string Name { get; set; }
        void WriteStream(Stream s);
    }
    /// <summary>
    /// リトライ要求してくるパケットのインターフェイス
    /// </summary>
    public interface IRetransmissionRequest : IKmdDataPacket {
        byte[] CountainerDataIdentity {
            get;
            set;
        }
        UInt32 ContainerID {
            get;
            set;
        }
        uint SequenceCount {
            get;
            set;
        }
    }

    /// <summary>
    /// One touch point within a multi-touch packet.
    /// </summary>
    public interface ITouchElement {
        Int16 ID { get; set; }
        TouchStatus Status { get; set; }
        PointF Location { get; set; }
        SizeF Size { get; set; }

        void WriteStream(Stream s);
    }

    /// <summary>
    /// タッチの状態
    /// </summary>
    public enum TouchStatus : short {
        /// <summary>
        /// 情報なし
        /// </summary>
        None    = 0,

        /// <summary>
        /// 画面を押した
        /// </summary>
        Down    = 1,

        /// <summary>
        /// 画面上を移動した
        /// </summary>
        Move    = 2,

        /// <summary>
        /// 画面から指を離した
        /// </summary>
        Up      = 3,
    };
}
