/*
 * Builds read and write request packages for scan boards from fixed register addresses. Each
 * 32-bit address is split into a high and a low 16-bit half. GetWritePackage picks a private
 * builder by PackageType and wraps the completion handler so that the caller's wait handle is set
 * after every completion. Every write builder ends in GetWriteData, which fixes the device type
 * and the timeout. Each package gets a numeric tag from one Random shared by all instances.
 */
using System;
using System.Threading;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.Message.Common;

namespace Nova.LCT.GigabitSystem.UI.Service
{
    /// <summary>
    /// 数据包生成器
    /// </summary>
    public class PackageGenerator
    {
        /// <summary>
        /// Static, so all generator instances draw their tags from the same sequence.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// The high half is 0x2C00 and the low half is 0. Reads start at this address; coefficient
        /// writes add their start offset to the high half.
        /// </summary>
        private static uint TemperatureCoefsAddress = 0x2C000000;
        /// <summary>
        /// Command writes use the high half 0x0100. The low-address fields below choose which
        /// command register receives the byte.
        /// </summary>
        private static uint CmdBaseAddress = 0x01000000;
        private static ushort ClearTemperatureLowAddress = 0x0008;
        private static ushort SaveToFlashTemperatureLowAddress = 0x0004;
        /// <summary>
        /// The switch register lives at high 0x0200, low 0x01F9. The same location is read as one
        /// byte and also written.
        /// </summary>
        private static uint SwitchBaseAddress = 0x02000000;
        private static ushort SwitchLowAddress = 0x01F9;
        /// <summary>
        /// Used only by the command-carrying coefficient write, together with the command base high
        /// half.
        /// </summary>
        private static ushort WriteTemperatureCoefsCmdLowAddress = 0xAA;
        private static ushort ReadToSdramAfterClear = 0x0006;

        /// <summary>
        /// 获取读取数据数据包的封包函数
        /// </summary>
        /// <param name="selectedPortName">串口号</param>
        /// <param name="scanBoardInfo">扫描板屏参</param>
        /// <returns></returns>
        public PackageRequestReadData GetReadDataPackage(string selectedPortName, ScanBoardRegionInfo scanBoardInfo, BeginPackageRequestEventHandler requestBeginCallback,
            CompletePackageRequestEventHandler callBack)
        {
            // This gives high 0x2C00. The cast to ushort keeps only the low 16 bits, which are 0
            // here.
            ushort addrHigh = (ushort)(TemperatureCoefsAddress >> 16);
            ushort addrLow = (ushort)TemperatureCoefsAddress;
            // Bytes to read equal pixels times bytes per pixel. The timeout grows with size: 250 *
            // singleAmount / 512, e.g. 64x64 pixels at 4 bytes per pixel gives 16384 bytes and
            // 8000.
            int singleAmount = scanBoardInfo.Width * scanBoardInfo.Height * RectTemperatureCoefs.PixBitLength;
            // The expected reply length equals singleAmount, so the device is asked for exactly
            // the whole coefficient block of the board.
            return new PackageRequestReadData(selectedPortName, 0xFE, scanBoardInfo.SenderIndex,
                (byte)DeviceTypes.SCANNER, scanBoardInfo.PortIndex, scanBoardInfo.ConnectIndex, addrHigh, addrLow, 0,
                250 * singleAmount / 512, GetNextID().ToString(), singleAmount, requestBeginCallback, callBack);
        }

        /// <summary>
        /// 获取读取开关命令数据包的封包函数
        /// </summary>
        /// <param name="selectedPortName">串口号</param>
        /// <param name="senderIndex">发送卡号</param>
        /// <param name="portIndex">端口号</param>
        /// <param name="scannerIndex">扫描口号</param>
        /// <returns></returns>
        public PackageRequestReadData GetReadSwitchCmdPackage(string selectedPortName, byte senderIndex, byte portIndex, ushort scannerIndex, BeginPackageRequestEventHandler beginRequestEvent, CompletePackageRequestEventHandler completeRequestEvent)
        {
            // The switch read asks for a single byte with a fixed 1000 timeout. Its low address
            // comes straight from SwitchLowAddress.
            ushort addrHigh = (ushort)(SwitchBaseAddress >> 16);
            return new PackageRequestReadData(selectedPortName, 0xFE, senderIndex, (byte)DeviceTypes.SCANNER, portIndex, scannerIndex, addrHigh, SwitchLowAddress, 0,
                       1000, GetNextID().ToString(), 1, beginRequestEvent, completeRequestEvent);
        }
        
