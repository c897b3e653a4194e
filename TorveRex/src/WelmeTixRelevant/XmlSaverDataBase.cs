/*
 * Abstract base that adds two string binding fields to the element base; the constructor only
 * passes the control's location and dpi upward, so both fields start null.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public abstract class XmlSaverDataBase : XmlSaverObject
	{
		public XmlSaverDataBase() { }

		public XmlSaverDataBase(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel.location, dpi)
		{
		}

		/// <summary>
		/// 绑定的数据，如时间类的时间格式，文本：类型没有绑定数据为空
		/// </summary>
		public string textDataFormat { get; set; }

		/// <summary>
		/// 下标，点击多个分别为对应下标，后台取集合的下标获取具体数据
		/// </summary>
		public string selectedDataIndexs { get; set; }

	}
}
