namespace Lanverio.OutlookAddin {
    /// <summary>
    ///   一個強型別的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動利用 StronglyTypedResourceBuilder
    // 類別透過like ResGen 或 Visual Studio 這類工具自動產生。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後重新執行 ResGen
    // (以 /str 作為命令選項)，或重建 VS 專案。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class TextResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal TextResource() {
        }
        
        /// <summary>
        ///   傳回這個類別使用的快取的 ResourceManager 執行個體。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Lanverio.OutlookAddin.TextResource", typeof(TextResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   覆寫目前執行緒的 CurrentUICulture 屬性，對象是
        ///   使用這個強型別的資源類別的資源查閱。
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
        ///   查詢類似 {0} 個附件已成功上傳。 的當地語系化字串。
        /// </summary>
        internal static string AttachMessage {
            get {
                return ResourceManager.GetString("AttachMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 附件已成功上傳。 的當地語系化字串。
        /// </summary>
        internal static string AttachOneMessage {
            get {
                return ResourceManager.GetString("AttachOneMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 檢視附件狀態後才可關閉視窗。 的當地語系化字串。
        /// </summary>
        internal static string CloseMailItemMessage {
            get {
                return ResourceManager.GetString("CloseMailItemMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 檢視附件狀態後才可關閉資料夾。 的當地語系化字串。
        /// </summary>
        internal static string CloseStoreMessage {
            get {
                return ResourceManager.GetString("CloseStoreMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 複製成功。 的當地語系化字串。
        /// </summary>
        internal static string CopyingCompleteMessage {
            get {
                return ResourceManager.GetString("CopyingCompleteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 建立連結失敗! 的當地語系化字串。
        /// </summary>
        internal static string CreateLinkErrorMessage {
            get {
                return ResourceManager.GetString("CreateLinkErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請填寫大於 0 的數值 的當地語系化字串。
        /// </summary>
        internal static string ExpireDateErrorMessage {
            get {
                return ResourceManager.GetString("ExpireDateErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 檔案已存在，是否要覆蓋現存的檔案? 的當地語系化字串。
        /// </summary>
        internal static string FileExistsOverwriteMessage {
            get {
                return ResourceManager.GetString("FileExistsOverwriteMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請選擇檔案 的當地語系化字串。
        /// </summary>
        internal static string InsertFileDialogTitle {
            get {
                return ResourceManager.GetString("InsertFileDialogTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請填寫大於 0 的數值 的當地語系化字串。
        /// </summary>
        internal static string MaxDownloadErrorMessage {
            get {
                return ResourceManager.GetString("MaxDownloadErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請填寫正整數 的當地語系化字串。
        /// </summary>
        internal static string MaxIntegerErrorMessage {
            get {
                return ResourceManager.GetString("MaxIntegerErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請選擇要隱藏的附件。 的當地語系化字串。
        /// </summary>
        internal static string NoAttachmentSelectionMessage {
            get {
                return ResourceManager.GetString("NoAttachmentSelectionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 &quot;不限&quot; 的當地語系化字串。
        /// </summary>
        internal static string NoLimit {
            get {
                return ResourceManager.GetString("NoLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 &quot;無&quot; 的當地語系化字串。
        /// </summary>
        internal static string NoPassword {
            get {
                return ResourceManager.GetString("NoPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 ...超過240MB無法上傳資料夾，請改為個別檔案上傳。 的當地語系化字串。
        /// </summary>
        internal static string NotAllowUpload {
            get {
                return ResourceManager.GetString("NotAllowUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 連結密碼並未於郵件中顯示，稍後將另外傳送密碼信給您。 的當地語系化字串。
        /// </summary>
        internal static string NoticeLater {
            get {
                return ResourceManager.GetString("NoticeLater", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 有檔案正在上傳，請等待附件狀態完成後再傳送郵件。 的當地語系化字串。
        /// </summary>
        internal static string NotifyUploadMessage {
            get {
                return ResourceManager.GetString("NotifyUploadMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 檔案匣助理無法使用於唯讀的資料夾。 的當地語系化字串。
        /// </summary>
        internal static string ReadOnlyFolderMessage {
            get {
                return ResourceManager.GetString("ReadOnlyFolderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 請填寫連結密碼 的當地語系化字串。
        /// </summary>
        internal static string RequirePasswordErrorMessage {
            get {
                return ResourceManager.GetString("RequirePasswordErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   查詢類似 是否中斷複製? 的當地語系化字串。
        /// </summary>
        internal static string StopCopyingMessage {
            get {
                return ResourceManager.GetString("StopCopyingMessage", resourceCulture);
            }
        }
    }
}
