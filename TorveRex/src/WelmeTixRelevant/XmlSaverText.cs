/*
 * Turns a text control into a text element: it uses the text for both content and textDataFormat
 * and enlarges the box after the base text settings.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverText : XmlSaverTextBase
	{
		public XmlSaverText() { }

		public XmlSaverText(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel, dpi)
		{
			content = controlInfosModel.textInfo.text;
			// Height grows by a quarter upward, which keeps the bottom edge in place; width gains
			// 1 after the dpi division.
			double deffHeight = (controlInfosModel.location.height * 1.5 - controlInfosModel.location.height) / 2;
			height = float.Parse((controlInfosModel.location.height + deffHeight).ToString()) / dpi;
			width = float.Parse(controlInfosModel.location.width.ToString()) / dpi + 1;
			y = float.Parse((controlInfosModel.location.y - deffHeight).ToString()) / dpi;
			x = float.Parse(controlInfosModel.location.x.ToString()) / dpi;
			textDataFormat = controlInfosModel.textInfo.text;  //文本格式
		}

		public string content { get; set; }

	}
}
