/*
 * Builds the page element of the label. It fills the inherited paper fields, sets the page border
 * and background image defaults, then walks the template's controls and appends one XML element
 * object for each recognised control type. The XmlArrayItem attributes make XmlSerializer name
 * each entry of contents after its runtime type. WdPageContents is a separate holder with one
 * property per element kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TorveRex.WelmeTixRelevant
{
	/// <summary>
	/// Xml里的WdPage类
	/// </summary>
	[Serializable]
	public class WdPage : XmlSaverPaper
	{
		public WdPage() { }
		public WdPage(TemplateModel templateModel, double mm2inch)
		{
			SetPaper(templateModel, mm2inch);
			masksToBoundsType = 0;
			borderDisplay = 0;
			lineType = 0;
			borderHeight = borderWidth = 0.70555556f;
			borderColor = "#FF000000";
			isBorderTemplate = 0;
			lockMovement = 0;
			// The PNG data-URI prefix is removed wherever it appears; backgroundImageBase64 must
			// not be null, since Contains is called on it.
			if (templateModel.backgroundImageBase64.Contains("data:image/png;base64,"))
			{
				bgImage = templateModel.backgroundImageBase64.Replace("data:image/png;base64,", "");
			}
			else
			{
				bgImage = templateModel.backgroundImageBase64;
			}
			useBgImage = 1;
			this.contents = new List<XmlSaverObject>();
			// The divisor passed to every element is 8 whatever value templateModel.dpi holds; the
			// check below assigns the same 8.
			int dpi = 8;
			if (templateModel.dpi == 300 || templateModel.dpi == 200)
			{
				dpi = 8;
			}
			// A null control list yields an empty page. Types are compared case-sensitively, and
			// unknown types add nothing.
			foreach (ControlInfosModel item in templateModel.controlInfos ?? new ControlInfosModel[0])
			{
				if (item.type == "text")
				{//如果是文本元素
					this.contents.Add(new XmlSaverText(item, dpi));
				}
				else if (item.type.Equals("barCode"))
				{//如果是条码元素
					this.contents.Add(new XmlSaverBarcode(item, dpi));
				}
				else if (item.type.Equals("QRCode"))
				{//如果是二维码元素
					this.contents.Add(new XmlSaverQrcode(item, dpi));
				}
				else if (item.type.Equals("line"))
				{//如果是线条元素
					this.contents.Add(new XmlSaverLine(item, dpi));
				}
				else if (item.type.Equals("shape"))
				{//如果是形状元素
					this.contents.Add(new XmlSaverRectangle(item, dpi));
				}
				else if (item.type.Equals("facial") || item.type.Equals("photo"))
				{//如果是图片元素或评价元素
					this.contents.Add(new XmlSaverImage(item, dpi));
				}
				else if (item.type.Equals("timeStamp"))
				{//如果是时间戳元素
					this.contents.Add(new XmlSaverDateTime(item, dpi));
				}
				// This is a separate if rather than part of the chain; because "table" matches no
				// earlier branch, each control still adds at most one element.
				if (item.type == "table")
				{//如果是表格
					this.contents.Add(new XmlSaverTable(item, dpi));
				}
			}
		}

		/// <summary>
		/// 是否为表格模式
		/// </summary>
		public int masksToBoundsType { get; set; }

		/// <summary>
		/// 边框类型：0显示边框、1底部边线、2底部加左侧边线、3顶部边线、4左侧边线
		/// </summary>
		public int borderDisplay { get; set; }

		public int lineType { get; set; }

		public float? borderWidth { get; set; }

		public float? borderHeight { get; set; }

		public string borderColor { get; set; }

		public int isBorderTemplate { get; set; }

		/// <summary>
		/// 0模板锁定行高1放开限制（采用绝对坐标）
		/// </summary>
		public int lockMovement { get; set; }
		public string bgImage { get; set; }
		public int useBgImage { get; set; }

		/// <summary>
		/// Each entry is written under the element name of its runtime type, so an XmlSaverTable
		/// appears as Table.
		/// </summary>
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverText), ElementName = "Text")]
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverBarcode), ElementName = "Barcode")]
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverQrcode), ElementName = "Qrcode")]
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverLine), ElementName = "Line")]
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverRectangle), ElementName = "Rectangle")]
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverImage), ElementName = "Image")]
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverDateTime), ElementName = "DateTime")]
		[System.Xml.Serialization.XmlArrayItem(typeof(XmlSaverTable), ElementName = "Table")]
		public List<XmlSaverObject> contents { get; set; }
	}

	[Serializable]
	public class WdPageContents
	{
		public List<XmlSaverText> Text { get; set; }

		public XmlSaverRectangle Rectangle { get; set; }

		public XmlSaverBarcode Barcode { get; set; }

		public XmlSaverQrcode Qrcode { get; set; }

		public XmlSaverLine Line { get; set; }

		public XmlSaverDateTime DateTime { get; set; }

	}
}