        /// <summary>
        /// 获取特定类型的数据包
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        internal PackageRequestWriteData GetWritePackage(PackageType type, AutoResetEvent locker, string selectedPortName, byte senderIndex,
            byte portIndex, ushort scannerIndex, BeginPackageRequestEventHandler beginRequestEvent, CompletePackageRequestEventHandler completeRequestEvent, params object[] param)
        {
            // The caller's handler runs first and the locker is set afterwards, on success and
            // failure alike. completeRequestEvent must not be null: a null handler throws inside
            // the wrapper, and then the locker is never set.
            CompletePackageRequestEventHandler handler = new CompletePackageRequestEventHandler((sender, e) =>
            {
                completeRequestEvent(sender, e);
                locker.Set(); // 不管成功失败都发送信号
            });

            // Each type expects a fixed param layout. Switch needs a byte[] in param[0].
            // WriteTemperatureCoefs needs an int start address and then a byte[].
            // WriteTemperatureCoefsWithCmd needs a WriteTemperatureCoefsWithCmdParam. A wrong type
            // throws InvalidCastException.
            switch (type)
            {
                case PackageType.Switch:
                    return GetSwitchCmdPackage(selectedPortName, senderIndex, portIndex, scannerIndex, (byte[])param[0], beginRequestEvent, handler);
                case PackageType.Clear:
                    return GetClearCmdPackage(selectedPortName, senderIndex, portIndex, scannerIndex, beginRequestEvent, handler);
                case PackageType.SaveToFlash:
                    return GetSaveToFlashPackage(selectedPortName, senderIndex, portIndex, scannerIndex, beginRequestEvent, handler);
                case PackageType.WriteTemperatureCoefs:
                    return GetWriteTemperatureData(selectedPortName, senderIndex, portIndex, scannerIndex, (int)param[0], (byte[])param[1], beginRequestEvent, handler);
                case PackageType.WriteTemperatureCoefsWithCmd:
                    return GetWriteTemperatureDataWithCmd(selectedPortName, senderIndex, portIndex, scannerIndex, (WriteTemperatureCoefsWithCmdParam)param[0], beginRequestEvent, handler);
                case PackageType.ReadToSdramAfterClear:
                    return GetReadToSdramAfterClearCmdPackage(selectedPortName, senderIndex, portIndex, scannerIndex, beginRequestEvent, handler);
                default:
                    break;
            }
            // An unknown type gives null. The wrapped handler is then attached to nothing, so this
            // path never sets the locker.
            return null;
        }


        /// <summary>
        /// 读取已保存在Flash的温度校正系数到SDRAM命令
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="senderIndex"></param>
        /// <param name="portIndex"></param>
        /// <param name="scannerIndex"></param>
        /// <param name="beginRequestEvent"></param>
        /// <param name="completeRequestEvent"></param>
        /// <returns></returns>
        private PackageRequestWriteData GetReadToSdramAfterClearCmdPackage(string selectedPortName, byte senderIndex, byte portIndex,
            ushort scannerIndex, BeginPackageRequestEventHandler beginRequestEvent, CompletePackageRequestEventHandler completeRequestEvent)
        {
            ushort addrHigh = (ushort)(CmdBaseAddress >> 16);
            // This builder, Clear and SaveToFlash all send the same one-byte payload; only the low
            // command address tells them apart.
            byte[] cmd = new byte[] { 0x05 };
            return GetWriteData(selectedPortName, senderIndex, portIndex, scannerIndex, addrHigh, ReadToSdramAfterClear,
                cmd, beginRequestEvent, completeRequestEvent);
        }

        /// <summary>
        /// 生成写入温度校正系数的数据包
        /// </summary>
        /// <param name="selectedPortName">串口号</param>
        /// <param name="param">带命令的温度校正系数参数</param>
        /// <param name="requestBeginCallback"></param>
        /// <param name="writeCallBack"></param>
        /// <returns></returns>
        private PackageRequestWriteData GetWriteTemperatureDataWithCmd(string selectedPortName, byte senderIndex, byte portIndex, ushort scannerIndex, WriteTemperatureCoefsWithCmdParam param,
            BeginPackageRequestEventHandler requestBeginCallback, CompletePackageRequestEventHandler writeCallBack)
        {
            ushort addrHigh = (ushort)(CmdBaseAddress >> 16);
            // The payload bytes come from param.ToData() and are written at high 0x0100, low
            // 0x00AA.
            return GetWriteData(selectedPortName, senderIndex, portIndex, scannerIndex, addrHigh, WriteTemperatureCoefsCmdLowAddress, param.ToData(), requestBeginCallback, writeCallBack);
        }

        /// <summary>
        /// 生成写入温度校正系数的数据包
        /// </summary>
        /// <param name="selectedPortName">串口号</param>
        /// <param name="startAddr">起始地址</param>
        /// <param name="data">全部的字节数组</param>
        /// <param name="requestBeginCallback"></param>
        /// <param name="writeCallBack"></param>
        /// <returns></returns>
        private PackageRequestWriteData GetWriteTemperatureData(string selectedPortName, byte senderIndex, byte portIndex, ushort scannerIndex, int startAddr, byte[] data,
            BeginPackageRequestEventHandler requestBeginCallback, CompletePackageRequestEventHandler writeCallBack)
        {
            // The offset's high half is added to the base high half, and its low half becomes the
            // low address. For example, startAddr 0x00012000 gives high 0x2C01 and low 0x2000. No
            // carry is needed because the base's low half is 0.
            ushort addrHigh = (ushort)((TemperatureCoefsAddress >> 16) + (startAddr >> 16));
            ushort addrLow = (ushort)startAddr;
            return GetWriteData(selectedPortName, senderIndex, portIndex, scannerIndex, addrHigh, addrLow, data, requestBeginCallback, writeCallBack);
        }

