// Stand-in for the screen description types of the control program (Nova.LCT.GigabitSystem.Common),
// which can't be had here: the members that the service calls.
using System.Collections.Generic;

namespace Nova.LCT.GigabitSystem.Common
{
    /// <summary>
    /// The screen: its receiving cards and the sending-card ports that drive them.
    /// </summary>
    public interface ILEDDisplayInfo
    {
        void GetFirstScanBoardInList(out ScanBoardRegionInfo scanBoardInfo);

        void GetScreenPortAddrInfo(out List<ScreenPortAddrInfo> screenPortAddrInfo);
    }

    /// <summary>
    /// One receiving card: where it sits (sending card, port, place on the port) and its size in
    /// pixels.
    /// </summary>
    public class ScanBoardRegionInfo
    {
        public byte SenderIndex { get; set; }
        public byte PortIndex { get; set; }
        public ushort ConnectIndex { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>
    /// One port of one sending card.
    /// </summary>
    public class ScreenPortAddrInfo
    {
        public byte SenderIndex { get; set; }
        public byte PortIndex { get; set; }
    }

    public enum DeviceTypes : byte
    {
        SendingBoard,
        SCANNER
    }

    public static class SystemAddress
    {
        /// <summary>
        /// Every port of the sending card.
        /// </summary>
        public const byte PORT_BROADCAST_ADDRESS = 0xFF;

        /// <summary>
        /// Every receiving card of the port.
        /// </summary>
        public const ushort SCANBOARD_BROADCAST_ADDRESS = 0xFFFF;
    }

    public static class CommandTimeOut
    {
        /// <summary>
        /// Milliseconds.
        /// </summary>
        public const int SENDER_SIMPLYFILE_TIMEOUT = 5000;
    }
}
