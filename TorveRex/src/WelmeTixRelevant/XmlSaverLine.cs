/*
 * Turns a line control into a line element with rectangleType 6, chooses the orientation from
 * lineInfo.lineType, and repeats the dpi-scaled box in w, h, x1 and y1.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverLine : XmlSaverObject
	{
		public XmlSaverLine() { }

		public XmlSaverLine(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel.location, dpi)
		{
			if (controlInfosModel.lineInfo != null)
			{
				// 0 means horizontal; any other value becomes vertical, with lineType 1.
				if (controlInfosModel.lineInfo.lineType == 0)
				{//横线
					rectangleType = 6;
					lineType = 0;
				}
				else
				{//竖线
					rectangleType = 6;
					lineType = 1;
				}
				// The base constructor set borderHeight to 0.70555556, so lineWidth gets that
				// value.
				lineWidth = double.Parse(borderHeight.ToString());
				w = float.Parse(controlInfosModel.location.width.ToString()) / dpi;
				h = float.Parse(controlInfosModel.location.height.ToString()) / dpi;
				y1 = float.Parse(controlInfosModel.location.y.ToString()) / dpi;
				x1 = float.Parse(controlInfosModel.location.x.ToString()) / dpi;
			}
		}

		public int rectangleType { get; set; }
		public double lineWidth { get; set; }

		public float w { get; set; }
		public float h { get; set; }
		public float y1 { get; set; }
		public float x1 { get; set; }
	}
}
