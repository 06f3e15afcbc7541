// Stand-in for the DokanNet 1.x driver wrapper: the file-system calls and types the stand-in drive uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace DokanNet {

    /// <summary>
    /// DokanNet's interface declares further calls that this stub leaves out, such as
    /// FlushFileBuffers, SetFileAttributes and GetVolumeInformation.
    /// </summary>
    public interface IDokanOperations {
        NtStatus CreateFile(string fileName, FileAccess access, FileShare share, FileMode mode, FileOptions options, FileAttributes attributes, DokanFileInfo info);
        void Cleanup(string fileName, DokanFileInfo info);
        void CloseFile(string fileName, DokanFileInfo info);
        NtStatus ReadFile(string fileName, byte[] buffer, out int bytesRead, long offset, DokanFileInfo info);
        NtStatus WriteFile(string fileName, byte[] buffer, out int bytesWritten, long offset, DokanFileInfo info);
        NtStatus GetFileInformation(string fileName, out FileInformation fileInfo, DokanFileInfo info);
        NtStatus FindFiles(string fileName, out IList<FileInformation> files, DokanFileInfo info);
        NtStatus DeleteFile(string fileName, DokanFileInfo info);
        NtStatus DeleteDirectory(string fileName, DokanFileInfo info);
        NtStatus MoveFile(string oldName, string newName, bool replace, DokanFileInfo info);
    }

    [Flags]
    public enum FileAccess : long {
        ReadData = 1,
        WriteData = 1 << 1,
        AppendData = 1 << 2,
        ReadAttributes = 1 << 7,
        Delete = 1 << 16,
        GenericWrite = 1 << 30,
        GenericRead = 1L << 31,
    }

    public enum NtStatus : long {
        Success = 0,
        Unsuccessful = 0xC0000001,
        AccessDenied = 0xC0000022,
        ObjectNameNotFound = 0xC0000034,
        ObjectNameCollision = 0xC0000035,
        ObjectPathNotFound = 0xC000003A,
        FileIsADirectory = 0xC00000BA,
        DirectoryNotEmpty = 0xC0000101,
    }

    public static class DokanResult {
        public const NtStatus Success = NtStatus.Success;
        public const NtStatus Error = NtStatus.Unsuccessful;
        public const NtStatus AccessDenied = NtStatus.AccessDenied;
        public const NtStatus FileNotFound = NtStatus.ObjectNameNotFound;
        public const NtStatus PathNotFound = NtStatus.ObjectPathNotFound;
        public const NtStatus FileExists = NtStatus.ObjectNameCollision;
        public const NtStatus DirectoryNotEmpty = NtStatus.DirectoryNotEmpty;
    }

    public struct FileInformation {
        public string FileName { get; set; }
        public FileAttributes Attributes { get; set; }
        public DateTime? LastWriteTime { get; set; }
        public long Length { get; set; }
    }

    public sealed class DokanFileInfo {
        public object Context { get; set; }
        public bool IsDirectory { get; set; }
        public bool DeleteOnClose { get; set; }
    }

    [Flags]
    public enum DokanOptions : long {
        DebugMode = 1,
    }

    public class DokanException : Exception {
        public DokanException(string message) : base(message) { }
    }
}

namespace DokanNet.Logging {

    /// <summary>
    /// This interface is empty here, whereas DokanNet's logger interface declares methods for
    /// writing log messages.
    /// </summary>
    public interface ILogger { }
}
