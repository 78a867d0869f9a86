// Stand-in for the design-time helper that part 001's Visual Studio designers create by its ProgID
// (ADXUtils.DTTools), an outside COM class of the product's installation: registered for COM (its
// ProgID and CLSID under the classes root), it is found by Globals.GetTypeFromProgID. It always
// refuses the licence query: IsRegistered answers -1, neither registered (0), in trial (1) nor
// expired (2). GetTypeName answers no type name, so the names it stands for stay hidden.
using System.Runtime.InteropServices;

namespace DTTools
{
    [ComVisible(true), Guid("3B8F0C52-6E1D-4F0A-9C2B-5A7D1E4F8B60"), ProgId("ADXUtils.DTTools")]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class DTTools
    {
        public int IsRegistered()
        {
            return -1;
        }

        public string GetTypeName(int index)
        {
            return string.Empty;
        }
    }
}
