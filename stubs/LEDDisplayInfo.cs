// Stand-in screen: the control program builds its own screen description, which can't be had
// here; this one serves the example and the tests over a plain list of receiving cards.
using System.Collections.Generic;
using System.Linq;
using Nova.LCT.GigabitSystem.Common;

namespace Nova.LCT.GigabitSystem.DataClass
{
    /// <summary>
    /// A screen over a list of receiving cards.
    /// </summary>
    public class LEDDisplayInfo : ILEDDisplayInfo
    {
        private readonly List<ScanBoardRegionInfo> scanBoards;

        public LEDDisplayInfo(List<ScanBoardRegionInfo> scanBoards)
        {
            this.scanBoards = scanBoards;
        }

        /// <summary>
        /// The first card of the list.
        /// </summary>
        public void GetFirstScanBoardInList(out ScanBoardRegionInfo scanBoardInfo)
        {
            scanBoardInfo = this.scanBoards[0];
        }

        /// <summary>
        /// One entry for each sending card and port that the list holds.
        /// </summary>
        public void GetScreenPortAddrInfo(out List<ScreenPortAddrInfo> screenPortAddrInfo)
        {
            screenPortAddrInfo = this.scanBoards.Select(board => (board.SenderIndex, board.PortIndex)).Distinct()
                .Select(port => new ScreenPortAddrInfo { SenderIndex = port.SenderIndex, PortIndex = port.PortIndex }).ToList();
        }
    }
}
