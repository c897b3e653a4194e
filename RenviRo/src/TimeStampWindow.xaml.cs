/*
 * Lets the user pick a date, a time and one of 28 display formats, shows a live preview of the
 * chosen format, and hands the result back through TransfEvent as a TimeStampModel with a rotation
 * and a horizontal and vertical position. The parameterless constructor starts from the current
 * time. The other constructor restores a passed model, preferring its numeric TimeStamp in Unix
 * seconds over DtDateTime. Both fill the spinners before binding the format list. Each year,
 * month, day, hour or minute change and each selection change rebuilds the date through GetDate
 * and renders it through GetPreview; submitting writes everything back and closes.
 */
using TorveRex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace RenviRo
{
    /// <summary>
    /// TimeStampWindow.xaml 的交互逻辑
    /// </summary>
    public partial class TimeStampWindow : Window
    {
        #region 委托和事件
        /// <summary>
        /// Subscribers receive the filled TimeStampModel when the user confirms; btn_submit_Click
        /// raises it once, just before closing.
        /// </summary>
        public delegate void TransfDelegate(TimeStampModel timeStampModel);
        public event TransfDelegate TransfEvent;
        #endregion

        #region 私有字段
        /// <summary>
        /// Each of these five flags starts true. The first ValueChanged of its spinner clears it
        /// and returns without touching the preview; later changes refresh the preview normally.
        /// The first writes to the spinners are the ones SetDateTime makes in the constructor.
        /// </summary>
        private bool isYearLoading = true;
        private bool isMonthLoading = true;
        private bool isDayLoading = true;
        private bool isHourLoading = true;
        private bool isMinuteLoading = true;
        /// <summary>
        /// Sample renderings of dtNow shown in lb_dateTime, one per format; an entry's Key and its
        /// position are both the format index 0 to 27.
        /// </summary>
        private List<ListBoxModel> lbList = null;
        /// <summary>
        /// Maps a format index to a format string. SetTimeList fills it, and only btn_submit_Click
        /// reads it, to store TimeStampFormat, so its keys must cover every index the list can
        /// select.
        /// </summary>
        private Dictionary<int, string> timeDic = null;
        /// <summary>
        /// Date the window opens with: the current time, or the date restored from the passed
        /// model.
        /// </summary>
        private DateTime dtNow;
        /// <summary>
        /// Null when opened through the parameterless constructor; btn_submit_Click then creates a
        /// new model.
        /// </summary>
        private TimeStampModel timeStampModel;

        #endregion
        #region 构造函数
        /// <summary>
        /// 构造函数
        /// </summary>
        public TimeStampWindow()
        {
            InitializeComponent();
            dtNow = DateTime.Now;
            tab_point.Visibility = Visibility.Collapsed;
            // The spinners are filled before the list is bound, so any preview built when a format
            // gets selected already reads dtNow's values.
            SetDateTime();
            SetDateFormat();
            SetTimeList();
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public TimeStampWindow(TimeStampModel _timeStampModel)
        {
            InitializeComponent();
            tab_point.Visibility = Visibility.Visible;

            // The passed model is kept and edited in place, so the same instance is sent back
            // through TransfEvent.
            timeStampModel = _timeStampModel;
            dtNow = timeStampModel.DtDateTime;
            double nTimeStamp = 0;
            // TimeStamp wins over DtDateTime when it parses as a number: "86400" gives 1970-01-02
            // 00:00:00 whatever DtDateTime held. If it does not parse, DtDateTime is used as is.
            bool bIsTime = double.TryParse(timeStampModel.TimeStamp, out nTimeStamp);
            if (bIsTime)
            {
                dtNow = ConvertTimestamp(double.Parse(timeStampModel.TimeStamp));
            }
     
            SetDateTime();
            SetDateFormat();
            SetTimeList();
            // Restores the format chosen earlier, overriding the index 0 that SetDateFormat
            // selected.
            lb_dateTime.SelectedIndex = timeStampModel.SelectIndex;
            // Model lengths are in units multiplied by Global.dpiPara. The spinners show them
            // divided by it, and btn_submit_Click multiplies back.
            wz_height.Value = Convert.ToDouble(timeStampModel.Elength / Global.dpiPara);
            wz_width.Value = Convert.ToDouble(timeStampModel.Wlength / Global.dpiPara);
            // Stored Hlength and Vlength exclude an offset. When isHorizontal is true, dBlank
            // belongs to the horizontal axis and paperMargin to the vertical; otherwise they swap.
            // With dpiPara 2, Hlength 100, dBlank 10 and horizontal, the spinner shows (100 + 10)
            // / 2 = 55, and submitting 55 gives 55 * 2 - 10 = 100 again.
            if (timeStampModel.isHorizontal)
            {
                wz_horizontal.Value = (timeStampModel.Hlength + timeStampModel.dBlank) / Global.dpiPara;
                wz_Vertical.Value = (timeStampModel.Vlength + timeStampModel.paperMargin) / Global.dpiPara;
            }
            else
            {
                wz_horizontal.Value = (timeStampModel.Hlength + timeStampModel.paperMargin)  / Global.dpiPara;
                wz_Vertical.Value = (timeStampModel.Vlength + timeStampModel.dBlank)  / Global.dpiPara;
            }
            // Only the four right angles select a button; any other angle leaves the radio buttons
            // as the XAML defines them.
            switch ((int)timeStampModel.Rotate)
            {
                case 0:
                    rb_0.IsChecked = true;
                    break;
                case 90:
                    rb_90.IsChecked = true;
                    break;
                case 180:
                    rb_180.IsChecked = true;
                    break;
                case 270:
                    rb_270.IsChecked = true;
                    break;
                default:
                    break;
            }
            // tb_preview now holds the text rendered for the restored date and format. It is
            // captured as the old preview before the user edits anything.
            if (timeStampModel.IsAgain)
            {
                timeStampModel.StrOldPreview = tb_preview.Text;
            }
        }
        /// <summary>
        /// 移除窗口图标
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSourceInitialized(EventArgs e)
        {
            IconHelper.RemoveIcon(this);
        }

        /// <summary>
        /// Treats the value as seconds since 1970-01-01 00:00:00, with DateTimeKind Unspecified and
        /// no time-zone shift; it is the inverse of GetTimeStamp. Example: 946684800 gives
        /// 2000-01-01 00:00:00.
        /// </summary>
        private DateTime ConvertTimestamp(double timestamp)
        {
            DateTime converted = new DateTime(1970, 1, 1, 0, 0, 0, 0);
            return converted.AddSeconds(timestamp);
        }
        #endregion

        #region 成员方法
        /// <summary>
        /// 设置时间格式
        /// </summary>
        private void SetTimeList()
        {
            // Indexes 0 to 27 line up with the Keys built in SetDateFormat and with the cases of
            // GetPreview. Several indexes share one format string, so the index, not the string,
            // identifies the choice.
            timeDic = new Dictionary<int, string>();
            timeDic.Add(0, "yyyy/MM/dd");
            timeDic.Add(1, "yyyy年MM月dd日");
            timeDic.Add(2, "yyyy年MM月dd日");
            timeDic.Add(3, "yy/MM/dd");
            timeDic.Add(4, "yyyy年MM月");
            timeDic.Add(5, "hh时mm分ss秒"); 
            timeDic.Add(6, "hh时mm分");
            timeDic.Add(7, "hh:mm");
            timeDic.Add(8, "yyyy年MM月dd日");       //大写时间
            timeDic.Add(9, "yyyy年MM月dd日");        //大写时间
            timeDic.Add(10, "yyyy年MM月");            //大写时间
            timeDic.Add(11, "MM/dd/yyyy");
            timeDic.Add(12, "MM/dd/yyyy");
            timeDic.Add(13, "MM/dd/yyyy");
            timeDic.Add(14, "MM/dd/yy");
            timeDic.Add(15, "yyyy/MM/dd");
            timeDic.Add(16, "dd/MM/yyyy");
            timeDic.Add(17, "MM/dd/yyyy");
            timeDic.Add(18, "MM/dd/yy");
            timeDic.Add(19, "dd/MM/yyyy");
            timeDic.Add(20, "MM/yy");
            timeDic.Add(21, "MM-yy");
            timeDic.Add(22, "MM/dd/yyyy HH:mm");
            timeDic.Add(23, "MM/dd/yyyy HH:mm:ss");
            timeDic.Add(24, "HH:mm");
            timeDic.Add(25, "HH:mm:ss");
            timeDic.Add(26, "HH:mm");
            timeDic.Add(27, "HH:mm:ss");

        }
        /// <summary>
        /// 设置时间
        /// </summary>
        private void SetDateTime()
        {
            num_year.Value = dtNow.Year;
            num_month.Value = dtNow.Month;
            // Maximum is set before Value so the day fits the month: 29 for February 2024, 28 for
            // February 2023.
            num_day.Maximum = DateTime.DaysInMonth(dtNow.Year, dtNow.Month);
            num_day.Value = dtNow.Day;
            num_hour.Value = dtNow.Hour;
            num_Minute.Value = dtNow.Minute;
        }
        /// <summary>
        /// 设置格式
        /// </summary>
        private void SetDateFormat()
        {
            // Each entry's Key equals its position, so SelectedIndex and SelectedValue name the
            // same format; the texts match what GetPreview renders for dtNow.
            lbList = new List<ListBoxModel>();
            // In a .NET format string '/' is the culture's date separator, so a culture using '-'
            // would print dashes; the Replace forces slashes.
            string strDate = dtNow.ToString("yyyy/MM/dd").Replace("-", "/");
            lbList.Add(new ListBoxModel() { Key = "0", Value = strDate });

            string str00 = dtNow.ToString("yyyy年MM月dd日");
            lbList.Add(new ListBoxModel() { Key = "1", Value = str00 });
            string str11 = dtNow.ToString("yyyy年MM月dd日") + dtNow.ToString("dddd");
            lbList.Add(new ListBoxModel() { Key = "2", Value = str11 });
            string str12 = dtNow.ToString("yy.MM.dd"); ;
            lbList.Add(new ListBoxModel() { Key = "3", Value = str12 });
            string str13 = dtNow.ToString("yyyy年MM月");
            lbList.Add(new ListBoxModel() { Key = "4", Value = str13 });
            string strtime = dtNow.ToString("HH时mm分ss秒");
            lbList.Add(new ListBoxModel() { Key = "5", Value = strtime });
            string strtime2 = dtNow.ToString("HH时mm分");
            lbList.Add(new ListBoxModel() { Key = "6", Value = strtime2 });
            // 12-hour clock with the current culture's AM/PM designator, left as the culture
            // writes it, unlike entries 22 to 25.
            string strtime3 = String.Format("{0:hh:mm tt}", dtNow); ;
            lbList.Add(new ListBoxModel() { Key = "7", Value = strtime3 });
            var dateTimeHelper = new DateTimeHelper();
            string strdt = dateTimeHelper.dateToUpper(dtNow);
            lbList.Add(new ListBoxModel() { Key = "8", Value = strdt });
            lbList.Add(new ListBoxModel() { Key = "9", Value = strdt + dtNow.ToString("dddd") });
            // Keeps only the dateToUpper text before the first '月' and appends '月' again, dropping
            // what follows the month.
            string[] str_month = strdt.Split('月');
            lbList.Add(new ListBoxModel() { Key = "10", Value = str_month[0] + "月" });
            string str02 = dtNow.ToString("MM/dd/yyyy").Replace("-", "/");
            lbList.Add(new ListBoxModel() { Key = "11", Value = str02 });
            // en-GB is passed so day and month names come out in English whatever the current
            // culture is.
            string str03 = dtNow.ToString("dddd, MMMM dd, yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            lbList.Add(new ListBoxModel() { Key = "12", Value = str03 });
            string str04 = dtNow.ToString("MMMM dd, yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            lbList.Add(new ListBoxModel() { Key = "13", Value = str04 });
            string str05 = dtNow.ToString("MM/dd/yy").Replace("-", "/");
            lbList.Add(new ListBoxModel() { Key = "14", Value = str05 });
            // Uses the current culture's short date pattern, so this entry's text depends on the
            // machine settings.
            string str06 = dtNow.ToShortDateString().ToString();
            lbList.Add(new ListBoxModel() { Key = "15", Value = str06 });
            string str07 = dtNow.ToString("dd-MMMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            lbList.Add(new ListBoxModel() { Key = "16", Value = str07 });
            string str08 = dtNow.ToString("MM.dd.yyyy");
            lbList.Add(new ListBoxModel() { Key = "17", Value = str08 });
            string str09 = dtNow.ToString("MMMM. dd, yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            lbList.Add(new ListBoxModel() { Key = "18", Value = str09 });
            string str10 = dtNow.ToString("dd MMMM yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            lbList.Add(new ListBoxModel() { Key = "19", Value = str10 });
            string str14 = dtNow.ToString("MMMM yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            lbList.Add(new ListBoxModel() { Key = "20", Value = str14 });
            string str18 = dtNow.ToString("MMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
            lbList.Add(new ListBoxModel() { Key = "21", Value = str18 });
            string str15 = String.Format("{0:MM/dd/yyyy hh:mm tt}", dtNow).Replace("-", "/");
            // Turns the Chinese morning and afternoon designators, which the current culture may
            // emit for tt, into AM and PM; other cultures' designators pass through unchanged.
            str15 = str15.Replace("上午", "AM").Replace("下午","PM");
            lbList.Add(new ListBoxModel() { Key = "22", Value = str15 });
            string str16 = String.Format("{0:MM/dd/yyyy hh:mm:ss tt}", dtNow).Replace("-", "/");
            str16 = str16.Replace("上午", "AM").Replace("下午", "PM");
            lbList.Add(new ListBoxModel() { Key = "23", Value = str16 });
            string str17 = String.Format("{0:hh:mm tt}", dtNow).Replace("-", "/");
            str17 = str17.Replace("上午", "AM").Replace("下午", "PM");
            lbList.Add(new ListBoxModel() { Key = "24", Value = str17 });
            string str19 = String.Format("{0:hh:mm:ss tt}", dtNow).Replace("-", "/");
            str19 = str19.Replace("上午", "AM").Replace("下午", "PM");
            lbList.Add(new ListBoxModel() { Key = "25", Value = str19 });
            string str20 = dtNow.ToString("HH:mm");
            lbList.Add(new ListBoxModel() { Key = "26", Value = str20 });
            string str21 = dtNow.ToString("HH:mm:ss");
            lbList.Add(new ListBoxModel() { Key = "27", Value = str21 });
            // Binding by Key and Value lets lb_dateTime show the sample text while the position
            // indexes the format.
            lb_dateTime.ItemsSource = lbList;
            lb_dateTime.SelectedValuePath = "Key";
            lb_dateTime.DisplayMemberPath = "Value";
            // Selecting index 0 raises SelectionChanged when the list had no selection, which
            // renders the first preview.
            lb_dateTime.SelectedIndex = 0;
        }
        //验证 是否为闰年,消除每四年出现的2月29日问题   
        private bool CheckLeapYear(int year)
        {
            // Gregorian rule: a year is a leap year if divisible by 4 but not by 100, or if
            // divisible by 400. 2024 and 2000 are leap years, 1900 is not.
            if ((year % 4 == 0 && year % 100 != 0) || (year % 400 == 0))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Row shape for lb_dateTime: Key is the format index as text, Value the sample rendering.
        /// </summary>
        public class ListBoxModel
        {
            public string Key { get; set; }
            public string Value { get; set; }
        }
        #endregion
        #region 控件事件
        /// <summary>
        /// 选中日期格式
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void lb_dateTime_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The preview is built from the spinners rather than dtNow, so edits made before
            // picking a format are kept.
            DateTime dt = GetDate();
            tb_preview.Text = GetPreview(lb_dateTime.SelectedIndex, dt);
        }
        /// <summary>
        /// 获取时间
        /// </summary>
        private DateTime GetDate()
        {
            //编写自定义格式  
            //获取年
            string strYear = num_year.Value.ToString();
            // GetDate builds a fixed-width yyyyMMddHHmmss string from the spinners and parses it
            // back, so each part must fill exactly its width. The year is left-padded to four
            // digits and the other parts to two. Example: 999, 3, 5, 9, 7 with the clock at second
            // 4 gives "09990305090704", which is 0999-03-05 09:07:04.
            if (strYear.Length < 4) strYear = strYear.PadLeft(4, '0');
            //获取月
            string strMonth = num_month.Value < 10 ? "0" + num_month.Value : num_month.Value.ToString();
            //获取日
            string strDay = num_day.Value < 10 ? "0" + num_day.Value : num_day.Value.ToString();

            //时
            string strHour = num_hour.Value < 10 ? "0" + num_hour.Value : num_hour.Value.ToString();
            //分
            string strMin = num_Minute.Value < 10 ? "0" + num_Minute.Value : num_Minute.Value.ToString();
            // Seconds have no spinner and come from the current clock, so two calls a second apart
            // can return different times.
            string Second = DateTime.Now.Second < 10 ? "0" + DateTime.Now.Second : DateTime.Now.Second.ToString();

            string strdate = strYear + strMonth + strDay + strHour + strMin+ Second;
            // ParseExact throws a FormatException if the string is not a valid date in exactly
            // this pattern.
            return DateTime.ParseExact(strdate, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// 获取时间
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        private string GetPreview(int index, DateTime dateTime)
        {
            //获取大写时间
            var dateTimeHelper = new DateTimeHelper();
            // Index -1 (nothing selected), or any index above 27, matches no case and yields an
            // empty preview.
            string t_date = "";
            switch (index)
            {
                case 0:
                    t_date = dateTime.ToString("yyyy/MM/dd");
                    break;
                case 1:
                    t_date = dateTime.ToString("yyyy年MM月dd日");
                    break;
                case 2:
                    // dddd appends the weekday name in the current culture, with no separator.
                    t_date = dateTime.ToString("yyyy年MM月dd日") + dateTime.ToString("dddd");
                    break;
                case 3:
                    t_date = dateTime.ToString("yy.MM.dd");
                    break;
                case 4:
                    t_date = dateTime.ToString("yyyy年MM月");
                    break;
                case 5:
                    t_date = dateTime.ToString("HH时mm分ss秒");
                    break;
                case 6:
                    t_date = dateTime.ToString("HH时mm分");
                    break;
                case 7:
                    t_date = String.Format("{0:hh:mm tt}", dateTime);
                    break;
                case 8:
                    // Cases 8 to 10 all build on the text dateToUpper returns.
                    t_date = dateTimeHelper.dateToUpper(dateTime);
                    break;
                case 9:
                    t_date = dateTimeHelper.dateToUpper(dateTime) + dateTime.ToString("dddd");
                    break;
                case 10:
                    // As in SetDateFormat, the text before the first '月' plus '月' is kept,
                    // dropping what follows the month.
                    string[] str_month = dateTimeHelper.dateToUpper(dateTime).Split('月');
                    t_date = str_month[0]+"月";
                    break;
                case 11:
                    t_date = dateTime.ToString("MM/dd/yyyy").Replace("-", "/");
                    break;
                case 12:
                    t_date = dateTime.ToString("dddd, MMMM dd, yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 13:
                    t_date = dateTime.ToString("MMMM dd, yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 14:
                    t_date = dateTime.ToString("MM/dd/yy").Replace("-", "/");
                    break;
                case 15:
                    // Current culture short date, so the result varies by machine.
                    t_date = dateTime.ToShortDateString().ToString();
                    break;
                case 16:
                    t_date = dateTime.ToString("dd-MMMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 17:
                    t_date = dateTime.ToString("MM.dd.yyyy");
                    break;
                case 18:
                    t_date = dateTime.ToString("MMMM. dd, yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 19:
                    t_date = dateTime.ToString("dd MMMM yyyy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 20:
                    t_date = dateTime.ToString("MMMM yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 21:
                    t_date = dateTime.ToString("MMM-yy", System.Globalization.CultureInfo.CreateSpecificCulture("en-GB"));
                    break;
                case 22:
                    // Cases 22 to 25 apply the same AM/PM substitution as SetDateFormat, so the
                    // preview and the list sample agree.
                    t_date = String.Format("{0:MM/dd/yyyy hh:mm tt}", dateTime).Replace("-", "/");
                    t_date = t_date.Replace("上午", "AM").Replace("下午", "PM");
                    break;
                case 23:
                    t_date = String.Format("{0:MM/dd/yyyy hh:mm:ss tt}", dateTime).Replace("-", "/");
                    t_date = t_date.Replace("上午", "AM").Replace("下午", "PM");
                    break;
                case 24:
                    t_date = String.Format("{0:hh:mm tt}", dateTime).Replace("-", "/");
                    t_date = t_date.Replace("上午", "AM").Replace("下午", "PM");
                    break;
                case 25:
                    t_date = String.Format("{0:hh:mm:ss tt}", dateTime).Replace("-", "/");
                    t_date = t_date.Replace("上午", "AM").Replace("下午", "PM");
                    break;
                case 26:
                    t_date = dateTime.ToString("HH:mm");
                    break;
                case 27:
                    t_date = dateTime.ToString("HH:mm:ss");
                    break;

            }
            return t_date;

        }
        /// <summary>
        /// 月份修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void num_month_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The first call only clears the flag; see isYearLoading.
            if (isMonthLoading)
            {
                isMonthLoading = false;
                return;
            }
            // Sets the day limit for the new month. February checks the year in num_year, whose
            // .Value is read directly.
            if (num_month.Value == 2)
            {
                bool IsRunNian = CheckLeapYear(num_year.Value.Value);
                if (IsRunNian)
                {
                    num_day.Maximum = 29;
                   
                }
                else
                {
                    num_day.Maximum = 28;
                   
                }
            }
            else if (num_month.Value == 1 || num_month.Value == 3 || num_month.Value == 5 || num_month.Value == 7 || num_month.Value == 8 || num_month.Value == 10 || num_month.Value == 12)
            {
                num_day.Maximum = 31;
            }
            else if (num_month.Value == 4 || num_month.Value == 6 || num_month.Value == 9 || num_month.Value == 11)
            {
                num_day.Maximum = 30;
            }
            // Clamps the day to the new limit before building the date, so 31 March moved to April
            // becomes 30 and GetDate gets a valid day.
            if (num_day.Value > num_day.Maximum)
            {
                num_day.Value = num_day.Maximum;
              
            }
            DateTime dt = GetDate();
            tb_preview.Text = GetPreview(lb_dateTime.SelectedIndex, dt);
        }

        /// <summary>
        /// 年变更时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void num_year_ValueChanged(object sender, RoutedEventArgs e)
        {
            if (isYearLoading)
            {
                isYearLoading = false;
                return;
            }
            // Only February's length depends on the year, so other months keep their limit.
            // Example: 2024-02-29 with the year changed to 2023 drops the limit to 28 and the day
            // to 28.
            if (CheckLeapYear(num_year.Value.Value) && (num_month.Value == 2))
            {
                num_day.Maximum = 29;
            }
            else if (!CheckLeapYear(num_year.Value.Value) && (num_month.Value == 2))
            {
                num_day.Maximum = 28;
            }
            if (num_day.Value > num_day.Maximum)
            {
                num_day.Value = num_day.Maximum;

            }
            DateTime dt = GetDate();
            tb_preview.Text = GetPreview(lb_dateTime.SelectedIndex, dt);
        }
        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_submit_Click(object sender, RoutedEventArgs e)
        {
            // The date is rebuilt from the spinners, so its seconds are taken at the moment of the
            // click.
            DateTime dt = GetDate();
            if (timeStampModel == null)
            {
                timeStampModel = new TimeStampModel();
            }
            timeStampModel.StrPreview = tb_preview.Text;
            timeStampModel.DtDateTime = dt;
            timeStampModel.SelectIndex = lb_dateTime.SelectedIndex;
            // TimeStamp and DtDateTime describe the same instant; the restoring constructor reads
            // TimeStamp first.
            timeStampModel.TimeStamp=GetTimeStamp(dt);
            // Looks up the format string by list position, which needs timeDic to have a key for
            // the selected index.
            timeStampModel.TimeStampFormat = timeDic[lb_dateTime.SelectedIndex];
            // If no radio button is checked, Rotate keeps its previous value.
            if (rb_0.IsChecked == true)
                timeStampModel.Rotate = 0;
            else if (rb_90.IsChecked == true)
                timeStampModel.Rotate = 90;
            else if (rb_180.IsChecked == true)
                timeStampModel.Rotate = 180;
            else if (rb_270.IsChecked == true)
                timeStampModel.Rotate = 270;
            // Inverse of the constructor's conversion: spinner value times Global.dpiPara, minus
            // the same offset the constructor added, so an unchanged spinner returns the stored
            // length.
            if (timeStampModel.isHorizontal)
            {
                // .Value.Value needs the position spinners to hold a value;
                // DoubleUpDown_ValueChanged puts back the old value when one is cleared.
                timeStampModel.Hlength = wz_horizontal.Value.Value * Global.dpiPara - timeStampModel.dBlank;
                timeStampModel.Vlength = wz_Vertical.Value.Value * Global.dpiPara - timeStampModel.paperMargin;
            }
            else
            {
                timeStampModel.Hlength = wz_horizontal.Value.Value * Global.dpiPara - timeStampModel.paperMargin;
                timeStampModel.Vlength = wz_Vertical.Value.Value * Global.dpiPara - timeStampModel.dBlank;
            }
            // Raised before Close, so subscribers get the model while the window is still open.
            TransfEvent.Invoke(timeStampModel);
            this.Close();

        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without raising TransfEvent; a passed model keeps its values apart from the
            // StrOldPreview the constructor may have set.
            this.Close();
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Whole seconds since 1970-01-01 00:00:00 with no time-zone shift; Convert.ToInt64 rounds
        /// any fraction to the nearest integer. Example: 2000-01-01 00:00:00 gives "946684800", and
        /// dates before 1970 give a negative number.
        /// </summary>
        public static string GetTimeStamp(DateTime dateTime)
        {
            return Convert.ToInt64((dateTime - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds).ToString();
        }

        private void num_day_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The first call only clears the flag; after that each day change re-renders the
            // preview.
            if (isDayLoading)
            {
                isDayLoading = false;
                return;
            }
            DateTime dt = GetDate();
            tb_preview.Text = GetPreview(lb_dateTime.SelectedIndex, dt);
        }

        private void num_hour_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The first call only clears the flag; after that each hour change re-renders the
            // preview.
            if (isHourLoading)
            {
                isHourLoading = false;
                return;
            }
            DateTime dt = GetDate();
            tb_preview.Text = GetPreview(lb_dateTime.SelectedIndex, dt);
        }

        private void num_Minute_ValueChanged(object sender, RoutedEventArgs e)
        {
            // The first call only clears the flag; after that each minute change re-renders the
            // preview.
            if (isMinuteLoading)
            {
                isMinuteLoading = false;
                return;
            }
            DateTime dt = GetDate();
            tb_preview.Text = GetPreview(lb_dateTime.SelectedIndex, dt);
        }

        private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Any DoubleUpDown wired to this handler is covered; other senders are ignored.
            DoubleUpDown doubleUpDown = sender as DoubleUpDown;
            if (doubleUpDown != null)
            {
                // A cleared spinner is put back to its previous value so its Value stays non-null,
                // which btn_submit_Click relies on.
                if (doubleUpDown.Value == null)
                {
                    doubleUpDown.Value = (double)e.OldValue;
                }
            }
        }
        #endregion
    }
}
