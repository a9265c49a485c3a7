/*
 * Names the three colour channels for pixel temperature coefficients.
 */
namespace Nova.LCT.GigabitSystem.UI.Model
{
    /// <summary>
    /// 点红绿蓝
    /// </summary>
    public enum PixelTemperatureCoefsType
    {
        Red,

        Green,

        Blue
    }
}
