/*
 * Treats a package as successful only when packing reported no error, the reply was received and
 * the acknowledgement code is zero.
 */
using Nova.IO.Port;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.UI.Extensions
{
    public static class PackageBaseExtensions
    {
        public static bool IsSuccess(this PackageBase package)
        {
            return package.PackResult == PackageResults.NONE
                && package.CommResult == CommResults.RECV_OK
                && package.AckCode == 0
;
        }
    }
}
