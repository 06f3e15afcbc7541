// Stand-in for the DokanNet 1.x driver wrapper: Mount serves file requests typed on standard input as the mounted drive.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DokanNet.Logging;

namespace DokanNet {

    public static class Dokan {
        private const string Usage = "Requests: ls [path] | cat path | put localfile path | get path localfile | mkdir path | rm path | mv from to; a blank line unmounts.";

        /// <summary>
        /// Mounts the operations at a drive letter and serves the requests read from standard input, one a
        /// line, until a blank line or the end of input unmounts the drive.
        /// </summary>
        public static void Mount(this IDokanOperations operations, string mountPoint, DokanOptions mountOptions, int threadCount, ILogger logger = null) {
            // Only a drive letter passes this check, optionally followed by a colon and backslash,
            // whereas DokanNet also accepts a folder path as a mount point.
            if (!Regex.IsMatch(mountPoint ?? "", @"^[A-Za-z](:\\?)?$")) {
                throw new DokanException("Can't assign a drive letter or mount point");
            }
            // Only DebugMode among the options has any effect here, and threadCount and logger are
            // ignored, whereas DokanNet uses the thread count for its worker threads and passes
            // its messages to the logger.
            var drive = new Drive(operations, mountPoint[0], mountOptions.HasFlag(DokanOptions.DebugMode));
            Console.WriteLine($"{mountPoint[0]}: mounted. {Usage}");
            string line;
            // Requests here come from typed lines and are served one at a time on this thread. In
            // DokanNet, Mount blocks until the drive is unmounted, and the system's file requests
            // arrive on the driver's worker threads.
            while (!string.IsNullOrWhiteSpace(line = Console.ReadLine())) {
                string[] args = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>()
                    .Select(m => m.Groups[m.Groups[1].Success ? 1 : 2].Value).ToArray();
                try {
                    drive.Serve(args);
                }
                catch (Exception ex) {
                    Console.WriteLine($"error: {line.Trim()}: {ex.Message}");
                }
            }
            Console.WriteLine($"{mountPoint[0]}: unmounted.");
        }

        /// <summary>
        /// Turns each request into the calls the system makes: CreateFile, then the request's own calls,
        /// then Cleanup and CloseFile.
        /// </summary>
        private class Drive {
            private readonly IDokanOperations ops;
            private readonly char letter;
            private readonly bool debug;

            public Drive(IDokanOperations ops, char letter, bool debug) {
                this.ops = ops;
                this.letter = letter;
                this.debug = debug;
            }

            public void Serve(string[] args) {
                string Arg(int i) => i < args.Length ? args[i] : throw new ArgumentException(Usage);
                switch (args[0]) {
                    case "ls":
                        string folder = Path(args.Length > 1 ? args[1] : "\\");
                        Open(folder, FileAccess.ReadAttributes, FileMode.Open, false, info => {
                            IList<FileInformation> files;
                            if (info.IsDirectory) {
                                Check("FindFiles", folder, ops.FindFiles(folder, out files, info));
                            }
                            else {
                                Check("GetFileInformation", folder, ops.GetFileInformation(folder, out FileInformation file, info));
                                files = new[] { file };
                            }
                            foreach (var f in files) {
                                bool dir = f.Attributes.HasFlag(FileAttributes.Directory);
                                Console.WriteLine($"{(dir ? "d" : "-")} {f.Length,12} {f.LastWriteTime:yyyy-MM-dd HH:mm} {f.FileName}");
                            }
                        });
                        break;
                    case "cat":
                        Console.WriteLine(Encoding.UTF8.GetString(Read(Path(Arg(1)))));
                        break;
                    case "get":
                        File.WriteAllBytes(Arg(2), Read(Path(Arg(1))));
                        Console.WriteLine($"{Arg(2)}: copied out");
                        break;
                    case "put":
                        byte[] data = File.ReadAllBytes(Arg(1));
                        string target = Path(Arg(2));
                        Open(target, FileAccess.GenericWrite, FileMode.Create, false, info => {
                            for (int offset = 0; offset < data.Length; offset += 65536) {
                                byte[] chunk = new byte[Math.Min(65536, data.Length - offset)];
                                Buffer.BlockCopy(data, offset, chunk, 0, chunk.Length);
                                Check("WriteFile", target, ops.WriteFile(target, chunk, out int written, offset, info));
                            }
                        });
                        Console.WriteLine($"{target}: {data.Length} bytes written");
                        break;
                    case "mkdir":
                        Open(Path(Arg(1)), FileAccess.ReadAttributes, FileMode.CreateNew, true, info => { });
                        Console.WriteLine($"{Path(Arg(1))}: created");
                        break;
                    case "rm":
                        string name = Path(Arg(1));
                        Open(name, FileAccess.Delete, FileMode.Open, false, info => {
                            Check(info.IsDirectory ? "DeleteDirectory" : "DeleteFile", name,
                                info.IsDirectory ? ops.DeleteDirectory(name, info) : ops.DeleteFile(name, info));
                            info.DeleteOnClose = true;
                        });
                        Console.WriteLine($"{name}: deleted");
                        break;
                    case "mv":
                        string from = Path(Arg(1)), to = Path(Arg(2));
                        Open(from, FileAccess.Delete, FileMode.Open, false, info => Check("MoveFile", from, ops.MoveFile(from, to, false, info)));
                        Console.WriteLine($"{from} -> {to}: moved");
                        break;
                    default:
                        throw new ArgumentException(Usage);
                }
            }

            private byte[] Read(string name) {
                var data = new MemoryStream();
                Open(name, FileAccess.GenericRead, FileMode.Open, false, info => {
                    if (info.IsDirectory) {
                        throw new IOException(NtStatus.FileIsADirectory.ToString());
                    }
                    byte[] buffer = new byte[65536];
                    int read;
                    do {
                        Check("ReadFile", name, ops.ReadFile(name, buffer, out read, data.Length, info));
                        data.Write(buffer, 0, read);
                    } while (read > 0);
                });
                return data.ToArray();
            }

            private void Open(string name, FileAccess access, FileMode mode, bool directory, Action<DokanFileInfo> use) {
                var info = new DokanFileInfo { IsDirectory = directory };
                Check("CreateFile", name, ops.CreateFile(name, access, FileShare.ReadWrite, mode, FileOptions.None,
                    directory ? FileAttributes.Directory : FileAttributes.Normal, info));
                try {
                    use(info);
                }
                finally {
                    Log("Cleanup", name, null);
                    ops.Cleanup(name, info);
                    Log("CloseFile", name, null);
                    ops.CloseFile(name, info);
                }
            }

            private void Check(string call, string name, NtStatus status) {
                Log(call, name, status);
                if (status != NtStatus.Success) {
                    throw new IOException(status.ToString());
                }
            }

            private void Log(string call, string name, NtStatus? status) {
                if (debug) {
                    Trace.WriteLine($"DokanNet: {call}({name}){(status == null ? "" : " -> " + status)}");
                }
            }

            /// <summary>
            /// The drive's own form of a typed path: "\" and the path from the drive's root, with "\"
            /// between names; a leading "x:" of this drive is dropped.
            /// </summary>
            private string Path(string typed) {
                string path = typed.Replace('/', '\\');
                if (path.Length > 1 && path[1] == ':' && char.ToUpper(path[0]) == char.ToUpper(letter)) {
                    path = path.Substring(2);
                }
                return "\\" + path.Trim('\\');
            }
        }
    }
}
