using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Lanverio.OutlookAddin
{
    public partial class AddinModule
    {
        /// <summary>
        /// The explorer's window handle. Outlook's own windows give it through IOleWindow; a window
        /// hosted in this process gives it as an IWin32Window.
        /// </summary>
        private IntPtr GetOutlookWindowHandle(object explorer)
        {
            IWin32Window window = explorer as IWin32Window;
            if (window != null)
            {
                return window.Handle;
            }

            IntPtr handle;
            ((IOleWindow)explorer).GetWindow(out handle);
            return handle;
        }

        [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IOleWindow
        {
            void GetWindow(out IntPtr phwnd);
            void ContextSensitiveHelp([MarshalAs(UnmanagedType.Bool)] bool fEnterMode);
        }
    }
}
