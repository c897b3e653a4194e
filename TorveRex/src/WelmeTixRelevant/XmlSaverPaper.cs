/*
 * Holds the paper description written to XML and fills it from a template in SetPaper, which the
 * derived page classes call from their constructors. SetPaper orients the label size, derives the
 * margins and the printable area, and formats the display sizes in millimetres and inches.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
	/// <summary>
	/// 生成Xml的纸张类
	/// </summary>
	[Serializable]
	public class XmlSaverPaper
	{
		public XmlSaverPaper() { }

		public int isPrintHorizontal { get; set; }
		public float labelHeight { get; set; }
		public float labelWidth { get; set; }

		public string paperName { get; set; }

		public float validBoundsX { get; set; }
		public float validBoundsY { get; set; }
		public float validBoundsWidth { get; set; }
		public float validBoundsHeight { get; set; }

		public int paperType { get; set; }
		public string paperModel { get; set; }
		public string paperDesc { get; set; }
		public string paperBackground { get; set; }
		public string paperForeground { get; set; }
		public string DisplaySize_mm { get; set; }
		public string DisplaySize_in { get; set; }

		protected void SetPaper(TemplateModel templateModel, double mm2inch)
		{
			// Directions 0 and 180 keep width and height as they are; any other value, such as 90,
			// swaps them and marks the print as horizontal.
			if (templateModel.printDirection == 0 || templateModel.printDirection == 180)
			{
				isPrintHorizontal = 0;
				labelHeight = float.Parse(templateModel.labelHeight.ToString());
				labelWidth = float.Parse(templateModel.labelWidth.ToString());
			}
			else
			{
				isPrintHorizontal = 1;
				labelHeight = float.Parse(templateModel.labelWidth.ToString());
				labelWidth = float.Parse(templateModel.labelHeight.ToString());
			}
			paperName = "Custom Label";
			// Margins are divided by dpi and raised to at least 1: a margin of 4 at dpi 8 gives
			// 0.5, which becomes 1.
			validBoundsX = templateModel.pageMargins[0] / templateModel.dpi < 1 ? 1 : templateModel.pageMargins[0] / templateModel.dpi;
			validBoundsY = templateModel.pageMargins[1] / templateModel.dpi < 1 ? 1 : templateModel.pageMargins[1] / templateModel.dpi;
			// Height is reduced by twice validBoundsX and width by twice validBoundsY.
			validBoundsHeight = float.Parse((labelHeight - validBoundsX * 2).ToString());
			validBoundsWidth = float.Parse((labelWidth - validBoundsY * 2).ToString());

			// Any nonzero paperType becomes 0, and zero becomes 1.
			paperType = templateModel.paperType != 0 ? 0 : 1;
			paperDesc = "";
			paperBackground = "#FFFFFFFF";
			paperForeground = "#FF000000";
			DisplaySize_mm = labelWidth.ToString() + "mm × " + labelHeight.ToString() + "mm";
			// With labelWidth 50 and mm2inch 0.03937, the width part reads 1.97.
			DisplaySize_in = Math.Round(labelWidth * mm2inch, 2).ToString() + "\" × " + Math.Round(labelHeight * mm2inch, 2).ToString() + "\"";
		}

	}
}