        /// <summary>
        /// 生成清除温度校正系数的数据包
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="senderIndex"></param>
        /// <param name="portIndex"></param>
        /// <param name="scannerIndex"></param>
        /// <param name="beginRequestEvent"></param>
        /// <param name="completeRequestEvent"></param>
        private PackageRequestWriteData GetClearCmdPackage(string selectedPortName, byte senderIndex, byte portIndex, ushort scannerIndex, BeginPackageRequestEventHandler beginRequestEvent, CompletePackageRequestEventHandler completeRequestEvent)
        {
            ushort addrHigh = (ushort)(CmdBaseAddress >> 16);
            byte[] cmd = new byte[] { 0x05 };
            // The one byte is written to low address 0x0008 under the command base.
            return GetWriteData(selectedPortName, senderIndex, portIndex, scannerIndex, addrHigh, ClearTemperatureLowAddress,
                cmd, beginRequestEvent, completeRequestEvent);
        }

        /// <summary>
        /// 生成开关命令数据包
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="senderIndex"></param>
        /// <param name="portIndex"></param>
        /// <param name="scannerIndex"></param>
        /// <param name="data">开关数据</param>
        private PackageRequestWriteData GetSwitchCmdPackage(string selectedPortName, byte senderIndex, byte portIndex, ushort scannerIndex, byte[] data, BeginPackageRequestEventHandler beginRequestEvent, CompletePackageRequestEventHandler completeRequestEvent)
        {
            ushort addrHigh = (ushort)(SwitchBaseAddress >> 16);
            // The caller's switch bytes are written as given to the same register that
            // GetReadSwitchCmdPackage reads.
            return GetWriteData(selectedPortName, senderIndex, portIndex, scannerIndex, addrHigh, SwitchLowAddress,
                data, beginRequestEvent, completeRequestEvent);
        }

        /// <summary>
        /// 生成保存芯片Flash的命令帧
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="senderIndex"></param>
        /// <param name="portIndex"></param>
        /// <param name="scannerIndex"></param>
        private PackageRequestWriteData GetSaveToFlashPackage(string selectedPortName, byte senderIndex, byte portIndex, ushort scannerIndex, BeginPackageRequestEventHandler beginRequestEvent, CompletePackageRequestEventHandler completeRequestEvent)
        {

            ushort addrHigh = (ushort)(CmdBaseAddress >> 16);
            byte[] cmd = new byte[] { 0x05 };
            // The one byte is written to low address 0x0004 under the command base.
            return GetWriteData(selectedPortName, senderIndex, portIndex, scannerIndex, addrHigh, SaveToFlashTemperatureLowAddress,
                cmd, beginRequestEvent, completeRequestEvent);

        }

        /// <summary>
        /// 获取产生写数据请求对象
        /// </summary>
        /// <param name="selectedPortName">连接端口名</param>
        /// <param name="senderIndex">发送卡号</param>
        /// <param name="portIndex">端口号</param>
        /// <param name="scannerIndex">扫描口号</param>
        /// <param name="highAddress">起始地址的高16bit</param>
        /// <param name="lowAddress">起始地址的低16bit</param>
        /// <param name="data">写入的数据buffer</param>
        /// <param name="beginRequestEvent">请求发送开始时回调</param>
        /// <param name="completeRequestEvent">请求发送完成后回调</param>
        /// <returns></returns>
        private PackageRequestWriteData GetWriteData(string selectedPortName, byte senderIndex, byte portIndex, ushort scannerIndex, ushort highAddress, ushort lowAddress,
            byte[] data, BeginPackageRequestEventHandler beginRequestEvent, CompletePackageRequestEventHandler completeRequestEvent)
        {
            // Every write uses the fixed timeout 10000 and the device type SCANNER. The length is
            // taken from data.Length, so a null buffer throws NullReferenceException here.
            return new PackageRequestWriteData(selectedPortName, 0xFE, senderIndex,
                                        (byte)DeviceTypes.SCANNER, portIndex, scannerIndex,
                                        highAddress, lowAddress, 0, 10000,
                                        GetNextID().ToString(), false, data, data.Length, beginRequestEvent, completeRequestEvent);
        }

        private int GetNextID()
        {
            // Returns a value from 0 to 99999. It becomes the string tag that callers use to find
            // the reply for their package.
            return random.Next(100000);
        }
    }
}
