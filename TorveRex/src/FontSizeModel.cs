/*
 * Pairs an index and a font size name string with two numeric size values.
 */
namespace TorveRex
{
    public class FontSizeModel
    {
        public int index { get; set; }
        public string fontSizeZH { get; set; }

        public double fontSize { get; set; }

        public double fontSizePx { get; set; }
    }
}
