// Stand-in for COM's release call: there is no COM here, and the runtime's FinalReleaseComObject
// throws on any object that is not a COM object. Compiled into OutlookUtil, this class takes
// precedence over mscorlib's (warning CS0436).
namespace System.Runtime.InteropServices
{
    internal static class Marshal
    {
        /// <summary>Nothing holds a COM reference, so nothing is released: returns 0.</summary>
        public static int FinalReleaseComObject(object o)
        {
            if (o == null)
                throw new ArgumentNullException("o");
            return 0;
        }
    }
}
