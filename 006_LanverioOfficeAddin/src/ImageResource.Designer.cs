namespace Lanverio.OfficeAddin {
    /// <summary>
    ///   一個強型別的資源類別，用於查詢當地語系化的字串等等。
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ImageResource {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Lanverio.OfficeAddin.ImageResource", typeof(ImageResource).Assembly);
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
        ///   查詢類似 (圖示) 的 System.Drawing.Icon 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Icon ArkEaseOffice {
            get {
                return ((System.Drawing.Icon)(ResourceManager.GetObject("ArkEaseOffice", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   查詢類似 (點陣圖) 的 System.Drawing.Bitmap 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap open_16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("open_16x16", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   查詢類似 (點陣圖) 的 System.Drawing.Bitmap 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap open_64x64 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("open_64x64", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   查詢類似 (點陣圖) 的 System.Drawing.Bitmap 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap save_16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("save_16x16", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   查詢類似 (點陣圖) 的 System.Drawing.Bitmap 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap save_64x64 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("save_64x64", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   查詢類似 (點陣圖) 的 System.Drawing.Bitmap 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap share_16x16 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("share_16x16", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   查詢類似 (點陣圖) 的 System.Drawing.Bitmap 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap share_64x64 {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("share_64x64", resourceCulture)));
            }
        }
        
        /// <summary>
        ///   查詢類似 (點陣圖) 的 System.Drawing.Bitmap 類型當地語系化資源。
        /// </summary>
        internal static System.Drawing.Bitmap topbar {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("topbar", resourceCulture)));
            }
        }
    }
}
