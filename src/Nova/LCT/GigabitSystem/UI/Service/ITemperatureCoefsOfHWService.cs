using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.UI.Model;

namespace Nova.LCT.GigabitSystem.UI.Service
{
    /// <summary>
    /// Hardware operations on temperature correction coefficients for one port and display; each
    /// bool reports whether the operation succeeded.
    /// </summary>
    public interface ITemperatureCoefsOfHWService
    {
        /// <summary>
        /// 读取修正板的修正系数
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="LEDDisplayInfo"></param>
        /// <returns></returns>
        RectTemperatureCoefs ReadCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo);
        /// <summary>
        /// 清除修正板的系数
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="LEDDisplayInfo"></param>
        /// <returns></returns>
        bool WriteClearCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo);
        /// <summary>
        /// 将通道全部上发sdram，等待下一步
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="LEDDisplayInfo"></param>
        /// <returns></returns>
        bool WriteSaveToFlash(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo);
        /// <summary>
        /// 升级器件擦除flash
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="LEDDisplayInfo"></param>
        /// <returns></returns>
        bool TemperatureCoefsErase(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo);
        /// <summary>
        /// 修正硬件的开关写入
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="LEDDisplayInfo"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        bool WriteSwitch(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, bool state);
        /// <summary>
        /// 写修正系数
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="LEDDisplayInfo"></param>
        /// <param name="coefs"></param>
        /// <returns></returns>
        bool WriteTemperatureCoefs(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo, RectTemperatureCoefs coefs);
        /// <summary>
        /// 国内3.5之后的系数上发
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        bool WriteTemperatureCoefsWithCmd(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo,
            WriteTemperatureCoefsWithCmdParam param);
        /// <summary>
        /// 获取修正系数开关
        /// </summary>
        /// <param name="selectedPortName"></param>
        /// <param name="LEDDisplayInfo"></param>
        /// <returns></returns>
        bool GetTemperatureCoefsSwitch(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo);
    }
}
