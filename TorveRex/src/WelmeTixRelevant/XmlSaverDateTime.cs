/*
 * Builds a timestamp element for XML from a timestamp control. The selected format index is looked
 * up in two fixed tables that decide whether the date part, the time part or both are shown. The
 * format strings, the stored millisecond time and an enlarged box are then derived from the
 * control. The base text constructor runs first, so the position set here overwrites what
 * XmlSaverObject computed.
 */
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
			// Both format fields are read from the same timeStampInfo.dateFormat when their part
			// is shown; a hidden part keeps its hard-coded default pattern.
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
			// deffHeight is a quarter of the height, so the box grows to 1.25 times its height and
			// y moves up by that quarter, which keeps the bottom edge in place; width gains 10
			// pixels before the dpi division. With height 40, width 100, y 60 and dpi 8 this gives
			// height 6.25, width 13.75 and y 6.25.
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
			// Keys 0 to 27 say whether the date part shows: 0-4 and 8-23 show it, 5-7 and 24-27 do
			// not. An index outside 0-27 makes the indexer throw KeyNotFoundException, and the
			// table is rebuilt on every call.
			Dictionary<int, bool> showDateByIndex = new Dictionary<int, bool>();
			showDateByIndex.Add(0, true);
			showDateByIndex.Add(1, true);
			showDateByIndex.Add(2, true);
			showDateByIndex.Add(3, true);
			showDateByIndex.Add(4, true);
			showDateByIndex.Add(5, false);
			showDateByIndex.Add(6, false);
			showDateByIndex.Add(7, false);
			showDateByIndex.Add(8, true);
			showDateByIndex.Add(9, true);
			showDateByIndex.Add(10, true);
			showDateByIndex.Add(11, true);
			showDateByIndex.Add(12, true);
			showDateByIndex.Add(13, true);
			showDateByIndex.Add(14, true);
			showDateByIndex.Add(15, true);
			showDateByIndex.Add(16, true);
			showDateByIndex.Add(17, true);
			showDateByIndex.Add(18, true);
			showDateByIndex.Add(19, true);
			showDateByIndex.Add(20, true);
			showDateByIndex.Add(21, true);
			showDateByIndex.Add(22, true);
			showDateByIndex.Add(23, true);
			showDateByIndex.Add(24, false);
			showDateByIndex.Add(25, false);
			showDateByIndex.Add(26, false);
			showDateByIndex.Add(27, false);

			return showDateByIndex[index];
		}

		/// <summary>
		/// 获取是否显示时间
		/// </summary>
		/// <param name="index"></param>
		/// <returns>true：显示时间，false：不显示时间</returns>
		private bool GetShowTimeFormat(int index)
		{
			// The time part shows for 5-7 and 22-27. Together with the date table, every index
			// shows at least one part: 0-4 and 8-21 show the date only, 5-7 and 24-27 the time
			// only, and 22-23 both.
			Dictionary<int, bool> showTimeByIndex = new Dictionary<int, bool>();
			showTimeByIndex.Add(0, false);
			showTimeByIndex.Add(1, false);
			showTimeByIndex.Add(2, false);
			showTimeByIndex.Add(3, false);
			showTimeByIndex.Add(4, false);
			showTimeByIndex.Add(5, true);
			showTimeByIndex.Add(6, true);
			showTimeByIndex.Add(7, true);
			showTimeByIndex.Add(8, false);
			showTimeByIndex.Add(9, false);
			showTimeByIndex.Add(10, false);
			showTimeByIndex.Add(11, false);
			showTimeByIndex.Add(12, false);
			showTimeByIndex.Add(13, false);
			showTimeByIndex.Add(14, false);
			showTimeByIndex.Add(15, false);
			showTimeByIndex.Add(16, false);
			showTimeByIndex.Add(17, false);
			showTimeByIndex.Add(18, false);
			showTimeByIndex.Add(19, false);
			showTimeByIndex.Add(20, false);
			showTimeByIndex.Add(21, false);
			showTimeByIndex.Add(22, true);
			showTimeByIndex.Add(23, true);
			showTimeByIndex.Add(24, true);
			showTimeByIndex.Add(25, true);
			showTimeByIndex.Add(26, true);
			showTimeByIndex.Add(27, true);

			return showTimeByIndex[index];
		}

		#endregion

		#region 时间戳转DateTime
		/// <summary>
		/// Reads the timestamp as whole seconds since the Unix epoch in UTC and returns the
		/// matching local time.
		/// </summary>
		private DateTime TimeStampToDateTime(long timeStamp)
		{
			System.DateTime dateTimeStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			return dateTimeStart.AddSeconds(timeStamp).ToLocalTime();
		}
		#endregion
		#region DateTime转时间戳（Unix毫秒级）
		/// <summary>
		/// Converts back to UTC and returns milliseconds since the Unix epoch, so a seconds value
		/// passed through TimeStampToDateTime comes out multiplied by 1000: 90 becomes 90000.
		/// </summary>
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
