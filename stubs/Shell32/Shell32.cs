// Stand-in for the Shell32 interop assembly (Shell.Application folders): only the members this product names, so that it compiles.
// No shell object can be created here: Type.GetTypeFromProgID("Shell.Application") throws under Mono before these are reached.
namespace Shell32
{
    public interface FolderItems
    {
    }

    public interface Folder
    {
        FolderItems Items();
        void CopyHere(object vItem, object vOptions);
    }
}
