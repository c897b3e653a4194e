/*
 * Turns a QR-code control into an XML element that holds its text, with qrCodeType fixed at 0 and
 * multiplier at 1; position comes from the base constructor.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverQrcode : XmlSaverObject
	{
		public XmlSaverQrcode() { }
		public XmlSaverQrcode(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel.location, dpi)
		{
			qrCodeType = 0;
			textContent = controlInfosModel.QRCodeInfo.text;
			multiplier = 1;
		}


		public int qrCodeType { get; set; }

		/// <summary>
		/// 二维码文字内容
		/// </summary>
		public string textContent { get; set; }

		/// <summary>
		///颜色深度：0.1~100,1是二值化，值越大颜色越黑
		/// </summary>
		public float multiplier { get; set; }

	}
}
