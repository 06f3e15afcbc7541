namespace Lanverio.OutlookAddin
{
    /// <summary>
    /// The add-in's code releases the Outlook objects it is handed with Marshal.ReleaseComObject.
    /// Inside this namespace that name finds this class, which releases an object only when it is a
    /// COM object, so that an Outlook whose objects are .NET objects is not refused.
    /// </summary>
    static class Marshal
    {
        public static int ReleaseComObject(object o)
        {
            return System.Runtime.InteropServices.Marshal.IsComObject(o) ? System.Runtime.InteropServices.Marshal.ReleaseComObject(o) : 0;
        }
    }
}
