/*
 * Runs each job of the temperature-coefficient service against the in-memory server through a
 * TestScreen, which supplies the service, screen, proxy and cards and reads card registers back.
 * Most tests check both the returned result and the bytes each card then holds: the uploaded grid,
 * switch byte, clear and save flags, erase flag and command block. Failure cases cover an empty
 * grid, a port name the server refuses, a first card the server lacks and one refused write during
 * erase.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.LCT.GigabitSystem.UI.Service;
using Nova.LCT.Message.Client;
using Nova.Message.Common;
using Xunit;

namespace Tests
{
    public class TemperatureCoefsOfHWServiceTests
    {
        /// <summary>
        /// xunit builds a new instance of this class for each test, so every test starts with its
        /// own TestScreen.
        /// </summary>
        private readonly TestScreen screen = new TestScreen();

        [Fact]
        public void UploadedCoefsReachEveryCardAndReadBack()
        {
            RectTemperatureCoefs coefs = this.screen.Service.ReadCoefs(TestScreen.PortName, this.screen.Screen);
            Assert.Equal(2, coefs.Width);
            Assert.Equal(2, coefs.Height);
            Assert.Equal(0, coefs.GetCoefs(1, 0).Green);

            coefs.UpdateCoefs(new[] { new Rectangle(0, 1, 2, 1) }, PixelTemperatureCoefsType.Green, 30);
            Assert.True(this.screen.Service.WriteTemperatureCoefs(TestScreen.PortName, this.screen.Screen, coefs));

            RectTemperatureCoefs readBack = this.screen.Service.ReadCoefs(TestScreen.PortName, this.screen.Screen);
            Assert.Equal(coefs.ToData(), readBack.ToData());
            Assert.Equal(30, readBack.GetCoefs(1, 0).Green);
            // The third card holds the uploaded grid as raw bytes at 0x2C000000: 16 bytes for 2 ×
            // 2 pixels at four bytes each.
            Assert.Equal(coefs.ToData(), this.screen.ReadRegisters(this.screen.Cards[2], 0x2C000000, 16));
        }

        [Fact]
        public void SwitchTurnsOnAndOff()
        {
            Assert.True(this.screen.Service.WriteSwitch(TestScreen.PortName, this.screen.Screen, true));
            Assert.True(this.screen.Service.GetTemperatureCoefsSwitch(TestScreen.PortName, this.screen.Screen));
            Assert.True(this.screen.Service.WriteSwitch(TestScreen.PortName, this.screen.Screen, false));
            Assert.False(this.screen.Service.GetTemperatureCoefsSwitch(TestScreen.PortName, this.screen.Screen));
        }

        [Fact]
        public void ReadSwitchDataReadsTheNamedCard()
        {
            this.screen.Service.WriteSwitch(TestScreen.PortName, this.screen.Screen, true);
            // Card 1-0-0 sits behind sending card 1. The read returns 0x51, the byte with the
            // temperature bit on, so the switch write reached that sending card too.
            Assert.Equal((byte)0x51, this.screen.Service.ReadSwitchData(TestScreen.PortName, 1, 0, 0));
        }

        [Fact]
        public void ClearWritesBothClearRegistersOfEveryCard()
        {
            Assert.True(this.screen.Service.WriteClearCoefs(TestScreen.PortName, this.screen.Screen));
            Assert.All(this.screen.RegisterOfEveryCard(0x01000008), value => Assert.Equal(0x05, value));
            Assert.All(this.screen.RegisterOfEveryCard(0x01000006), value => Assert.Equal(0x05, value));
        }

        [Fact]
        public void SaveToFlashSetsTheCuringFlagOfEveryCard()
        {
            Assert.True(this.screen.Service.WriteSaveToFlash(TestScreen.PortName, this.screen.Screen));
            Assert.All(this.screen.RegisterOfEveryCard(0x01000011), value => Assert.Equal(0x10, value));
        }

        [Fact]
        public void EraseResetsTheSecondFlagThatAnUploadSet()
        {
            var coefs = new RectTemperatureCoefs(2, 2, new byte[16]);
            this.screen.Service.WriteTemperatureCoefs(TestScreen.PortName, this.screen.Screen, coefs);
            // An upload also sets this flag to 0x05 on every card, which gives the erase something
            // to reset.
            Assert.All(this.screen.RegisterOfEveryCard(0x0600034E), value => Assert.Equal(0x05, value));

            Assert.True(this.screen.Service.TemperatureCoefsErase(TestScreen.PortName, this.screen.Screen));
            Assert.All(this.screen.RegisterOfEveryCard(0x0600034E), value => Assert.Equal(0x00, value));

            // The second flag fails on the first sending card only: the erase must not report success.
            var service = new AjustWithFirstCabinetTemperatureCoefsOfHWService(new ProxyRefusingOneWrite(this.screen.Proxy, 0, 0x0600034E));
            Assert.False(service.TemperatureCoefsErase(TestScreen.PortName, this.screen.Screen));
        }

        [Fact]
        public void CoefsWrittenByCommandReachEveryCard()
        {
            var param = new WriteTemperatureCoefsWithCmdParam(0x0102, 3, 4, 0x0506, new PixelTemperatureCoefs { Red = 7, Green = 8, Blue = 9 });
            Assert.True(this.screen.Service.WriteTemperatureCoefsWithCmd(TestScreen.PortName, this.screen.Screen, param));

            // A leading 0, then 0x0102, 3, 4 and 0x0506 as two bytes each with the high byte
            // first, then red, green and blue: 12 bytes at 0x010000AA.
            byte[] expected = { 0, 0x01, 0x02, 0, 3, 0, 4, 0x05, 0x06, 7, 8, 9 };
            Assert.All(this.screen.Cards, card => Assert.Equal(expected, this.screen.ReadRegisters(card, 0x010000AA, 12)));
        }

        [Fact]
        public void ZeroSizeGridIsNotUploaded()
        {
            // A 0 × 0 grid has no bytes, and the upload reports false.
            Assert.False(this.screen.Service.WriteTemperatureCoefs(TestScreen.PortName, this.screen.Screen, new RectTemperatureCoefs(0, 0, new byte[0])));
        }

        [Fact(Timeout = 10000)]
        public async Task PortThatTheServerRefusesFailsTheWriteAndTheReads()
        {
            Assert.False(this.screen.Service.WriteClearCoefs("COM9", this.screen.Screen));
            // COM9 is not the proxy's port, so every request is refused and no callback comes.
            // Running the reads on a task lets the 10-second timeout end the test if a read waits
            // for a reply.
            Assert.Null(await Task.Run(() => this.screen.Service.ReadCoefs("COM9", this.screen.Screen)));
            Assert.Null(await Task.Run(() => this.screen.Service.ReadSwitchData("COM9", 0, 0, 0)));
        }

        [Fact]
        public void FirstCardThatTheServerLacksFailsReadAndSwitch()
        {
            // This card, on sending card 2, heads the list, so GetFirstScanBoardInList returns it.
            // The proxy holds no card behind sending card 2 and answers NoReply.
            var cards = new List<ScanBoardRegionInfo> { new ScanBoardRegionInfo { SenderIndex = 2, Width = 2, Height = 2 } };
            cards.AddRange(this.screen.Cards);
            var screenWithUnknownCard = new LEDDisplayInfo(cards);

            Assert.Null(this.screen.Service.ReadCoefs(TestScreen.PortName, screenWithUnknownCard));
            Assert.False(new CorrectionSwitchService(this.screen.Proxy).WriteSwitch(TestScreen.PortName, screenWithUnknownCard, true, null, null, null));
        }

        /// <summary>
        /// Passes every request on to the stand-in server, but refuses writes to one address of
        /// one sending card.
        /// </summary>
        private class ProxyRefusingOneWrite : ILCTServerBaseProxy
        {
            private readonly ILCTServerBaseProxy proxy;
            private readonly byte senderIndex;
            private readonly int address;

            public ProxyRefusingOneWrite(ILCTServerBaseProxy proxy, byte senderIndex, int address)
            {
                this.proxy = proxy;
                this.senderIndex = senderIndex;
                this.address = address;
            }

            public bool SendRequestReadData(PackageRequestReadData request)
            {
                return this.proxy.SendRequestReadData(request);
            }

            public bool SendRequestWriteData(PackageRequestWriteData request)
            {
                // A refused write returns false without reaching the inner proxy, so no callback
                // follows for it.
                return (request.SenderIndex != this.senderIndex || request.Address != this.address) && this.proxy.SendRequestWriteData(request);
            }
        }
    }
}
