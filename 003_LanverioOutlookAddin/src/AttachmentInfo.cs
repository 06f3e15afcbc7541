/*
 * Holds an attachment's full path and file name, both set once by the constructor and read-only
 * afterwards.
 */
namespace Lanverio.OutlookAddin
{
    public class AttachmentInfo
    {
        public readonly string FullPath;
        public readonly string FileName;

        public AttachmentInfo(string fullPath, string fileName)
        {
            FullPath = fullPath;
            FileName = fileName;
        }
    }
}
