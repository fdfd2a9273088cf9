namespace BraviTor.Properties {
    using System;
    
    
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定した ResGen
    // を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BraviTor.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        
        /// <summary>
        ///   RalraLixIcon に類似した型 System.Drawing.Icon のローカライズされたリソースを検索します。
        /// </summary>
        internal static System.Drawing.Icon RalraLixIcon {
            get {
                object obj = ResourceManager.GetObject("RalraLixIcon", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string ID_LABEL_001 {
            get {
                return ResourceManager.GetString("ID_LABEL_001", resourceCulture);
            }
        }
        
        internal static string ID_LABEL_002 {
            get {
                return ResourceManager.GetString("ID_LABEL_002", resourceCulture);
            }
        }
        
        internal static string ID_LABEL_003 {
            get {
                return ResourceManager.GetString("ID_LABEL_003", resourceCulture);
            }
        }
        
        internal static string ID_LABEL_004 {
            get {
                return ResourceManager.GetString("ID_LABEL_004", resourceCulture);
            }
        }
        
        internal static string ID_LABEL_005 {
            get {
                return ResourceManager.GetString("ID_LABEL_005", resourceCulture);
            }
        }
        
        internal static string ID_LABEL_006 {
            get {
                return ResourceManager.GetString("ID_LABEL_006", resourceCulture);
            }
        }
        
        internal static string ID_LABEL_007 {
            get {
                return ResourceManager.GetString("ID_LABEL_007", resourceCulture);
            }
        }
        
        internal static string BUTTON_LABEL_001 {
            get {
                return ResourceManager.GetString("BUTTON_LABEL_001", resourceCulture);
            }
        }
        
        internal static string LIST_LABEL_001 {
            get {
                return ResourceManager.GetString("LIST_LABEL_001", resourceCulture);
            }
        }
        
        internal static string LIST_LABEL_002 {
            get {
                return ResourceManager.GetString("LIST_LABEL_002", resourceCulture);
            }
        }
        
        internal static string LIST_LABEL_003 {
            get {
                return ResourceManager.GetString("LIST_LABEL_003", resourceCulture);
            }
        }
        
        internal static string LIST_LABEL_004 {
            get {
                return ResourceManager.GetString("LIST_LABEL_004", resourceCulture);
            }
        }
        
        internal static string UPDATE_LABEL_001 {
            get {
                return ResourceManager.GetString("UPDATE_LABEL_001", resourceCulture);
            }
        }
        
        internal static string DIALOG_TEXT_001 {
            get {
                return ResourceManager.GetString("DIALOG_TEXT_001", resourceCulture);
            }
        }
        
        internal static string DIALOG_TEXT_002 {
            get {
                return ResourceManager.GetString("DIALOG_TEXT_002", resourceCulture);
            }
        }
        
        internal static string DIALOG_TEXT_003 {
            get {
                return ResourceManager.GetString("DIALOG_TEXT_003", resourceCulture);
            }
        }
        
        internal static string IDMSG_001 {
            get {
                return ResourceManager.GetString("IDMSG_001", resourceCulture);
            }
        }
        
        internal static string IDMSG_002 {
            get {
                return ResourceManager.GetString("IDMSG_002", resourceCulture);
            }
        }
        
        internal static string IDMSG_003 {
            get {
                return ResourceManager.GetString("IDMSG_003", resourceCulture);
            }
        }
        
        internal static string IDMSG_004 {
            get {
                return ResourceManager.GetString("IDMSG_004", resourceCulture);
            }
        }
        
        internal static string IDMSG_005 {
            get {
                return ResourceManager.GetString("IDMSG_005", resourceCulture);
            }
        }
        
        internal static string IDMSG_006 {
            get {
                return ResourceManager.GetString("IDMSG_006", resourceCulture);
            }
        }
        
        internal static string IDMSG_007 {
            get {
                return ResourceManager.GetString("IDMSG_007", resourceCulture);
            }
        }
        
        internal static string IDMSG_008 {
            get {
                return ResourceManager.GetString("IDMSG_008", resourceCulture);
            }
        }
        
        internal static string IDMSG_009 {
            get {
                return ResourceManager.GetString("IDMSG_009", resourceCulture);
            }
        }
        
        internal static string IDMSG_010 {
            get {
                return ResourceManager.GetString("IDMSG_010", resourceCulture);
            }
        }
        
        internal static string IDMSG_011 {
            get {
                return ResourceManager.GetString("IDMSG_011", resourceCulture);
            }
        }
        
        internal static string IDMSG_012 {
            get {
                return ResourceManager.GetString("IDMSG_012", resourceCulture);
            }
        }
        
        internal static string IDMSG_013 {
            get {
                return ResourceManager.GetString("IDMSG_013", resourceCulture);
            }
        }
        
        internal static string IDMSG_014 {
            get {
                return ResourceManager.GetString("IDMSG_014", resourceCulture);
            }
        }
        
        internal static string IDMSG_015 {
            get {
                return ResourceManager.GetString("IDMSG_015", resourceCulture);
            }
        }
        
        internal static string IDMSG_016 {
            get {
                return ResourceManager.GetString("IDMSG_016", resourceCulture);
            }
        }
        
        internal static string IDMSG_017 {
            get {
                return ResourceManager.GetString("IDMSG_017", resourceCulture);
            }
        }
        
        internal static string IDMSG_018 {
            get {
                return ResourceManager.GetString("IDMSG_018", resourceCulture);
            }
        }
        
        internal static string IDMSG_019 {
            get {
                return ResourceManager.GetString("IDMSG_019", resourceCulture);
            }
        }
        
        internal static string IDMSG_020 {
            get {
                return ResourceManager.GetString("IDMSG_020", resourceCulture);
            }
        }
        
        internal static string IDMSG_021 {
            get {
                return ResourceManager.GetString("IDMSG_021", resourceCulture);
            }
        }
        
        internal static string IDMSG_022 {
            get {
                return ResourceManager.GetString("IDMSG_022", resourceCulture);
            }
        }
        
        internal static string IDMSG_023 {
            get {
                return ResourceManager.GetString("IDMSG_023", resourceCulture);
            }
        }
        
        internal static string IDMSG_024 {
            get {
                return ResourceManager.GetString("IDMSG_024", resourceCulture);
            }
        }
        
        internal static string IDSTR_COMMON_YES {
            get {
                return ResourceManager.GetString("IDSTR_COMMON_YES", resourceCulture);
            }
        }
        
        internal static string IDSTR_COMMON_CANCEL {
            get {
                return ResourceManager.GetString("IDSTR_COMMON_CANCEL", resourceCulture);
            }
        }
        
        internal static string IDSTR_COMMON_RALRALIX {
            get {
                return ResourceManager.GetString("IDSTR_COMMON_RALRALIX", resourceCulture);
            }
        }
        
        internal static string ttnv {
            get {
                return ResourceManager.GetString("ttnv", resourceCulture);
            }
        }
    }
}
