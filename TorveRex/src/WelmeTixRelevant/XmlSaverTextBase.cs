/*
 * Fills the text styling shared by text-like elements from the control's textInfo: alignment,
 * colors, font flags, scaled font size, font name and the split lines. Derived constructors run
 * after it and may replace the box or the lines.
 */
using System;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Media;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverTextBase : XmlSaverDataBase
	{
		public XmlSaverTextBase() { }

		public XmlSaverTextBase(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel, dpi)
		{



			// aligment is stored one lower, so 1 becomes 0.
			horAlignment = controlInfosModel.textInfo.aligment - 1;
			verAlignment = 1;
			textColor = "#FF000000";
			bgAlpha = 0;
			bgColor = "#00FFFFFF";
			// A black background inverts the scheme to white text on an opaque black fill.
			if (controlInfosModel.textInfo.blackBackground)
			{
				textColor = "#FFFFFFFF";
				bgAlpha = 1;
				bgColor = "#FF000000";
			}
			fontStyleIsBlod = controlInfosModel.textInfo.bold == true ? 1 : 0;
			fontStyleIsUnderLine = controlInfosModel.textInfo.underline == true ? 1 : 0;
			fontStyleIsitalics = controlInfosModel.textInfo.italic == true ? 1 : 0;
			// A fontIntSize of 96 at dpi 8 gives 12.
			fontHeight = float.Parse(controlInfosModel.textInfo.fontIntSize.ToString()) / dpi;
			fontName = new FontFamily(controlInfosModel.textInfo.fontName).ToString();
			//指定的语言编码
			XmlLanguage lang = XmlLanguage.GetLanguage("en-US");
			//调用方法
			string englishFamilyName;
			// The en-US family name is used when the font has one; otherwise the FontFamily string
			// form set just above is kept.
			if (new FontFamily(controlInfosModel.textInfo.fontName).FamilyNames.TryGetValue(lang, out englishFamilyName))
				fontName = englishFamilyName;
			isAutoSize = 0;
			verDisplay = 0;
			// Lines is set only when the text contains CRLF; otherwise it stays null.
			if (controlInfosModel.textInfo.text.Contains("\r\n"))
			{
				Lines = controlInfosModel.textInfo.text.Split(
					 new string[] { "\r\n" }, StringSplitOptions.None);
			}
			// Timestamp controls always get a single line with the whole text.
			if (controlInfosModel.type.Equals("timeStamp"))
			{
				Lines = new string[] { controlInfosModel.textInfo.text };
			}
		}

		/// <summary>
		/// 0 默认(左，上)，1 左上，2 中上，3 右上，4 左中，5 中，6 右中，7 左下，8 中下 9 右下
		/// </summary>
		public int horAlignment { get; set; }
		public int verAlignment { get; set; }
		public string textColor { get; set; }
		public int bgAlpha { get; set; }
		public string bgColor { get; set; }
		public int fontStyleIsBlod { get; set; }
		public int fontStyleIsUnderLine { get; set; }
		public int fontStyleIsitalics { get; set; }
		public float fontHeight { get; set; }
		public string fontName { get; set; }
		public int isAutoSize { get; set; }
		public int verDisplay { get; set; }
		public string[] Lines { get; set; }

	}
}
