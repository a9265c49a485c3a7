/*
 * Declares one operation that sends correction switch settings for a display on a named port;
 * every switch is a nullable bool, so a caller may pass null.
 */
using Nova.LCT.GigabitSystem.Common;

namespace Nova.LCT.GigabitSystem.UI.Service
{
    public interface ICorrectionSwitchService
    { 
        /// <summary>
        /// 发送开关数据
        /// </summary>
        /// <returns></returns>
        bool WriteSwitch(string selectedPortName, ILEDDisplayInfo LEDDisplayInfo,bool? isEnableCorrection, bool? isBright,
           bool? isLowlum, bool? isTemperaturEnable);
    }
}
