/*
 * Runs a printer-settings dialog that edits a PrinterModel and hands it back through one of two
 * events. Both constructors first fill the density list and the option and output lookup tables.
 * The constructor that takes a model then copies its values into the controls and, for a
 * recognized printer name, shows only the options and output modes that printer lists. Submitting
 * copies the controls into the model and raises TransfEvent while the window stays open. Printing
 * also records the cut and mirror flags, the print range and the density, raises TransfEventPrint
 * and closes. Other handlers keep dependent inputs consistent, such as locking the length field
 * and keeping the range bounds in order.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TorveRex;
using Xceed.Wpf.Toolkit;

namespace RenviRo
{
	public partial class PrinterWindow : Window
	{
		public PrinterWindow()
		{
			this.InitializeComponent();
			// The lookup tables must be built before anything reads them; SetPrinterProperty,
			// reached through SetBackFill, indexes outputDic.
			this.SetPrintDensity();
			this.GetPrintOption();
			this.GetPrinterOutput();
			this.tab_More.Visibility = Visibility.Hidden;
			this.setSliderDic();
		}

		public PrinterWindow(PrinterModel _printerModel)
		{
			this.InitializeComponent();
			this.SetPrintDensity();
			this.GetPrintOption();
			this.GetPrinterOutput();
			this.tab_More.Visibility = Visibility.Collapsed;
			// The model has to be assigned before SetBackFill, which reads it without a null
			// check.
			this.printerModel = _printerModel;
			this.setSliderDic();
			this.SetBackFill();
		}

		public event PrinterWindow.TransfDelegate TransfEvent;

		public event PrinterWindow.TransfDelegatePrint TransfEventPrint;

		/// <summary>
		/// Source initialization is the point where the native window exists, so IconHelper runs
		/// here rather than in the constructor.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			IconHelper.RemoveIcon(this);
		}

		private void SetPrintDensity()
		{
			// Index 0 means the printer's own density, and index N stands for density N from 1 to
			// 15. btn_print_Click stores SelectedIndex, so this order is the stored value.
			List<string> source = new List<string>
			{
				Application.Current.FindResource("str_PrinterBased").ToString(),
				"1（" + Application.Current.FindResource("str_Lightest").ToString() + "）",
				"2",
				"3",
				"4（" + Application.Current.FindResource("str_Lighter").ToString() + "）",
				"5",
				"6（" + Application.Current.FindResource("str_Normal").ToString() + "）",
				"7",
				"8",
				"9",
				"10（" + Application.Current.FindResource("str_Thicker").ToString() + "）",
				"11",
				"12",
				"13",
				"14",
				"15（" + Application.Current.FindResource("str_Thickest").ToString() + "）"
			};
			this.com_PrintDensity.ItemsSource = source;
			this.com_PrintDensity.SelectedIndex = 0;
		}

		private void GetPrintOption()
		{
			// Keys 1 to 5 are the same option codes that SetPrinterProperty switches on.
			this.poDic = new Dictionary<int, string>();
			this.poDic.Add(1, Application.Current.FindResource("str_AutoCrop").ToString());
			this.poDic.Add(2, Application.Current.FindResource("str_HalfCrop").ToString());
			this.poDic.Add(3, Application.Current.FindResource("str_ChainPrint").ToString());
			this.poDic.Add(4, Application.Current.FindResource("str_MirrorPrint").ToString());
			this.poDic.Add(5, Application.Current.FindResource("str_NoCutPrint").ToString());
		}

		private void GetPrinterOutput()
		{
			// Keys 0 to 2 are the output codes a printer's PrinterOutput list may hold.
			// SetPrinterProperty looks each one up here, so a code outside 0 to 2 has no entry and
			// the lookup throws.
			this.outputDic = new Dictionary<int, string>();
			this.outputDic.Add(0, Application.Current.FindResource("str_Standard").ToString());
			this.outputDic.Add(1, Application.Current.FindResource("str_HighSpeed").ToString());
			this.outputDic.Add(2, Application.Current.FindResource("str_HighResolution").ToString());
		}

		private void SetPrinterOutput()
		{
			List<string> source = new List<string>
			{
				"标准",
				"高速",
				"高分辨率"
			};
			this.cb_Output.ItemsSource = source;
			if (this.cb_Output.Items.Count > 0)
			{
				this.cb_Output.SelectedIndex = 0;
			}
		}

		private void btn_submit_Click(object sender, RoutedEventArgs e)
		{
			// The model is created on demand when the window was opened without one, so submitting
			// still has a target.
			if (this.printerModel == null)
			{
				this.printerModel = new PrinterModel();
			}
			this.printerModel.PrinterName = this.tb_PrintName.Text;
			this.printerModel.OutputType = Convert.ToString(this.cb_Output.SelectedValue);
			this.printerModel.CopyNumber = this.num_CopyNum.Value;
			this.printerModel.PageSize = this.cb_pageSize.SelectedValue.ToString();
			this.printerModel.LableLength = this.num_labelLength.Value.Value;
			this.printerModel.PageMargins = this.num_pageMargin.Value.Value;
			bool? isChecked = this.cb_AutoLength.IsChecked;
			// This is true only when IsChecked is exactly true; an indeterminate (null) box counts
			// as unchecked.
			this.printerModel.IsAutoLenth = (isChecked.GetValueOrDefault() == true & isChecked != null);
			this.printerModel.PageMargins = this.num_pageMargin.Value.Value;
			isChecked = this.rb_Horizontal.IsChecked;
			this.printerModel.LabelHorizontal = (isChecked.GetValueOrDefault() == true & isChecked != null);
			this.printerModel.ImageLight = this.tb_light.Text;
			this.printerModel.ImageTrans = this.tb_contrast.Text;
			isChecked = this.rb_Scope.IsChecked;
			// The range is stored as "begin_end"; a begin of 3 and an end of 12 give "3_12".
			if (isChecked.Value)
			{
				this.printerModel.PrinterRange = this.txt_begin.Text + "_" + this.txt_end.Text;
			}
			// A handler must be attached before the button is used, because raising an event with
			// no subscriber throws. The steps after the event fold the More tab back to the first
			// page.
			this.TransfEvent(this.printerModel);
			this.tab_More.Visibility = Visibility.Collapsed;
			this.tab_1.SelectedIndex = 0;
			this.btn_More.Visibility = Visibility.Visible;
		}

		private void btn_cancel_Click(object sender, RoutedEventArgs e)
		{
			base.Close();
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			base.Close();
		}

		private void btn_print_Click(object sender, RoutedEventArgs e)
		{
			if (this.printerModel == null)
			{
				this.printerModel = new PrinterModel();
			}
			this.printerModel.PrinterName = this.tb_PrintName.Text;
			// This stores the position in the visible output list, not the outputDic key. If the
			// printer lists only outputs 0 and 2, choosing the second stores "1".
			this.printerModel.OutputType = this.cb_Output.SelectedIndex.ToString();
			bool? isChecked = this.cb_Mirrir.IsChecked;
			this.printerModel.isMirrir = (isChecked.GetValueOrDefault() == true & isChecked != null);
			isChecked = this.cb_AutoCut.IsChecked;
			this.printerModel.isAutoCut = (isChecked.GetValueOrDefault() == true & isChecked != null);
			isChecked = this.cb_ChainPrint.IsChecked;
			this.printerModel.isChainPrint = (isChecked.GetValueOrDefault() == true & isChecked != null);
			isChecked = this.cb_HalfCut.IsChecked;
			this.printerModel.isHalfCut = (isChecked.GetValueOrDefault() == true & isChecked != null);
			isChecked = this.cb_NonCutPrint.IsChecked;
			this.printerModel.isNonCutPrint = (isChecked.GetValueOrDefault() == true & isChecked != null);
			this.printerModel.CopyNumber = this.num_CopyNum.Value;
			this.printerModel.PageSize = this.cb_pageSize.SelectedValue.ToString();
			this.printerModel.LableLength = this.num_labelLength.Value.Value;
			this.printerModel.PageMargins = this.num_pageMargin.Value.Value;
			isChecked = this.cb_AutoLength.IsChecked;
			this.printerModel.IsAutoLenth = (isChecked.GetValueOrDefault() == true & isChecked != null);
			this.printerModel.PageMargins = this.num_pageMargin.Value.Value;
			isChecked = this.rb_Horizontal.IsChecked;
			this.printerModel.LabelHorizontal = (isChecked.GetValueOrDefault() == true & isChecked != null);
			this.printerModel.ImageLight = this.tb_light.Text;
			this.printerModel.ImageTrans = this.tb_contrast.Text;
			isChecked = this.rb_Scope.IsChecked;
			if (isChecked.Value)
			{
				this.printerModel.PrinterRange = this.txt_begin.Text + "_" + this.txt_end.Text;
			}
			else
			{
				// When none of the three range buttons is checked, PrinterRange keeps whatever the
				// Checked handlers last wrote.
				isChecked = this.rb_CheckAll.IsChecked;
				if (isChecked.Value)
				{
					this.printerModel.PrinterRange = "all";
				}
				else
				{
					isChecked = this.rb_Current.IsChecked;
					if (isChecked.Value)
					{
						this.printerModel.PrinterRange = "current";
					}
				}
			}
			// This is written to the shared global settings rather than to the model, as the 0 to
			// 15 index described in SetPrintDensity.
			Global.printerInfoModel.PrintDensity = this.com_PrintDensity.SelectedIndex;
			this.TransfEventPrint(this.printerModel);
			base.Close();
		}

		private void SetBackFill()
		{
			this.tb_PrintName.Text = this.printerModel.PrinterName;
			// Selecting the page size raises cb_pageSize_SelectionChanged, which writes a trimmed
			// width; the next line then replaces it with the model's raw PageSize.
			this.SetLableWidth();
			this.lbl_lableWidth.Content = this.printerModel.PageSize;
			this.num_labelLength.Value = new double?(this.printerModel.LableLength);
			if (this.printerModel.IsAutoLenth)
			{
				this.cb_AutoLength.IsChecked = new bool?(true);
				this.num_labelLength.IsEnabled = false;
			}
			this.num_pageMargin.Value = new int?(this.printerModel.PageMargins);
			if (this.printerModel.LabelHorizontal)
			{
				this.rb_Horizontal.IsChecked = new bool?(true);
			}
			else
			{
				this.rb_Vertical.IsChecked = new bool?(true);
			}
			// A model that is not a bulk print hides the range controls.
			if (!this.printerModel.IsBulkPrint)
			{
				this.grid_1.Visibility = Visibility.Hidden;
				this.grid_PrintRange.Visibility = Visibility.Hidden;
			}
			if (!string.IsNullOrWhiteSpace(this.printerModel.PrinterName))
			{
				List<int> printerOptionList = null;
				List<int> printerOutputList = null;
				string printerName = this.printerModel.PrinterName;
				// A name of "P1000" takes its lists from PrinterP3100, and "P3000" takes them from
				// PrinterP3000. Any other name leaves both lists null, so SetPrinterProperty
				// changes nothing.
				if (!(printerName == "P1000"))
				{
					if (printerName == "P3000")
					{
						PrinterP3000 printerP = new PrinterP3000();
						printerOptionList = printerP.PrinterOption;
						printerOutputList = printerP.PrinterOutput;
					}
				}
				else
				{
					PrinterP3100 printerP2 = new PrinterP3100();
					printerOptionList = printerP2.PrinterOption;
					printerOutputList = printerP2.PrinterOutput;
				}
				this.SetPrinterProperty(printerOptionList, printerOutputList);
			}
		}

		/// <summary>
		/// Each option code reveals one checkbox; controls for codes the printer does not list keep
		/// their markup visibility.
		/// </summary>
		private void SetPrinterProperty(List<int> printerOptionList, List<int> printerOutputList)
		{
			if (printerOptionList != null)
			{
				for (int i = 0; i < printerOptionList.Count; i++)
				{
					switch (printerOptionList[i])
					{
					case 1:
						this.cb_AutoCut.Visibility = Visibility.Visible;
						// Only for P3000 names does auto cut also start checked.
						if (this.printerModel.PrinterName.Contains("P3000"))
						{
							this.cb_AutoCut.IsChecked = new bool?(true);
						}
						break;
					case 2:
						this.cb_HalfCut.Visibility = Visibility.Visible;
						break;
					case 3:
						this.cb_ChainPrint.Visibility = Visibility.Visible;
						break;
					case 4:
						this.cb_Mirrir.Visibility = Visibility.Visible;
						break;
					case 5:
						this.cb_NonCutPrint.Visibility = Visibility.Visible;
						break;
					}
				}
			}
			if (printerOutputList != null)
			{
				// The output list is rebuilt from the printer's codes, looked up in outputDic. A
				// code repeated in the list makes Add throw.
				Dictionary<int, string> dictionary = new Dictionary<int, string>();
				for (int j = 0; j < printerOutputList.Count; j++)
				{
					dictionary.Add(printerOutputList[j], this.outputDic[printerOutputList[j]]);
				}
				this.cb_Output.ItemsSource = dictionary.Values;
				this.cb_Output.SelectedValue = dictionary.Values;
				this.cb_Output.SelectedItem = dictionary.Keys;
				// Setting the index last leaves the first listed output selected.
				this.cb_Output.SelectedIndex = 0;
			}
		}

		private void SetLableWidth()
		{
			List<string> source = new List<string>
			{
				"3.5mm",
				"6mm",
				"9mm",
				"12mm",
				"18mm",
				"24mm",
				"24mm(线缆用)",
				"18mm(索引用)",
				"24mm(索引用)"
			};
			this.cb_pageSize.ItemsSource = source;
			// The model's PageSize must match one of these strings for the item to become
			// selected.
			this.cb_pageSize.SelectedValue = this.printerModel.PageSize;
		}

		private void cb_pageSize_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.cb_pageSize.SelectedValue != null)
			{
				string text = this.cb_pageSize.SelectedValue.ToString();
				// The text is cut at the first 'm' and "mm" is appended, which keeps only the
				// number. "24mm" and any suffixed 24mm entry both show "24mm", and "3.5mm" stays
				// "3.5mm".
				if (!string.IsNullOrEmpty(text) && text.Contains("m"))
				{
					string[] array = text.Split(new char[]
					{
						'm'
					});
					this.lbl_lableWidth.Content = array[0] + "mm";
				}
			}
		}

		private void cb_AutoLength_Click(object sender, RoutedEventArgs e)
		{
			bool? isChecked = this.cb_AutoLength.IsChecked;
			if (isChecked.GetValueOrDefault() == true & isChecked != null)
			{
				this.num_labelLength.IsEnabled = false;
			}
			else
			{
				this.num_labelLength.IsEnabled = true;
			}
		}

		/// <summary>
		/// This maps the slider positions 0 to 4 to offsets in steps of 10, centered on 0 at
		/// position 2.
		/// </summary>
		private void setSliderDic()
		{
			this.sliderDic = new Dictionary<int, int>();
			this.sliderDic.Add(0, -20);
			this.sliderDic.Add(1, -10);
			this.sliderDic.Add(2, 0);
			this.sliderDic.Add(3, 10);
			this.sliderDic.Add(4, 20);
		}

		private void slider_1_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			double num = this.slider_1.Value;
			// setSliderDic runs after InitializeComponent, so a change raised while the markup
			// loads finds a null map and is skipped.
			if (this.sliderDic != null)
			{
				// The value is rounded to the nearest key; position 3 writes "10". A value that
				// rounds outside 0 to 4 has no key, and the indexer throws.
				this.tb_light.Text = this.sliderDic[Convert.ToInt32(num)].ToString();
			}
		}

		private void slider_2_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			double num = this.slider_2.Value;
			if (this.sliderDic != null)
			{
				this.tb_contrast.Text = this.sliderDic[Convert.ToInt32(num)].ToString();
			}
		}

		private void btn_MoreCancel_Click(object sender, RoutedEventArgs e)
		{
			this.tab_More.Visibility = Visibility.Collapsed;
			this.tab_1.SelectedIndex = 0;
			this.btn_More.Visibility = Visibility.Visible;
		}

		private void btn_More_Click(object sender, RoutedEventArgs e)
		{
			this.tab_More.Visibility = Visibility.Visible;
			this.tab_1.SelectedIndex = 1;
			this.btn_More.Visibility = Visibility.Collapsed;
		}

		private void rb_CheckAll_Checked(object sender, RoutedEventArgs e)
		{
			if (this.printerModel == null)
			{
				this.printerModel = new PrinterModel();
			}
			this.printerModel.PrinterRange = "all";
			// The null check skips the read-only switch when the event fires before these controls
			// are assigned during markup loading.
			if (this.txt_begin != null && this.txt_end != null)
			{
				this.txt_begin.IsReadOnly = true;
				this.txt_end.IsReadOnly = true;
			}
		}

		private void rb_Current_Checked(object sender, RoutedEventArgs e)
		{
			if (this.printerModel == null)
			{
				this.printerModel = new PrinterModel();
			}
			this.printerModel.PrinterRange = "current";
			if (this.txt_begin != null && this.txt_end != null)
			{
				this.txt_begin.IsReadOnly = true;
				this.txt_end.IsReadOnly = true;
			}
		}

		private void rb_Scope_Checked(object sender, RoutedEventArgs e)
		{
			if (this.printerModel == null)
			{
				this.printerModel = new PrinterModel();
			}
			// Only the explicit range makes the bounds editable. Both bounds are capped at
			// RowsCount, and the end defaults to it, so 12 rows give an end of 12.
			if (this.rb_Scope.IsChecked.Value)
			{
				this.txt_begin.IsReadOnly = false;
				this.txt_end.IsReadOnly = false;
				this.txt_end.Maximum = new int?(this.printerModel.RowsCount);
				this.txt_begin.Maximum = new int?(this.printerModel.RowsCount);
				this.txt_end.Value = new int?(this.printerModel.RowsCount);
			}
		}

		private void txt_begin_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (this.txt_end != null)
			{
				int? begin = this.txt_begin.Value;
				int? end = this.txt_end.Value;
				// A begin above the end is pulled down to the end; with an end of 5, typing 8
				// resets begin to 5. That reset raises this handler again, but the comparison then
				// fails, so it stops.
				if (begin.GetValueOrDefault() > end.GetValueOrDefault() & (begin != null & end != null))
				{
					this.txt_begin.Value = this.txt_end.Value;
				}
			}
		}

		private void txt_end_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			if (this.txt_begin != null)
			{
				int? end = this.txt_end.Value;
				int? begin = this.txt_begin.Value;
				// This mirrors the begin check: an end below the begin is raised to the begin,
				// which keeps begin ≤ end from either side.
				if (end.GetValueOrDefault() < begin.GetValueOrDefault() & (end != null & begin != null))
				{
					this.txt_end.Value = this.txt_begin.Value;
				}
			}
		}

		private void DoubleUpDown_ValueChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			DoubleUpDown doubleUpDown = sender as DoubleUpDown;
			if (doubleUpDown != null)
			{
				// Clearing the field makes Value null, and the previous value is put back;
				// clearing 30 restores 30.
				if (doubleUpDown.Value == null)
				{
					doubleUpDown.Value = new double?((double)e.OldValue);
				}
			}
		}

		/// <summary>
		/// The model stays null until a constructor supplies it or a handler creates it on demand.
		/// </summary>
		private PrinterModel printerModel = null;

		private Dictionary<int, int> sliderDic = null;

		private Dictionary<int, string> poDic = null;

		/// <summary>
		/// SetPrinterProperty reads this table to turn a printer's output codes into display names.
		/// </summary>
		private Dictionary<int, string> outputDic = null;

		public delegate void TransfDelegate(PrinterModel printerModel);

		public delegate void TransfDelegatePrint(PrinterModel printerModel);
	}
}
