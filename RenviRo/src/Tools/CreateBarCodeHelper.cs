/*
 * Builds barcode images without text, using BarCodeHelper's text building, encoding and drawing.
 * The module width is either one unit or derived from a given text width and original width.
 */
using System;
using System.Windows.Media;
using TorveRex;

namespace RenviRo.Tools
{
    /// <summary>
    /// 一维码（不含文字，文字由界面另行显示），编码与绘制同 BarCodeHelper
    /// </summary>
    public class CreateBarCodeHelper
    {
        /// <summary>
        /// 每个模块 1 点的条码；内容不合规则时返回 null
        /// </summary>
        public ImageSource CreaterBarCode3(BarCodeModel barCodeModel)
        {
            try
            {
                string text = BarCodeHelper.GetBarText(barCodeModel);
                // The height comes from Elength, and Draw uses 15 mm when it is 0 or less.
                // Multiple in the model is not changed.
                return BarCodeHelper.Draw(barCodeModel, text, BarCodeHelper.Encode(barCodeModel.BarType, text), 1, barCodeModel.Elength, false);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 按最小倍数（条码不窄于文字）生成条码；编辑时按原宽度取倍数。内容不合规则时返回 null
        /// </summary>
        /// <param name="barHeight">条码高度</param>
        /// <param name="barWidth">原宽度（新建为 0）</param>
        /// <param name="textWidth">文字宽度</param>
        public ImageSource CreaterBarCode4(BarCodeModel barCodeModel, double barHeight, double barWidth, double textWidth)
        {
            try
            {
                string text = BarCodeHelper.GetBarText(barCodeModel);
                bool[] modules = BarCodeHelper.Encode(barCodeModel.BarType, text);
                int minMultiple = Math.Max(1, (int)Math.Ceiling(textWidth / modules.Length));
                barCodeModel.MinMultiple = minMultiple;
                // A new barcode (barWidth 0) rounds to 0 and takes the minimum. Example: 95
                // modules, barWidth 200 and textWidth 100 give round(2.1) = 2 and ceil(1.05) = 2,
                // so the result is 2.
                barCodeModel.Multiple = Math.Max(minMultiple, (int)Math.Round(barWidth / modules.Length));
                return BarCodeHelper.Draw(barCodeModel, text, modules, barCodeModel.Multiple, barHeight, false);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
