using System.Collections.Generic;
using System.Threading;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.UI.Service;
using Nova.LCT.Message.Client;
using Nova.Message.Common;

namespace Tests
{
    /// <summary>
    /// A screen of two sending cards and three receiving cards of 2 x 2 pixels behind the stand-in
    /// server, and the service over it.
    /// </summary>
    internal class TestScreen
    {
        public const string PortName = "COM3";

        public TestScreen()
        {
            // Sender 0 has two ports and sender 1 has one, so a broadcast behind one sending card
            // reaches at most two of the three cards.
            this.Cards = new List<ScanBoardRegionInfo>
            {
                new ScanBoardRegionInfo { SenderIndex = 0, PortIndex = 0, ConnectIndex = 0, Width = 2, Height = 2 },
                new ScanBoardRegionInfo { SenderIndex = 0, PortIndex = 1, ConnectIndex = 0, Width = 2, Height = 2 },
                new ScanBoardRegionInfo { SenderIndex = 1, PortIndex = 0, ConnectIndex = 0, Width = 2, Height = 2 },
            };
            // Proxy and screen share this one list, so the proxy's memories are keyed on the same
            // card objects that tests pass to ReadRegisters.
            this.Proxy = new LCTServerProxy(PortName, this.Cards);
            this.Screen = new LEDDisplayInfo(this.Cards);
            this.Service = new AjustWithFirstCabinetTemperatureCoefsOfHWService(this.Proxy);
        }

        public List<ScanBoardRegionInfo> Cards { get; }
        public LCTServerProxy Proxy { get; }
        public LEDDisplayInfo Screen { get; }
        public AjustWithFirstCabinetTemperatureCoefsOfHWService Service { get; }

        /// <summary>
        /// Reads a card's registers through the proxy.
        /// </summary>
        public byte[] ReadRegisters(ScanBoardRegionInfo card, int address, int length)
        {
            using (ManualResetEventSlim done = new ManualResetEventSlim(false))
            {
                var pack = new PackageRequestReadData(PortName, 0xFE, card.SenderIndex, (byte)DeviceTypes.SCANNER, card.PortIndex, card.ConnectIndex,
                    (ushort)(address >> 16), (ushort)(address & 0xFFFF), 0, 1000, "test", length, null, (sender, e) => done.Set());
                this.Proxy.SendRequestReadData(pack);
                // Waits for the complete callback, which the proxy raises on another thread after
                // filling Data.
                done.Wait();
                return pack.Data;
            }
        }

        /// <summary>
        /// The one register byte at address on every card.
        /// </summary>
        public List<byte> RegisterOfEveryCard(int address)
        {
            // One read per card in list order, so the result lines up with Cards.
            return this.Cards.ConvertAll(card => this.ReadRegisters(card, address, 1)[0]);
        }
    }
}
