/*
 * Holds fixed hardware addresses and one length value for temperature correction as int constants
 * in a single static class, so every caller shares the same values. Because they are const, C#
 * copies each value into the compiled code of every caller, so changing one here takes effect only
 * after the code that uses it is rebuilt.
 */
namespace Correction.Service.Model
{
    public static class TemperatureConstants
    {
        public const int C_TEMPERATURE_COEFS_ADDR = 0x2C000000;// 修正接口3.5升级FPGA后地址变更

        public const int C_TEMPERATURE_SWITSH_ADDR = 0x20001F9; //温度修正开关

        public const int C_TEMPERATURE_FLAGBIT_SETUP_ADDR = 0x3D000032;//上发

        public const int C_TEMPERATURE_FLAGBIT_SETUP_ONE_ADDR = 0x06000200; //上发的第一个标志取消

        public const int C_TEMPERATURE_FLAGBIT_SETUP_TWO_ADDR = 0x0600034E; //上发的第二个标志取消

        public const int C_TEMPERATURE_FLAGBIT_WELD_ADDR = 0x1000011;//写入信号量

        public const int C_TEMPERATURE_COEFS_WELD_ADDR = 0x10000A8;//写入是否写入flash确认

        public const int C_TEMPERATURE_CLEANONE_ADDR = 0x1000008;//写入清除

        public const int C_TEMPERATURE_CLEANTWO_ADDR = 0x1000006;

        public const int C_TEMPERATURE_STARTORSTOP_ADDR = 0x1000075;//开始停止检测

        public const int C_TEMPERATURE_ERASE_ADDR = 0x10000A9;//擦除

        public const int C_TEMPERATURE_LENGTH = 1; //根据文档，先进行1个相关的地址写入操作。

    }
}
