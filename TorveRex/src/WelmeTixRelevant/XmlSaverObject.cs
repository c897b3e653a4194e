/*
 * Abstract base of all label elements serialized to XML. The XmlInclude attributes list the eight
 * derived types so that XmlSerializer can write them through XmlSaverObject references. The
 * location constructor fills default border, lock and template values, copies the rotation and
 * converts the box from pixels by dividing by dpi. Derived constructors run afterwards and may
 * overwrite any of these.
 */
using System;
using System.Xml.Serialization;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverText))]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverBarcode))]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverQrcode))]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverLine))]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverRectangle))]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverImage))]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverDateTime))]
	[System.Xml.Serialization.XmlInclude(typeof(XmlSaverTable))]
	public abstract class XmlSaverObject
	{
		public XmlSaverObject() { }
		public XmlSaverObject(LocationModel locationModel, int dpi)
		{
			lockMovement = "0";
			isTemplate = 0;
			orientation = locationModel.rotateAngle;
			borderDisplay = 0;
			// Shared default thickness for both border directions.
			borderWidth = borderHeight = 0.70555556;
			borderColor = "#FF000000";
			lineType = 0;
			#region 赋值
			// Every coordinate uses the same divisor: x 80 with dpi 8 gives 10.
			height = float.Parse(locationModel.height.ToString()) / dpi;
			width = float.Parse(locationModel.width.ToString()) / dpi;
			y = float.Parse(locationModel.y.ToString()) / dpi;
			x = float.Parse(locationModel.x.ToString()) / dpi;
			#endregion
		}

		public float? x { get; set; }
		public float? y { get; set; }
		public float? width { get; set; }
		public float? height { get; set; }
		/// <summary>
		/// 边框类型：0显示边框、1底部边线、2底部加左侧边线、3顶部边线、4左侧边线
		/// </summary>
		public int? borderDisplay { get; set; }

		/// <summary>
		/// 线性样式：0实线、1虚线、2点线、3点划线、4双点划线
		/// </summary>
		public int? lineType { get; set; }
		public double? borderHeight { get; set; }
		public double? borderWidth { get; set; }
		public string borderColor { get; set; }
		public int? orientation { get; set; }
		public string lockMovement { get; set; }
		public int isTemplate { get; set; }
	}
}
