// Stand-in for Add-in Express (AddinExpress.MSO): the add-in module, its events and registration; only the members this product calls.
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Win32;

namespace AddinExpress.MSO
{
    public delegate void ADXEvents_EventHandler(object sender, EventArgs e);
    public delegate void ADXSendMessage_EventHandler(object sender, ADXSendMessageEventArgs e);
    public delegate void ADXRibbonBeforeCreate_EventHandler(object sender, string ribbonId);

    [Flags]
    public enum ADXOfficeHostApp { ohaExcel = 1, ohaWord = 2, ohaOutlook = 4, ohaPowerPoint = 8 }

    public class ADXCancelEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class ADXSendMessageEventArgs : EventArgs
    {
        public ADXSendMessageEventArgs(int message, IntPtr wParam, IntPtr lParam)
        {
            Message = message;
            WParam = wParam;
            LParam = lParam;
        }

        public int Message { get; }
        public IntPtr WParam { get; }
        public IntPtr LParam { get; }
    }

    /// <summary>
    /// The add-in module that the host creates. The host sets HostApplication, calls Startup and
    /// Shutdown, and raises the application events through the event components in GetContainer().
    /// </summary>
    public class ADXAddinModule : Component
    {
        private Control messageWindow;

        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        public object HostApplication { get; set; }

        public string AddinName { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public event ADXEvents_EventHandler AddinInitialize;
        public event ADXEvents_EventHandler AddinStartupComplete;
        public event ADXEvents_EventHandler AddinBeginShutdown;
        public event ADXEvents_EventHandler AddinFinalize;
        public event ADXSendMessage_EventHandler OnSendMessage;
        public event ADXRibbonBeforeCreate_EventHandler OnRibbonBeforeCreate;
        public event EventHandler OnUnregister;

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>
        /// Posts the message to the add-in's own UI thread (the thread that called Startup), where
        /// OnSendMessage is raised; callable from any thread.
        /// </summary>
        public void SendMessage(int message, IntPtr wParam, IntPtr lParam)
        {
            messageWindow.BeginInvoke((MethodInvoker)delegate
            {
                OnSendMessage?.Invoke(this, new ADXSendMessageEventArgs(message, wParam, lParam));
            });
        }

        /// <summary>Host side: connects the module to the host as the host loads it.</summary>
        public void Startup(object hostApplication, string ribbonId)
        {
            messageWindow = new Control();
            // Reading the handle creates the window on this thread, where SendMessage's messages arrive.
            IntPtr handle = messageWindow.Handle;
            HostApplication = hostApplication;
            AddinInitialize?.Invoke(this, EventArgs.Empty);
            OnRibbonBeforeCreate?.Invoke(this, ribbonId);
            AddinStartupComplete?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Host side: disconnects the module as the host quits.</summary>
        public void Shutdown()
        {
            AddinBeginShutdown?.Invoke(this, EventArgs.Empty);
            AddinFinalize?.Invoke(this, EventArgs.Empty);
            UninstallControls();
        }

        /// <summary>Writes the host's add-in keys (HKCU\Software\Microsoft\Office\APP\Addins\PROGID).</summary>
        public static void ADXRegister(Type t)
        {
            var module = (ADXAddinModule)Activator.CreateInstance(t);
            foreach (string key in AddinKeys(t, module))
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(key))
                {
                    k.SetValue("FriendlyName", module.AddinName ?? t.FullName);
                    k.SetValue("Description", module.AddinName ?? t.FullName);
                    k.SetValue("LoadBehavior", 3);
                }
            }
        }

        /// <summary>Raises OnUnregister on a new module, then removes the keys that ADXRegister wrote.</summary>
        public static void ADXUnregister(Type t)
        {
            var module = (ADXAddinModule)Activator.CreateInstance(t);
            module.OnUnregister?.Invoke(module, EventArgs.Empty);
            foreach (string key in AddinKeys(t, module))
            {
                Registry.CurrentUser.DeleteSubKeyTree(key, false);
            }
        }

        private static string[] AddinKeys(Type t, ADXAddinModule module)
        {
            string progId = Marshal.GenerateProgIdForType(t);
            return Array.ConvertAll(
                Array.FindAll(new[] { ADXOfficeHostApp.ohaExcel, ADXOfficeHostApp.ohaWord, ADXOfficeHostApp.ohaOutlook, ADXOfficeHostApp.ohaPowerPoint },
                    app => (module.SupportedApps & app) != 0),
                app => @"Software\Microsoft\Office\" + app.ToString().Substring(3) + @"\Addins\" + progId);
        }
    }
}
