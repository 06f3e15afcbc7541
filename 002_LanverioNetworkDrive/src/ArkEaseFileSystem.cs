using DokanNet;
using Lanverio.LibCloud;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using FileAccess = DokanNet.FileAccess;

namespace Lanverio.ArkEaseFileSystem {

    /// <summary>
    /// The mounted drive's file system: the cloud's folders and files over WebDAV. A file opened for its
    /// data is copied to a local cache file; a changed one is uploaded when its handle is cleaned up.
    /// </summary>
    public class ArkEaseFileSystem : IDokanOperations {
        private const FileAccess DataAccess = FileAccess.ReadData | FileAccess.WriteData | FileAccess.AppendData | FileAccess.GenericRead | FileAccess.GenericWrite;
        private const FileAccess WriteAccess = FileAccess.WriteData | FileAccess.AppendData | FileAccess.GenericWrite;

        private readonly HBWebDAVAPI api;
        private readonly string cacheFolder = Path.Combine(Path.GetTempPath(), "LanverioNetworkDrive");

        private class Handle {
            public HBFileInfo Entry;
            public string Local;
            public FileStream Cache;
            public bool Changed;
        }

        /// <param name="unused">Program passes false; no caller gives it a meaning, so the file system needs none.</param>
        public ArkEaseFileSystem(string user, string password, string host, IWebProxy proxy, bool unused) {
            api = new HBWebDAVAPI(user, password, host, proxy);
            Directory.CreateDirectory(cacheFolder);
        }

        public NtStatus CreateFile(string fileName, FileAccess access, FileShare share, FileMode mode, FileOptions options, FileAttributes attributes, DokanFileInfo info) {
            bool truncate = mode == FileMode.Create || mode == FileMode.Truncate;
            string path = CloudPath(fileName);
            return Try(() => {
                HBFileInfo entry = Find(path);
                if (entry == null) {
                    if (mode == FileMode.Open || mode == FileMode.Truncate) {
                        return DokanResult.FileNotFound;
                    }
                    HBFileInfo parent = Find(path.Substring(0, path.LastIndexOf('/') + 1));
                    if (parent == null || !parent.IsDirectory) {
                        return DokanResult.PathNotFound;
                    }
                    if (!May(parent, info.IsDirectory ? 'K' : 'C')) {
                        return DokanResult.AccessDenied;
                    }
                    entry = new HBFileInfo { Name = path.Split('/').Last(), FullPath = path, LastModified = DateTime.Now, OcPermissions = "", IsDirectory = info.IsDirectory };
                    if (info.IsDirectory) {
                        api.CreateDir(path);
                    }
                    truncate = true;
                }
                else if (mode == FileMode.CreateNew) {
                    return DokanResult.FileExists;
                }
                else if (!entry.IsDirectory && (truncate || (access & WriteAccess) != 0) && !May(entry, 'W')) {
                    return DokanResult.AccessDenied;
                }
                info.IsDirectory = entry.IsDirectory;
                var handle = new Handle { Entry = entry };
                if (!entry.IsDirectory && (truncate || (access & DataAccess) != 0)) {
                    handle.Local = Path.Combine(cacheFolder, Guid.NewGuid().ToString("N"));
                    if (!truncate) {
                        api.Download(path, handle.Local);
                    }
                    handle.Cache = File.Open(handle.Local, truncate ? FileMode.Create : FileMode.Open, System.IO.FileAccess.ReadWrite);
                    handle.Changed = truncate;
                }
                info.Context = handle;
                return DokanResult.Success;
            }, DokanResult.FileNotFound);
        }

        public void Cleanup(string fileName, DokanFileInfo info) {
            var handle = (Handle)info.Context;
            handle?.Cache?.Dispose();
            Try(() => {
                if (info.DeleteOnClose) {
                    api.Delete(CloudPath(fileName));
                }
                else if (handle?.Changed == true) {
                    api.Upload(handle.Local, CloudPath(fileName));
                }
                return DokanResult.Success;
            }, DokanResult.FileNotFound);
        }

