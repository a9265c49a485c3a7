namespace Nova.LCT.GigabitSystem.UI.Service
{
    /// <summary>
    /// Kinds of packet sent to the correction hardware, one per service operation;
    /// WriteTemperatureCoefsWithCmd is for the newer command-based protocol and CoefsErase erases
    /// flash before a device upgrade.
    /// </summary>
    public enum PackageType
    {
        /// <summary>
        /// 写入修正开关
        /// </summary>
        Switch, 
        /// <summary>
        /// 清除系数
        /// </summary>
        Clear, 
        /// <summary>
        /// 将修正系数保存到flash
        /// </summary>
        SaveToFlash, 
 
        /// <summary>
        /// 发送修正系数
        /// </summary>
        WriteTemperatureCoefs,
        /// <summary>
        /// 发送修正系数，使用命令，国内最新协议
        /// </summary>
        WriteTemperatureCoefsWithCmd,
        /// <summary>
        /// 读取发送系数
        /// </summary>
        ReadToSdramAfterClear, 
        /// <summary>
        /// 升级器件，擦除flash
        /// </summary>
        CoefsErase
    }
}
