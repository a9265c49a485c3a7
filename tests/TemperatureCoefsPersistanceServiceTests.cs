/*
 * Checks that export writes a fixed header and then three bytes per pixel, and that it returns
 * false when the file cannot be written.
 */
using System;
using System.IO;
using System.Linq;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.LCT.GigabitSystem.UI.Service;
using Xunit;

namespace Tests
{
    public class TemperatureCoefsPersistanceServiceTests
    {
        [Fact]
        public void ExportWritesTheHeaderAndColoursWithoutPadding()
        {
            // Pixel k holds 4k+1, 4k+2, 4k+3 and the padding byte 4k+4.
            var coefs = new RectTemperatureCoefs(3, 2, Enumerable.Range(1, 24).Select(i => (byte)i).ToArray());
            // A GUID file name avoids collisions, and the finally block removes the file even if
            // an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".cold");
            try
            {
                Assert.True(new TemperatureCoefsPersistanceService().Export(coefs, path));

                // The header ends with the constructor's second argument and then its first, 2
                // then 3, each as a little-endian 32-bit integer.
                byte[] header = { (byte)'1', 0, 8, 0, 0, 0, 2, 0, 0, 0, 3, 0, 0, 0 };
                // Six pixels each keep their first three bytes, so 18 colour bytes follow the 14
                // header bytes.
                var colours = Enumerable.Range(0, 6).SelectMany(k => new[] { (byte)(4 * k + 1), (byte)(4 * k + 2), (byte)(4 * k + 3) });
                Assert.Equal(header.Concat(colours).ToArray(), File.ReadAllBytes(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ExportIntoAMissingFolderFails()
        {
            var coefs = new RectTemperatureCoefs(1, 1, new byte[4]);
            // The GUID folder is never created, so the write cannot succeed.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "coefs.cold");
            Assert.False(new TemperatureCoefsPersistanceService().Export(coefs, path));
        }
    }
}