        public void CloseFile(string fileName, DokanFileInfo info) {
            var handle = (Handle)info.Context;
            if (handle?.Local != null) {
                handle.Cache.Dispose();
                File.Delete(handle.Local);
            }
            info.Context = null;
        }

        public NtStatus ReadFile(string fileName, byte[] buffer, out int bytesRead, long offset, DokanFileInfo info) {
            FileStream cache = ((Handle)info.Context).Cache;
            cache.Position = offset;
            bytesRead = cache.Read(buffer, 0, buffer.Length);
            return DokanResult.Success;
        }

        public NtStatus WriteFile(string fileName, byte[] buffer, out int bytesWritten, long offset, DokanFileInfo info) {
            var handle = (Handle)info.Context;
            handle.Cache.Position = offset;
            handle.Cache.Write(buffer, 0, buffer.Length);
            handle.Changed = true;
            bytesWritten = buffer.Length;
            return DokanResult.Success;
        }

        public NtStatus GetFileInformation(string fileName, out FileInformation fileInfo, DokanFileInfo info) {
            var handle = (Handle)info.Context;
            fileInfo = Information(handle.Entry);
            if (handle.Cache != null) {
                fileInfo.Length = handle.Cache.Length;
            }
            return DokanResult.Success;
        }

        public NtStatus FindFiles(string fileName, out IList<FileInformation> files, DokanFileInfo info) {
            IList<FileInformation> found = null;
            NtStatus status = Try(() => {
                found = ((List<HBFileInfo>)api.List(CloudPath(fileName)).Data).Select(Information).ToList();
                return DokanResult.Success;
            }, DokanResult.PathNotFound);
            files = found ?? new List<FileInformation>();
            return status;
        }

        public NtStatus DeleteFile(string fileName, DokanFileInfo info) {
            return May(((Handle)info.Context).Entry, 'D') ? DokanResult.Success : DokanResult.AccessDenied;
        }

        public NtStatus DeleteDirectory(string fileName, DokanFileInfo info) {
            if (fileName == "\\" || !May(((Handle)info.Context).Entry, 'D')) {
                return DokanResult.AccessDenied;
            }
            return Try(() => ((List<HBFileInfo>)api.List(CloudPath(fileName)).Data).Count > 0 ? DokanResult.DirectoryNotEmpty : DokanResult.Success, DokanResult.PathNotFound);
        }

        public NtStatus MoveFile(string oldName, string newName, bool replace, DokanFileInfo info) {
            string to = CloudPath(newName);
            return Try(() => {
                if (Find(to) != null) {
                    if (!replace) {
                        return DokanResult.FileExists;
                    }
                    api.Delete(to);
                }
                api.Move(CloudPath(oldName), to);
                return DokanResult.Success;
            }, DokanResult.PathNotFound);
        }

        /// <summary>
        /// Runs a cloud call: a missing path gives the status given, a refused write AccessDenied, any
        /// other failure Error (its message goes to the debug output).
        /// </summary>
        private static NtStatus Try(Func<NtStatus> call, NtStatus missing) {
            try {
                return call();
            }
            catch (PathException) {
                return missing;
            }
            catch (PermissionException) {
                return DokanResult.AccessDenied;
            }
            catch (Exception ex) {
                Debug.WriteLine($"ArkEaseFileSystem: {ex.Message}");
                return DokanResult.Error;
            }
        }

        private HBFileInfo Find(string path) {
            try {
                return (HBFileInfo)api.GetFolderInfo(path).Data;
            }
            catch (PathException) {
                return null;
            }
        }

        private static string CloudPath(string fileName) {
            return fileName.Replace('\\', '/');
        }

        private static bool May(HBFileInfo entry, char permission) {
            return entry.OcPermissions.IndexOf(permission) >= 0;
        }

        private static FileInformation Information(HBFileInfo entry) {
            return new FileInformation {
                FileName = entry.Name,
                Attributes = entry.IsDirectory ? FileAttributes.Directory : FileAttributes.Normal,
                LastWriteTime = entry.LastModified,
                Length = entry.Length,
            };
        }
    }
}
