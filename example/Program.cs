/*
 * Drives the temperature-coefficient service end to end against an in-memory server. It reads the
 * grid, raises red and blue over two rectangles, uploads the grid and reads it back, exports it
 * and writes one block by command. It then turns the temperature switch on and off and sets the
 * correction bits through a second service on the same proxy. It ends with clear, save-to-flash
 * and erase, so the erase comes after the upload whose flag it resets. Every call passes the same
 * port name and screen, and each result is printed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Nova.LCT.GigabitSystem.Common;
using Nova.LCT.GigabitSystem.DataClass;
using Nova.LCT.GigabitSystem.UI.Model;
using Nova.LCT.GigabitSystem.UI.Service;
using Nova.LCT.Message.Client;

namespace Example
{
    /// <summary>
    /// Runs each job of the temperature-correction service against the stand-in control server of
    /// stubs/: two sending cards, three receiving cards of 4 x 3 pixels.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Must equal the name the proxy was built with, because the proxy refuses requests for any
        /// other port name.
        /// </summary>
        private const string PortName = "COM3";

        private static void Main()
        {
            var cards = new List<ScanBoardRegionInfo>
            {
                new ScanBoardRegionInfo { SenderIndex = 0, PortIndex = 0, ConnectIndex = 0, Width = 4, Height = 3 },
                new ScanBoardRegionInfo { SenderIndex = 0, PortIndex = 0, ConnectIndex = 1, Width = 4, Height = 3 },
                new ScanBoardRegionInfo { SenderIndex = 1, PortIndex = 0, ConnectIndex = 0, Width = 4, Height = 3 },
            };
            // The proxy keeps one register memory for each of these three cards, and an unwritten
            // byte reads 0, so the first ReadCoefs sees every channel at 0.
            var proxy = new LCTServerProxy(PortName, cards);
            var screen = new LEDDisplayInfo(cards);
            var service = new AjustWithFirstCabinetTemperatureCoefsOfHWService(proxy);
            // Both services share one proxy, so the switch byte this service writes lands in the
            // same card memories that ReadSwitchData reads.
            var switchService = new CorrectionSwitchService(proxy);

            RectTemperatureCoefs coefs = service.ReadCoefs(PortName, screen);
            Print("ReadCoefs", coefs);
            // A Rectangle's X is the column and Y the row, so columns 1 and 2 of rows 0 and 1 gain
            // 20 red; from the fresh grid each of those four pixels reads 20.
            coefs.UpdateCoefs(new[] { new Rectangle(1, 0, 2, 2) }, PixelTemperatureCoefsType.Red, 20);
            // Row 2, all four columns, gains 7.5 blue.
            coefs.UpdateCoefs(new[] { new Rectangle(0, 2, 4, 1) }, PixelTemperatureCoefsType.Blue, 7.5f);
            Console.WriteLine($"WriteTemperatureCoefs: {service.WriteTemperatureCoefs(PortName, screen, coefs)}");
            Print("ReadCoefs after upload", service.ReadCoefs(PortName, screen));
            string exportPath = Path.Combine(Path.GetTempPath(), "temperature-coefs.cold");
            Console.WriteLine($"Export to {exportPath}: {new TemperatureCoefsPersistanceService().Export(coefs, exportPath)}");
            var command = new WriteTemperatureCoefsWithCmdParam(0, 1, 2, 2, new PixelTemperatureCoefs { Red = 12, Green = 34, Blue = 56 });
            Console.WriteLine($"WriteTemperatureCoefsWithCmd(x 0, y 1, 2 x 2, 12/34/56): {service.WriteTemperatureCoefsWithCmd(PortName, screen, command)}");

            Console.WriteLine($"WriteSwitch(on): {service.WriteSwitch(PortName, screen, true)}, GetTemperatureCoefsSwitch: {service.GetTemperatureCoefsSwitch(PortName, screen)}");
            Console.WriteLine($"WriteSwitch(off): {service.WriteSwitch(PortName, screen, false)}, GetTemperatureCoefsSwitch: {service.GetTemperatureCoefsSwitch(PortName, screen)}");
            // Card 1-0-0 is the only card behind sending card 1, so this read shows whether the
            // switch write went beyond sending card 0.
            Console.WriteLine($"ReadSwitchData of card 1-0-0: 0x{service.ReadSwitchData(PortName, 1, 0, 0):X2}");
            // Sets the correction and brightness bits, clears low luminance and leaves the
            // temperature bit as the earlier writes left it, since that flag is null.
            Console.WriteLine($"CorrectionSwitchService.WriteSwitch(correction on, brightness on, low luminance off, temperature unchanged): {switchService.WriteSwitch(PortName, screen, true, true, false, null)}");
            Console.WriteLine($"ReadSwitchData of card 0-0-1: 0x{service.ReadSwitchData(PortName, 0, 0, 1):X2}");

            Console.WriteLine($"WriteClearCoefs: {service.WriteClearCoefs(PortName, screen)}");
            Console.WriteLine($"WriteSaveToFlash: {service.WriteSaveToFlash(PortName, screen)}");
            Console.WriteLine($"TemperatureCoefsErase: {service.TemperatureCoefsErase(PortName, screen)}");
        }

        /// <summary>
        /// Prints the grid, one line a row, each pixel as red/green/blue.
        /// </summary>
        private static void Print(string title, RectTemperatureCoefs coefs)
        {
            Console.WriteLine($"{title}: {coefs.Width} x {coefs.Height}");
            for (int row = 0; row < coefs.Height; row++)
            {
                var pixels = new List<string>();
                for (int column = 0; column < coefs.Width; column++)
                {
                    // GetCoefs takes the row first and then the column, so the outer loop walks
                    // rows.
                    PixelTemperatureCoefs pixel = coefs.GetCoefs(row, column);
                    pixels.Add($"{pixel.Red}/{pixel.Green}/{pixel.Blue}");
                }
                Console.WriteLine("  " + string.Join("  ", pixels));
            }
        }
    }
}
