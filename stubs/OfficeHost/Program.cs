// Stand-in for the Office hosts (Outlook, Word, Excel, PowerPoint): loads an add-in's module as the host does and lets a person use it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace Lanverio.Stubs.OfficeHost
{
    internal static class Program
    {
        private const string Usage = "Usage: OfficeHost outlook|word|excel|powerpoint <add-in dll> [--version 16.0] [files...]"
            + "\n       OfficeHost register|unregister <add-in dll>";

        [STAThread]
        private static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            if (args.Length < 2)
            {
                Console.Error.WriteLine(Usage);
                return 1;
            }
            Application.ThreadException += (s, e) => Console.Error.WriteLine(e.Exception);
            string mode = args[0].ToLowerInvariant();
            string addinPath = Path.GetFullPath(args[1]);
            string[] rest = args.Skip(2).ToArray();
            switch (mode)
            {
                case "outlook":
                    return OutlookHost.Run(addinPath, rest);
                case "word":
                case "excel":
                case "powerpoint":
                    return DocumentHost.Run(mode, addinPath, rest);
                case "register":
                    return Register(addinPath, typeof(ComRegisterFunctionAttribute));
                case "unregister":
                    return Register(addinPath, typeof(ComUnregisterFunctionAttribute));
            }
            Console.Error.WriteLine(Usage);
            return 1;
        }

        /// <summary>Takes "--version X" out of args (default 16.0) and returns it.</summary>
        public static string TakeVersion(ref string[] args)
        {
            int i = Array.IndexOf(args, "--version");
            if (i < 0 || i + 1 >= args.Length)
            {
                return "16.0";
            }
            string version = args[i + 1];
            args = args.Where((a, j) => j != i && j != i + 1).ToArray();
            return version;
        }

        /// <summary>Loads the add-in assembly from its path and returns its add-in module's type.</summary>
        private static Type ModuleType(string addinPath)
        {
            Assembly assembly = Assembly.LoadFrom(addinPath);
            return assembly.GetTypes().First(t => typeof(ADXAddinModule).IsAssignableFrom(t) && !t.IsAbstract);
        }

        /// <summary>Creates the add-in's module, as the host does.</summary>
        public static ADXAddinModule CreateModule(string addinPath)
        {
            return (ADXAddinModule)Activator.CreateInstance(ModuleType(addinPath));
        }

        /// <summary>
        /// Does regasm's part for the installer: calls the module type's method marked with the
        /// attribute (ComRegisterFunction or ComUnregisterFunction), with that type.
        /// </summary>
        private static int Register(string addinPath, Type attribute)
        {
            Type type = ModuleType(addinPath);
            type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
                .First(m => m.IsDefined(attribute, false)).Invoke(null, new object[] { type });
            return 0;
        }

        /// <summary>Runs an add-in handler as the host does: an exception it throws is reported, not fatal.</summary>
        public static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }
}
