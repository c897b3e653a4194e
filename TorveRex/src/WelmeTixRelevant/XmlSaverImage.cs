/*
 * Converts a photo or rating-face control into an image element that carries its base64 image
 * text; position and size come from the base constructor.
 */
using System;
using System.Linq;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverImage : XmlSaverObject
	{
		public XmlSaverImage() { }

		public XmlSaverImage(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel.location, dpi)
		{
			if (controlInfosModel != null)
			{
				if (controlInfosModel.type.Equals("photo"))
				{//照片类型
					// Replace strips every occurrence of the PNG data-URI prefix, and text without
					// it is copied unchanged. Control types other than photo and facial leave
					// content null.
					if (controlInfosModel.photoInfo.base64String.Contains("data:image/png;base64,"))
					{
						content = controlInfosModel.photoInfo.base64String.Replace("data:image/png;base64,", "");
					}
					else
					{
						content = controlInfosModel.photoInfo.base64String;
					}
				}
				else if (controlInfosModel.type.Equals("facial"))
				{//评价类型
					if (controlInfosModel.facialInfo.iconBase64.Contains("data:image/png;base64,"))
					{
						content = controlInfosModel.facialInfo.iconBase64.Replace("data:image/png;base64,", "");
					}
					else
					{
						content = controlInfosModel.facialInfo.iconBase64;
					}
				}
				// These three fields are set for every non-null control, whatever its type.
				categoryName = "";
				item = "";
				isFavorite = 0;
			}
		}

		public string content { get; set; }
		public string categoryName { get; set; }
		public string item { get; set; }
		public int isFavorite { get; set; }

	}
}
