using Lanverio.LibCloud;

namespace Lanverio.LibCommon {
    /// <summary>
    /// What a DriveTreeView node stands for, and whether its children have been listed.
    /// </summary>
    public class NodeTag {
        public HBFileInfo FileInfo;
        public bool IsListed;

        public NodeTag(HBFileInfo fileInfo, bool isListed) {
            FileInfo = fileInfo;
            IsListed = isListed;
        }
    }
}
