/*
 * Holds a grid of per-pixel red, green and blue temperature coefficients, converts it to and from
 * a flat byte layout of four bytes per pixel, and exports it through a native call.
 * RectTemperatureCoefs loads the grid from bytes and lets callers add a clamped offset to one
 * color over rectangles or index ranges. It also tracks the lowest and highest touched row, so
 * GetUpdatedRowData can return only that slice of ToData. ResetAjustRow empties that row range;
 * until it is called, later updates keep widening it. WriteTemperatureCoefsWithCmdParam packs one
 * rectangle and one color triple into a 12-byte command, and TemperatureCoefsPersistanceService
 * repacks the grid to three bytes per pixel before passing it to native code.
 */
using Newtonsoft.Json;
using Nova.LCT.GigabitSystem.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Nova.LCT.GigabitSystem.UI.Model
{
    /// <summary>
    /// Coefficients are kept as floats, so fractional offsets added by UpdateCoefs accumulate and
    /// are only floored when ToData turns them into bytes.
    /// </summary>
    public struct PixelTemperatureCoefs
    {
        public float Red { get; set; }
        public float Green { get; set; }
        public float Blue { get; set; }
    }

    public class RectTemperatureCoefs
    {
        public int Width { get; private set; }
        public int Height { get; private set; }

        /// <summary>
        /// Indexed [row, column], that is [y, x], with Height rows and Width columns.
        /// </summary>
        PixelTemperatureCoefs[,] coefs;

        /// <summary>
        /// AdjustMinRow and AdjustMaxRow bound, inclusively, the rows changed since construction or
        /// the last ResetAjustRow; Min above Max means no row has changed.
        /// </summary>
        public int AdjustMinRow { get; private set; }
        public int AdjustMaxRow { get; private set; }

        /// <summary>
        /// Upper clamp for every color in UpdateCoefs, which keeps floored values within one byte
        /// for ToData.
        /// </summary>
        readonly int MaxValueOfColor = 255;

        /// <summary>
        /// Bytes per pixel in the flat layout: red, green, blue and a fourth byte that the
        /// constructor ignores and ToData leaves at zero.
        /// </summary>
        public static readonly int PixBitLength = 4;

        public RectTemperatureCoefs(int width, int height, byte[] data)
        {
            this.Width = width;
            this.Height = height;

            // 对ajust进行初始化
            this.AdjustMinRow = height;
            // Min at Height and Max at 0 form an empty range, so the first Math.Min and Math.Max
            // in UpdateCoefs replace both with the rows actually touched.
            this.AdjustMaxRow = 0;

            coefs = new PixelTemperatureCoefs[height, width];

            for (int row = 0; row < height; row++)
                for (int col = 0; col < width; col++)
                {
                    // Example: width 10, row 2, column 3 gives i = (2*10+3)*4 = 92, so bytes 92,
                    // 93 and 94 are red, green and blue.
                    int i = (row * width + col) * PixBitLength;
                    // A data array that is too short leaves the remaining pixels at zero instead
                    // of throwing, and an empty array yields an all-zero grid.
                    if (i + 2 < data.Length)
                    {
                        coefs[row, col] = new PixelTemperatureCoefs
                        {
                            Red = data[i],
                            Green = data[i + 1],
                            Blue = data[i + 2],
                        };
                    }
                    else
                    {
                        coefs[row, col] = new PixelTemperatureCoefs
                        {
                            Red = 0,
                            Blue = 0,
                            Green = 0,
                        };
                    }
                }
        }

        /// <summary>
        /// Builds Width*Height*4 bytes in row order and floors each float into its byte.
        /// </summary>
        public byte[] ToData()
        {
            byte[] result = new byte[this.Width * this.Height * PixBitLength];

            for (int i = 0, j = result.Length; i < j; i += PixBitLength)
            {
                // i/4 is the pixel number. With Width 10, i = 92 gives pixel 23, which is row 2,
                // column 3.
                int row_i = i / PixBitLength / this.Width;
                int col_i = i / PixBitLength % this.Width;
                var pix = this.coefs[row_i, col_i];
                result[i] = (byte)System.Math.Floor(pix.Red);
                result[i + 1] = (byte)System.Math.Floor(pix.Green);
                result[i + 2] = (byte)System.Math.Floor(pix.Blue);
            }

            return result;
        }

        /// <summary>
        /// 获取发生更新了的行的数据
        /// </summary>
        /// <returns></returns>
        public Tuple<int, byte[]> GetUpdatedRowData()
        {
            // Byte offset of the first changed row in the ToData layout. For example, Width 10 and
            // rows 2..4 give start 80 and length 3*10*4 = 120.
            int startIndex = this.AdjustMinRow * this.Width * PixBitLength;
            // After a reset or with no update, Max - Min + 1 is at most 0, so the length is 0 and
            // an empty array is returned.
            int length = this.AdjustMaxRow - this.AdjustMinRow + 1 >= 0 ? (this.AdjustMaxRow - this.AdjustMinRow + 1) * this.Width * PixBitLength : 0;
            // The whole grid is serialized and then sliced, so the cost does not shrink with the
            // changed range.
            var all_data = this.ToData();
            var result = new byte[length];
            for (int i = 0; i < length; i++)
            {
                result[i] = all_data[i + startIndex];
            }
            // Item1 is a byte offset into the full layout, not a row number.
            return new Tuple<int, byte[]>(startIndex, result);
        }

        /// <summary>
        /// 获取全部数据
        /// </summary>
        /// <returns></returns>
        public Tuple<int, byte[]> GetAllData()
        {
            // Offset 0 with the full layout, in the same shape as GetUpdatedRowData, so callers
            // can handle both alike.
            return new Tuple<int, byte[]>(0, this.ToData());
        }

        /// <summary>
        /// Adds addedValue to one color of each pixel inside the rectangles and clamps the result
        /// to 0..255. Rectangle Left and Right are columns, Top and Bottom are rows, and Right and
        /// Bottom are exclusive.
        /// </summary>
        public void UpdateCoefs(IEnumerable<System.Drawing.Rectangle> rects, PixelTemperatureCoefsType type, float addedValue)
        {
            // 生成每个像素点对应的 Int64 值，用于判断是否已经更新
            HashSet<long> updatedPoint = new HashSet<long>();
            rects.ToList().ForEach(rect =>
            {
                this.AdjustMinRow = System.Math.Min(this.AdjustMinRow, rect.Y);
                // Bottom is exclusive, so the last touched row is Bottom - 1. A rect at Y 4 with
                // height 3 widens the range to include rows 4 to 6.
                this.AdjustMaxRow = System.Math.Max(this.AdjustMaxRow, rect.Bottom - 1);

                for (int row = rect.Top; row < rect.Bottom; row++)
                    for (int col = rect.Left; col < rect.Right; col++)
                    {
                        // The row goes into the high 32 bits and the column into the low 32. The
                        // uint cast stops a negative column from sign-extending over the row bits.
                        long id = ((long)row << 32) | ((uint)col);
                        // A pixel covered by several rectangles in one call gets the offset once.
                        // The set is local, so a repeated call adds the offset again.
                        if (!updatedPoint.Add(id))
                        {
                            continue;
                        }

                        switch (type)
                        {
                            case PixelTemperatureCoefsType.Red:
                                float redValue = this.coefs[row, col].Red + addedValue;
                                // Clamps, for example, 250 + 10 = 260 to 255 and 3 - 5 = -2 to 0.
                                // Assigning through coefs[row, col] updates the stored struct in
                                // place because array elements are variables.
                                this.coefs[row, col].Red = redValue < 0 ? 0 : redValue > this.MaxValueOfColor ? this.MaxValueOfColor : redValue;
                                break;
                            case PixelTemperatureCoefsType.Green:
                                float greenValue = this.coefs[row, col].Green + addedValue;
                                this.coefs[row, col].Green = greenValue < 0 ? 0 : greenValue > this.MaxValueOfColor ? this.MaxValueOfColor : greenValue;
                                break;
                            case PixelTemperatureCoefsType.Blue:
                                float blueValue = this.coefs[row, col].Blue + addedValue;
                                this.coefs[row, col].Blue = blueValue < 0 ? 0 : blueValue > this.MaxValueOfColor ? this.MaxValueOfColor : blueValue;
                                break;
                            // Any other type changes no pixel, but the adjust row range above has
                            // already been widened.
                            default:
                                break;
                        }
                    }
            });
        }
        
        /// <summary>
        /// Stop indexes are inclusive here. Values are clamped to 0..255, as in the overload above.
        /// </summary>
        internal void UpdateCoefs(int startRowIndex, int stopRowIndex, int startColumnIndex, int stopColumnIndex, PixelTemperatureCoefsType type, float addedValue)
        {
            // The range is widened before any pixel is touched. No dedupe is needed because the
            // index ranges visit each pixel once.
            this.AdjustMinRow = System.Math.Min(this.AdjustMinRow, startRowIndex);
            this.AdjustMaxRow = System.Math.Max(this.AdjustMaxRow, stopRowIndex);

            for (int row = startRowIndex; row <= stopRowIndex; row++)
                for (int col = startColumnIndex; col <= stopColumnIndex; col++)
                {
                    switch (type)
                    {
                        case PixelTemperatureCoefsType.Red:
                            float redValue = this.coefs[row, col].Red + addedValue;
                            this.coefs[row, col].Red = redValue < 0 ? 0 : redValue > this.MaxValueOfColor ? this.MaxValueOfColor : redValue;
                            break;
                        case PixelTemperatureCoefsType.Green:
                            float greenValue = this.coefs[row, col].Green + addedValue;
                            this.coefs[row, col].Green = greenValue < 0 ? 0 : greenValue > this.MaxValueOfColor ? this.MaxValueOfColor : greenValue;
                            break;
                        case PixelTemperatureCoefsType.Blue:
                            float blueValue = this.coefs[row, col].Blue + addedValue;
                            this.coefs[row, col].Blue = blueValue < 0 ? 0 : blueValue > this.MaxValueOfColor ? this.MaxValueOfColor : blueValue;
                            break;
                        default:
                            break;
                    }
                }
        }

        /// <summary>
        /// Restores the empty range set in the constructor, so the next GetUpdatedRowData covers
        /// only rows changed after this call.
        /// </summary>
        public void ResetAjustRow()
        {
            this.AdjustMinRow = this.Height;
            this.AdjustMaxRow = 0;
        }

        /// <summary>
        /// Returns a copy of the struct, so changing it does not change the grid.
        /// </summary>
        public PixelTemperatureCoefs GetCoefs(int row, int column)
        {
            return coefs[row, column];
        }

        /// <summary>
        /// Returns the internal array itself, so writes through it change this object without
        /// widening the adjust row range.
        /// </summary>
        public PixelTemperatureCoefs[,] GetCoefs()
        {
            return coefs;
        }
    }

    /// <summary>
    /// Carries a cabinet ID, a broadcast flag and a bit value alongside the grid, all fixed at
    /// construction. The grid is built exactly as in the base constructor.
    /// </summary>
    public class RectTemperatureCoefsOfFile : RectTemperatureCoefs
    {
        public RectTemperatureCoefsOfFile(string cabinetID, bool isBroadCast, int bit, int width, int height, byte[] data)
            : base(width, height, data)
        {
            this.CabinetID = cabinetID;
            this.IsBroadCast = isBroadCast;
            this.Bit = bit;
        }

        public string CabinetID { get; }

        public bool IsBroadCast { get; }

        public int Bit { get; }
    }

    /// <summary>
    /// Describes one rectangle that receives a single color triple, serialized by ToData for a
    /// command write.
    /// </summary>
    public class WriteTemperatureCoefsWithCmdParam
    {
        public int StartX { get; }
        public int StartY { get; }
        public int Width { get; }
        public int Height { get; }
        public PixelTemperatureCoefs Coefs { get; }

        public WriteTemperatureCoefsWithCmdParam(int startX, int startY, int width, int height, PixelTemperatureCoefs coefs)
        {
            StartX = startX;
            StartY = startY;
            Width = width;
            Height = height;
            Coefs = coefs;
        }

        /// <summary>
        /// Byte 0 is 0, bytes 1-8 hold StartX, StartY, Width and Height as big-endian 16-bit
        /// values, and bytes 9-11 hold the floored red, green and blue. Example: StartX 300 gives
        /// 0x01, 0x2C; bits above 16 are dropped.
        /// </summary>
        public byte[] ToData()
        {
            byte[] data = new byte[12];
            data[0] = 0x00;

            data[1] = (byte)(StartX >> 8);
            data[2] = (byte)StartX;

            data[3] = (byte)(StartY >> 8);
            data[4] = (byte)StartY;

            data[5] = (byte)(Width >> 8);
            data[6] = (byte)Width;

            data[7] = (byte)(Height >> 8);
            data[8] = (byte)Height;

            data[9] = (byte)System.Math.Floor(Coefs.Red);
            data[10] = (byte)System.Math.Floor(Coefs.Green);
            data[11] = (byte)System.Math.Floor(Coefs.Blue);
            return data;
        }
    }
}

