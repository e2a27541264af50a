using System.Drawing;

namespace Quasalia.Komado.KomadoCore {
    /// <summary>
    /// 画像受信のイベントハンドラ
    /// </summary>
    /// <param name="image">受信した画像</param>
    /// <param name="imageRect">受信した画像データの矩形</param>
    /// <param name="displayRect">　画像を表示する矩形</param>
    public delegate void ReceiveImageHandler(
            Image image, Rectangle imageRect, Rectangle displayRect);

}
