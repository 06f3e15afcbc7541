// Stand-in for the Office hosts (Outlook, Word, Excel, PowerPoint): loads an add-in's module as the host does and lets a person use it.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using AddinExpress.MSO;

namespace Lanverio.Stubs.OfficeHost
{
    internal static class Program
    {
        private const string Usage = "Usage: OfficeHost outlook|word|excel|powerpoint <add-in dll> [--version 16.0] [files...]";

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

        /// <summary>Loads the add-in assembly from its path and creates its add-in module, as the host does.</summary>
        public static ADXAddinModule CreateModule(string addinPath)
        {
            Assembly assembly = Assembly.LoadFrom(addinPath);
            Type type = assembly.GetTypes().First(t => typeof(ADXAddinModule).IsAssignableFrom(t) && !t.IsAbstract);
            return (ADXAddinModule)Activator.CreateInstance(type);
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
