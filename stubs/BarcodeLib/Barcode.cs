// Stand-in for BarcodeLib (not served by the package feed): the members BarCodeWindow2.GetBarcodeByBarcodeLib uses;
// Encode hands the encoding and drawing on to ZXing.Net.
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using ZXing;
using ZXing.Common;
using ZXing.Rendering;

namespace BarcodeLib
{
    /// <summary>
    /// Only these seven symbologies exist in this stub; BarcodeLib's TYPE has many more.
    /// </summary>
    public enum TYPE { EAN8, EAN13, UPCA, UPCE, Codabar, CODE39, CODE128 }

    public enum AlignmentPositions { CENTER, LEFT, RIGHT }

    public enum LabelPositions { TOPLEFT, TOPCENTER, TOPRIGHT, BOTTOMLEFT, BOTTOMCENTER, BOTTOMRIGHT }

    public class Barcode
    {
        private static readonly Dictionary<TYPE, BarcodeFormat> formats = new Dictionary<TYPE, BarcodeFormat>
        {
            { TYPE.EAN8, BarcodeFormat.EAN_8 }, { TYPE.EAN13, BarcodeFormat.EAN_13 }, { TYPE.UPCA, BarcodeFormat.UPC_A },
            { TYPE.UPCE, BarcodeFormat.UPC_E }, { TYPE.Codabar, BarcodeFormat.CODABAR }, { TYPE.CODE39, BarcodeFormat.CODE_39 },
            { TYPE.CODE128, BarcodeFormat.CODE_128 },
        };

        public Color BackColor { get; set; } = Color.White;
        public Color ForeColor { get; set; } = Color.Black;
        public AlignmentPositions Alignment { get; set; }
        public LabelPositions LabelPosition { get; set; }
        public ImageFormat ImageFormat { get; set; } = ImageFormat.Png;
        public Font LabelFont { get; set; }
        public int Height { get; set; } = 150;
        public int Width { get; set; } = 300;

        /// <summary>
        /// Encode here ignores Alignment, LabelPosition, LabelFont and ImageFormat and lets ZXing
        /// place the bars, whereas BarcodeLib positions them by Alignment.
        /// </summary>
        public Image Encode(TYPE type, string data)
        {
            var writer = new BarcodeWriter
            {
                Format = formats[type],
                Options = new EncodingOptions { Width = Width, Height = Height, PureBarcode = true },
                Renderer = new BitmapRenderer { Foreground = ForeColor, Background = BackColor },
            };
            return writer.Write(data);
        }
    }
}
