using System.IO;

namespace Lanverio.LibCommon {
    /// <summary>
    /// The attachment behind the MAPIOBJECT that Outlook hands out: its data (PR_ATTACH_DATA_BIN)
    /// and its size in bytes (PR_ATTACH_SIZE).
    /// </summary>
    public interface IMAPIAttach {
        Stream OpenAttachDataBin();
        int AttachSize { get; }
    }
}
