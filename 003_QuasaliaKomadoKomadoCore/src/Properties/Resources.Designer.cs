namespace Quasalia.Komado.KomadoCore.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスと
    // ResGen または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Quasalia.Komado.KomadoCore.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての Resource Lookup
        ///   処理の現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string KMD_CONTAINER_ID {
            get {
                return ResourceManager.GetString("KMD_CONTAINER_ID", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_CONTAINER {
            get {
                return ResourceManager.GetString("KMD_DATA_CONTAINER", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_CURSOR {
            get {
                return ResourceManager.GetString("KMD_DATA_CURSOR", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_ERROR {
            get {
                return ResourceManager.GetString("KMD_DATA_ERROR", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_IMAGE {
            get {
                return ResourceManager.GetString("KMD_DATA_IMAGE", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_IMAGE2 {
            get {
                return ResourceManager.GetString("KMD_DATA_IMAGE2", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_IMAGE3 {
            get {
                return ResourceManager.GetString("KMD_DATA_IMAGE3", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_INFO {
            get {
                return ResourceManager.GetString("KMD_DATA_INFO", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_KBD {
            get {
                return ResourceManager.GetString("KMD_DATA_KBD", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_MTOUCH {
            get {
                return ResourceManager.GetString("KMD_DATA_MTOUCH", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_PREFIX {
            get {
                return ResourceManager.GetString("KMD_DATA_PREFIX", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_RETRANSMISSION_REQ {
            get {
                return ResourceManager.GetString("KMD_DATA_RETRANSMISSION_REQ", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_SPLIT_IMAGE {
            get {
                return ResourceManager.GetString("KMD_DATA_SPLIT_IMAGE", resourceCulture);
            }
        }
        
        internal static string KMD_DATA_TOUCH_INFO {
            get {
                return ResourceManager.GetString("KMD_DATA_TOUCH_INFO", resourceCulture);
            }
        }
        
        internal static string KMD_DEFAULT_TCP_PORT {
            get {
                return ResourceManager.GetString("KMD_DEFAULT_TCP_PORT", resourceCulture);
            }
        }
        
        internal static string KMD_DEFAULT_UDP_PORT {
            get {
                return ResourceManager.GetString("KMD_DEFAULT_UDP_PORT", resourceCulture);
            }
        }
        
        internal static string KMD_HEADER_ID {
            get {
                return ResourceManager.GetString("KMD_HEADER_ID", resourceCulture);
            }
        }
        
        internal static string KMD_MAJOR_VER {
            get {
                return ResourceManager.GetString("KMD_MAJOR_VER", resourceCulture);
            }
        }
        
        internal static string KMD_MINOTR_VER {
            get {
                return ResourceManager.GetString("KMD_MINOTR_VER", resourceCulture);
            }
        }
        
        internal static string KMD_NAME_RESOLVE_PREFIX {
            get {
                return ResourceManager.GetString("KMD_NAME_RESOLVE_PREFIX", resourceCulture);
            }
        }
        
        internal static string KMD_REPLY_ID {
            get {
                return ResourceManager.GetString("KMD_REPLY_ID", resourceCulture);
            }
        }
        
        internal static string KMD_YELL_ID {
            get {
                return ResourceManager.GetString("KMD_YELL_ID", resourceCulture);
            }
        }
        
        internal static string KMD_YELL_TIMEOUT {
            get {
                return ResourceManager.GetString("KMD_YELL_TIMEOUT", resourceCulture);
            }
        }
    }
}
