/*
 * Writes the correction switch flags as a read-modify-write on one switch byte. The current switch
 * data is read from the first scan board. It is combined with the four nullable flags through
 * CorrectionSwitchPackageDataGenerator, and the result goes out through the
 * temperature-coefficient service together with the whole display info.
 */
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.Log;
using Nova.LCT.Message.Client;
using Nova.Equipment.Protocol.TGProtocol;
using Nova.LCT.GigabitSystem.UI.Service;

namespace Nova.LCT.GigabitSystem.UI.Service
{
    /// <summary>
    /// 校正开关服务
    /// </summary>
    public class CorrectionSwitchService : ICorrectionSwitchService
    {
        protected ILCTServerBaseProxy proxy; // 在需要服务器交互的界面里，定义一个节点类型的成员变量保存传入的节点
        private AjustWithFirstCabinetTemperatureCoefsOfHWService temperatureCoefsOfHWService;
        /// <summary>
        /// 初始化服务
        /// </summary>
        /// <param name="proxy"></param>
        public CorrectionSwitchService(ILCTServerBaseProxy proxy)
        {
            this.proxy = proxy;
            // The helper service gets the same proxy, so reads and writes go through one server
            // connection.
            temperatureCoefsOfHWService = new AjustWithFirstCabinetTemperatureCoefsOfHWService(proxy);
        }

        /// <summary>
        /// 写入校正开关数据
        /// </summary>
        /// <param name="selectedPortName">端口名</param>
        /// <param name="LEDDisplayInfo">屏参</param>
        /// <param name="isEnableCorrection"></param>
        /// <param name="isBright"></param>
        /// <param name="isLowlum"></param>
        /// <param name="isTemperaturEnable"></param>
        /// <returns>true：写入成功，false：读取失败</returns>
        public bool WriteSwitch(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, bool? isEnableCorrection, bool? isBright, bool? isLowlum, bool? isTemperaturEnable)
        {
            LEDDisplayInfo.GetFirstScanBoardInList(out ScanBoardRegionInfo scanBoardInfo);
            var oriSwitchData = temperatureCoefsOfHWService.ReadSwitchData(selectedPortName, scanBoardInfo.SenderIndex, scanBoardInfo.PortIndex, scanBoardInfo.ConnectIndex);
            // If the original switch byte cannot be read, nothing is written and false is
            // returned. The merge always needs that base value.
            if (!oriSwitchData.HasValue)
            {
                SystemLogCtrl.Info("写入校正开关失败，读取原始开关信息失败。");
                return false;
            }
            var cmd = CorrectionSwitchPackageDataGenerator.GetByte(oriSwitchData.Value, isEnableCorrection, isBright, isLowlum, isTemperaturEnable);
            // Only the first board is read, but the merged byte is passed along with the full
            // display info; the helper's WriteSwitch decides where it is written.
            return temperatureCoefsOfHWService.WriteSwitch(selectedPortName, LEDDisplayInfo, cmd);
        }
    }
}
