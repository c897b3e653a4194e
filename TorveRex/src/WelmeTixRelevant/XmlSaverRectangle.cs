/*
 * Converts a shape control into a rectangle element by mapping its shape type and fill flag and
 * scaling its line width by dpi.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverRectangle : XmlSaverObject
	{
		public XmlSaverRectangle() { }

		public XmlSaverRectangle(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel.location, dpi)
		{
			if (controlInfosModel != null)
			{
				// shapeType 0 maps to 1, 1 maps to 2, and any other value maps to 0.
				if (controlInfosModel.shapeInfo.shapeType == 0)
				{//矩形
					rectangleType = 1;
				}
				else if (controlInfosModel.shapeInfo.shapeType == 1)
				{//椭圆
					rectangleType = 2;
				}
				else
				{//直线
					rectangleType = 0;
				}
				bgAlpha = controlInfosModel.shapeInfo.fill == true ? 1 : 0;
				fillColor = "#FF000000";
				// The scaled width goes to both borderHeight and lineWidth.
				borderHeight = lineWidth = float.Parse(controlInfosModel.shapeInfo.lineWidth.ToString()) / dpi;
			}
		}


		public int rectangleType { get; set; }

		public int bgAlpha { get; set; }

		public string fillColor { get; set; }

		public float lineWidth { get; set; }
	}
}