namespace Nova.LCT.GigabitSystem.UI.Service
{
    using Nova.LCT.GigabitSystem.UI.Model;

    public class TemperatureCoefsPersistanceService
    {
        /// <summary>
        /// 导出函数返回结果正常
        /// </summary>
        public readonly int ResultOK = 1;

        /// <summary>
        /// 导出校正文件
        /// </summary>
        /// <param name="coefs">校正系数对象</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>成功true，失败false</returns>
        public unsafe bool Export(RectTemperatureCoefs coefs, string filePath)
        {
            // Three bytes per pixel for the native call, because the fourth byte of the ToData
            // layout is dropped. Width and Height must be nonzero, since pinning below takes
            // &data[0].
            byte[] data = new byte[coefs.Width * coefs.Height * PixelLengthFromFile];
            //对data对象数据进行填充
            byte[] coefsData = coefs.ToData();
            for (int index = 0; index < coefs.Width * coefs.Height; index++)
            {
                // Example: in a 2x2 grid, pixel 3 copies coefsData[12..14] into data[9..11].
                data[index * PixelLengthFromFile] = coefsData[index * RectTemperatureCoefs.PixBitLength];
                data[index * PixelLengthFromFile + 1] = coefsData[index * RectTemperatureCoefs.PixBitLength + 1];
                data[index * PixelLengthFromFile + 2] = coefsData[index * RectTemperatureCoefs.PixBitLength + 2];
            }

            // 箱体ID参数尾0，且为UTF8编码
            byte[] ID = utf8.GetBytes(defaultCabinetID + "\0");//表明只有唯一箱体ID
            // fixed pins both arrays so the garbage collector cannot move them while native code
            // reads through the pointers. ID.Length passed below counts the trailing terminator.
            fixed (byte* coefsBytes = &data[0])
            {
                fixed (byte* cabinetIDAddress = &ID[0])
                {
                    //GetByteLength(filePath)+1，字符串后面带有'\0'，所以长度需要加1
                    int result = NativeMethod.exportColdFile(GetByteLength(filePath) + 1, filePath, ID.Length,
                                                   cabinetIDAddress, rgtBitLength, coefs.Height, coefs.Width, coefsBytes);
                    // Any return value other than ResultOK (1) is treated as failure and logged
                    // with the path and the result code.
                    if (result != ResultOK)
                    {
                        SystemLogCtrl.Info($"导出校正参数失败，参数filePath={filePath}，数据coefs={JsonConvert.SerializeObject(coefs)}返回结果：{result}");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 获取ASSIC编码字符串长度
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        private int GetByteLength(string s)
        {
            // Counts the bytes of s in Encoding.Default, not in UTF-8 as used for the cabinet ID.
            return defaultEncoding.GetByteCount(s);
        }

        /// <summary>
        /// 本地默认编码
        /// </summary>
        private Encoding defaultEncoding = Encoding.Default;

        /// <summary>
        /// 根据文档UTF8编码
        /// </summary>
        private Encoding utf8 = Encoding.UTF8;

        /// <summary>
        /// 表示温度校正一个像素占8bit，即一个字节
        /// </summary>
        public readonly int rgtBitLength = 8;

        /// <summary>
        /// 表示文件系数数组占一个像素使用3个颜色，这些颜色依次为红、绿、蓝
        /// </summary>
        public readonly int PixelLengthFromFile = 3;

        /// <summary>
        /// 当前箱体ID(暂时默认为1,给用户提供该参数输入接口后由用户输入)
        /// </summary>
        private string defaultCabinetID = "1";
    }
}
