/*
 * Checks RectTemperatureCoefs on small grids built from raw bytes, four per pixel with red first.
 * UpdateCoefs clamps each channel to 0–255 and changes a pixel covered by overlapping rectangles
 * once. GetUpdatedRowData reports the changed rows as a byte offset plus their bytes until
 * ResetAjustRow.
 */
using System;
using System.Drawing;
using Nova.LCT.GigabitSystem.UI.Model;
using Xunit;

namespace Tests
{
    public class RectTemperatureCoefsTests
    {
        [Fact]
        public void UpdateCoefsClampsAndAdjustsAnOverlappedPixelOnce()
        {
            var coefs = new RectTemperatureCoefs(3, 1, new byte[] { 250, 0, 0, 0, 10, 0, 0, 0, 100, 0, 0, 0 });
            var overlapping = new[] { new Rectangle(0, 0, 2, 1), new Rectangle(1, 0, 2, 1) };

            coefs.UpdateCoefs(overlapping, PixelTemperatureCoefsType.Red, 10);
            // 250 + 10 clamps to 255. The shared pixel goes from 10 to 20, not 30. 100 becomes
            // 110.
            Assert.Equal(new float[] { 255, 20, 110 }, new[] { coefs.GetCoefs(0, 0).Red, coefs.GetCoefs(0, 1).Red, coefs.GetCoefs(0, 2).Red });

            coefs.UpdateCoefs(overlapping, PixelTemperatureCoefsType.Red, -30);
            // 20 − 30 clamps to 0.
            Assert.Equal(new float[] { 225, 0, 80 }, new[] { coefs.GetCoefs(0, 0).Red, coefs.GetCoefs(0, 1).Red, coefs.GetCoefs(0, 2).Red });

            // The index overload, with inclusive stop indexes, clamps in the same way.
            coefs.UpdateCoefs(0, 0, 0, 1, PixelTemperatureCoefsType.Red, 30);
            Assert.Equal(new float[] { 255, 30, 80 }, new[] { coefs.GetCoefs(0, 0).Red, coefs.GetCoefs(0, 1).Red, coefs.GetCoefs(0, 2).Red });
        }

        [Fact]
        public void UpdatedRowDataCoversTheChangedRowsUntilReset()
        {
            var coefs = new RectTemperatureCoefs(2, 4, new byte[32]);
            // With nothing changed, the offset equals the full 32-byte length and no bytes come
            // back.
            Assert.Equal(32, coefs.GetUpdatedRowData().Item1);
            Assert.Empty(coefs.GetUpdatedRowData().Item2);

            coefs.UpdateCoefs(new[] { new Rectangle(1, 1, 1, 2) }, PixelTemperatureCoefsType.Blue, 9);
            Tuple<int, byte[]> rows = coefs.GetUpdatedRowData();
            // Rows 1 and 2 changed. Row 1 starts at 1 × 2 pixels × 4 bytes = 8. The 16 bytes are
            // those two rows, with blue at offset 6 of each row.
            Assert.Equal(8, rows.Item1);
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 0, 9, 0, 0, 0, 0, 0, 0, 0, 9, 0 }, rows.Item2);

            coefs.ResetAjustRow();
            Assert.Equal(32, coefs.GetUpdatedRowData().Item1);
            Assert.Empty(coefs.GetUpdatedRowData().Item2);
        }
    }
}
