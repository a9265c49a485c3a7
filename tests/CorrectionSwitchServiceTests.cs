/*
 * Checks that a switch write through the correction service changes only the bits of its non-null
 * flags, and does so on every card of the test screen.
 */
using Nova.LCT.GigabitSystem.UI.Service;
using Xunit;

namespace Tests
{
    public class CorrectionSwitchServiceTests
    {
        [Fact]
        public void FlagsSetAndClearTheirBitsAndNullKeepsIt()
        {
            var screen = new TestScreen();
            // 0x5C is 0101 1100; setting bit 1 makes 0x5E and clearing bit 2 makes 0x5A, the value
            // asserted below.
            screen.Service.WriteSwitch(TestScreen.PortName, screen.Screen, (byte)0x5C);

            Assert.True(new CorrectionSwitchService(screen.Proxy).WriteSwitch(TestScreen.PortName, screen.Screen, true, false, null, null));

            // Correction set (bit 1), brightness cleared (bit 2), low luminance (bit 3) and temperature (bit 0) kept.
            Assert.All(screen.RegisterOfEveryCard(0x020001F9), value => Assert.Equal(0x5A, value));
        }
    }
}
