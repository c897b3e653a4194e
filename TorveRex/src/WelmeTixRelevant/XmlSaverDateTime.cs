using System;
using System.Collections.Generic;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverDateTime : XmlSaverTextBase
	{

		public XmlSaverDateTime() { }

		public XmlSaverDateTime(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel, dpi)
		{
			//是否显示Wc日期
			showDate = GetShowDateFormat(Convert.ToInt32(controlInfosModel.timeStampInfo.timestampSelectIndex)) == true ? 1 : 0;
			//是否显示Wc时间
			showTime = GetShowTimeFormat(Convert.ToInt32(controlInfosModel.timeStampInfo.timestampSelectIndex)) == true ? 1 : 0;
			//是否显示前缀，默认为0
			showPrefix = 0;
			//是否显示后缀，默认为0
			showSuffix = 0;
			//是否自定义格式
			isCustomFormat = 1;
			//日期格式
			dateFormat = "yyyy/MM/dd";
			if (showDate == 1)
			{
				dateFormat = controlInfosModel.timeStampInfo.dateFormat;
			}
			//时间格式
			timeFormat = "HH:mm";
			if (showTime == 1)
			{
				timeFormat = controlInfosModel.timeStampInfo.dateFormat;
			}
			//前缀，默认为空
			prefix = "";
			//后缀，默认为空
			suffix = "";
			//创建时间
			DateTime CreatdateTime = TimeStampToDateTime(controlInfosModel.timeStampInfo.timestamp);
			//Unix 毫秒级
			time = DateTimeToLongTimeStamp(CreatdateTime);
			//是否自定义格式（0否1是）
			isCustomFormat = 1;
			//位置宽高
			double deffHeight = (controlInfosModel.location.height * 1.5 - controlInfosModel.location.height) / 2;
			height = float.Parse((controlInfosModel.location.height + deffHeight).ToString()) / dpi;
			width = float.Parse((controlInfosModel.location.width + (double)10).ToString()) / dpi;
			y = float.Parse((controlInfosModel.location.y - deffHeight).ToString()) / dpi;
			x = float.Parse(controlInfosModel.location.x.ToString()) / dpi;
		}


		#region 获取是否显示时间

		/// <summary>
		/// 获取是否显示日期
		/// </summary>
		/// <param name="index"></param>
		/// <returns>true：显示日期，false：不显示日期</returns>
		private bool GetShowDateFormat(int index)
		{
			Dictionary<int, bool> dcItemKeyToIndex = new Dictionary<int, bool>();
			dcItemKeyToIndex.Add(0, true);
			dcItemKeyToIndex.Add(1, true);
			dcItemKeyToIndex.Add(2, true);
			dcItemKeyToIndex.Add(3, true);
			dcItemKeyToIndex.Add(4, true);
			dcItemKeyToIndex.Add(5, false);
			dcItemKeyToIndex.Add(6, false);
			dcItemKeyToIndex.Add(7, false);
			dcItemKeyToIndex.Add(8, true);
			dcItemKeyToIndex.Add(9, true);
			dcItemKeyToIndex.Add(10, true);
			dcItemKeyToIndex.Add(11, true);
			dcItemKeyToIndex.Add(12, true);
			dcItemKeyToIndex.Add(13, true);
			dcItemKeyToIndex.Add(14, true);
			dcItemKeyToIndex.Add(15, true);
			dcItemKeyToIndex.Add(16, true);
			dcItemKeyToIndex.Add(17, true);
			dcItemKeyToIndex.Add(18, true);
			dcItemKeyToIndex.Add(19, true);
			dcItemKeyToIndex.Add(20, true);
			dcItemKeyToIndex.Add(21, true);
			dcItemKeyToIndex.Add(22, true);
			dcItemKeyToIndex.Add(23, true);
			dcItemKeyToIndex.Add(24, false);
			dcItemKeyToIndex.Add(25, false);
			dcItemKeyToIndex.Add(26, false);
			dcItemKeyToIndex.Add(27, false);

			return dcItemKeyToIndex[index];
		}

		/// <summary>
		/// 获取是否显示时间
		/// </summary>
		/// <param name="index"></param>
		/// <returns>true：显示时间，false：不显示时间</returns>
		private bool GetShowTimeFormat(int index)
		{
			Dictionary<int, bool> dcItemKeyToIndex = new Dictionary<int, bool>();
			dcItemKeyToIndex.Add(0, false);
			dcItemKeyToIndex.Add(1, false);
			dcItemKeyToIndex.Add(2, false);
			dcItemKeyToIndex.Add(3, false);
			dcItemKeyToIndex.Add(4, false);
			dcItemKeyToIndex.Add(5, true);
			dcItemKeyToIndex.Add(6, true);
			dcItemKeyToIndex.Add(7, true);
			dcItemKeyToIndex.Add(8, false);
			dcItemKeyToIndex.Add(9, false);
			dcItemKeyToIndex.Add(10, false);
			dcItemKeyToIndex.Add(11, false);
			dcItemKeyToIndex.Add(12, false);
			dcItemKeyToIndex.Add(13, false);
			dcItemKeyToIndex.Add(14, false);
			dcItemKeyToIndex.Add(15, false);
			dcItemKeyToIndex.Add(16, false);
			dcItemKeyToIndex.Add(17, false);
			dcItemKeyToIndex.Add(18, false);
			dcItemKeyToIndex.Add(19, false);
			dcItemKeyToIndex.Add(20, false);
			dcItemKeyToIndex.Add(21, false);
			dcItemKeyToIndex.Add(22, true);
			dcItemKeyToIndex.Add(23, true);
			dcItemKeyToIndex.Add(24, true);
			dcItemKeyToIndex.Add(25, true);
			dcItemKeyToIndex.Add(26, true);
			dcItemKeyToIndex.Add(27, true);

			return dcItemKeyToIndex[index];
		}

		#endregion

		#region 时间戳转DateTime
		private DateTime TimeStampToDateTime(long timeStamp)
		{
			System.DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			return dateTimeStart.AddSeconds(timeStamp).ToLocalTime();
		}
		#endregion
		#region DateTime转时间戳（Unix毫秒级）
		private long DateTimeToLongTimeStamp(DateTime dateTime)
		{
			System.DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			return (long)(dateTime.ToUniversalTime() - dateTimeStart).TotalMilliseconds;
		}
		#endregion

		/// <summary>
		/// 是否显示前缀：0 否，1 是
		/// </summary>
		public int showPrefix { get; set; }

		/// <summary>
		/// 是否显示后缀：0 否，1 是
		/// </summary>
		public int showSuffix { get; set; }

		/// <summary>
		/// 前缀
		/// </summary>
		public string prefix { get; set; }

		/// <summary>
		/// 后缀
		/// </summary>
		public string suffix { get; set; }

		/// <summary>
		/// 是否自定义时间：0 否，1 是
		/// </summary>
		public int isCustomTime { get; set; }

		/// <summary>
		/// 时间 Unix 毫秒级
		/// </summary>
		public long time { get; set; }

		/// <summary>
		/// 是否自定义格式：0 否，1 是
		/// </summary>
		public int isCustomFormat { get; set; }

		/// <summary>
		/// 0 不显示date，1 显示date
		/// </summary>
		public int showDate { get; set; }

		/// <summary>
		/// 0 不显示Time，1 显示Time
		/// </summary>
		public int showTime { get; set; }

		/// <summary>
		/// 日期格式
		/// </summary>
		public string dateFormat { get; set; }

		/// <summary>
		/// 时间格式
		/// </summary>
		public string timeFormat { get; set; }

		/// <summary>
		/// 自定义时间格式
		/// </summary>
		public string customFormat { get; set; }
	}
}
