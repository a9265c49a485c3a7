using System.Collections.Concurrent;
using System.IO.Ports;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.UI.Service
{
    /// <summary>
    /// 封装dll提供的接口
    /// </summary>
    internal class NativeMethod
    {
        /// <summary>
        /// 导出冷态文件
        /// </summary>
        /// <param name="iFileNameLength"></param>
        /// <param name="pFileNamePtr"></param>
        /// <param name="iCabinetIDLength"></param>
        /// <param name="pCabinetIDPtr"></param>
        /// <param name="iRGTBit"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <param name="pDataPtr"></param>
        /// <returns></returns>
        [DllImport("OperateColdHotFile.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern unsafe int exportColdFile(int iFileNameLength, string pFileNamePtr, int iCabinetIDLength, byte* pCabinetIDPtr,
            int iRGTBit, int iRow, int iCol, byte* pDataPtr);

        /// <summary>
        /// 获取文件信息
        /// </summary>
        /// <param name="iFileNameLength"></param>
        /// <param name="pFileNamePtr"></param>
        /// <param name="iCabinetIDLength"></param>
        /// <param name="iRGTBit"></param>
        /// <param name="iRow"></param>
        /// <param name="iCol"></param>
        /// <returns></returns>
        [DllImport("OperateColdHotFile.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern unsafe int getFileInfo(int iFileNameLength, string pFileNamePtr, int* iCabinetIDLength,
            int* iRGTBit, int* iRow, int* iCol);

        /// <summary>
        /// 导入冷态文件
        /// </summary>
        /// <param name="iFileNameLength"></param>
        /// <param name="pFileNamePtr"></param>
        /// <param name="pCabinetIDPtr"></param>
        /// <param name="pDataPtr"></param>
        /// <returns></returns>
        [DllImport("OperateColdHotFile.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern unsafe int importColdFile(int iFileNameLength, string pFileNamePtr, byte* pCabinetIDPtr,
            byte* pDataPtr);
    }
}
