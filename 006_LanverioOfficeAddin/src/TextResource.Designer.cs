namespace Lanverio.OfficeAddin {
    /// <summary>
    ///   一個強型別的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanverio.OfficeAddin.TextResource", typeof(TextResource).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   查詢類似 套用 的當地語系化字串。
        /// </summary>
        internal static string Apply {
            get {
                return ResourceManager.GetString("Apply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 下載次數必須介於 1 到 {0} 之間。 的當地語系化字串。
        /// </summary>
        internal static string MaxDownloadErrorMessage {
            get {
                return ResourceManager.GetString("MaxDownloadErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請輸入 0 到 {0} 之間的數字。 的當地語系化字串。
        /// </summary>
        internal static string MaxIntegerErrorMessage {
            get {
                return ResourceManager.GetString("MaxIntegerErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您沒有共享檔案的權限。 的當地語系化字串。
        /// </summary>
        internal static string NoSharePermission {
            get {
                return ResourceManager.GetString("NoSharePermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 {0} 需要伺服器版本 {1} 或以上，請聯絡系統管理員。 的當地語系化字串。
        /// </summary>
        internal static string NotSupportedMessage {
            get {
                return ResourceManager.GetString("NotSupportedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 您沒有此資料夾的寫入權限，請選擇其他資料夾。 的當地語系化字串。
        /// </summary>
        internal static string ReadOnlyFolderMessage {
            get {
                return ResourceManager.GetString("ReadOnlyFolderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請先將文件儲存至雲端，再建立共享連結。 的當地語系化字串。
        /// </summary>
        internal static string SaveFirstMessage {
            get {
                return ResourceManager.GetString("SaveFirstMessage", resourceCulture);
            }
        }
    }
}
