/*
 * Undo handlers for property edits on design-surface controls. Each handler reads the before and
 * after values that an edit stored in a CommandInfo, writes the old values back onto the WPF
 * controls, and pushes a mirror command onto CommandStack's redo side with old and new swapped.
 * Single-control handlers work on the element passed in, such as a RichTextBox, a table cell or a
 * barcode Grid. Batch handlers read a list of RedoCommandInfoModel entries and look each control
 * up by name in the grid from GetPrintGrid. They then pick the inner child to change by checking
 * which ControlNameEnum text the control's name contains. Some handlers also change shared window
 * state: newRow, newCol, importDic, dtSource and the visibility of the data grid panel.
 */
using TorveRex;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Xps;
using ZXing.Common;
using ZXing.Rendering;
using Thickness = System.Windows.Thickness;
using Application = System.Windows.Application;
using Cyveza.Printer;
using System.Windows.Shapes;

namespace RenviRo
{
	public partial class MainWindow
	{
		#region 撤销相关

		/// <summary>
		/// Undoes a table edit for one of two targets: a merged QuinTextBox cell, whose row and
		/// column spans are restored, or a table's ContentControl, whose position, size, rotation,
		/// line width, row and column counts and line style are restored.
		/// </summary>
		private void UndoEditTableProperty(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			if (commandInfo != null)
			{
				// Object[0] must be a RedoCommandInfoModel; anything else makes the method do
				// nothing, and no redo entry is pushed.
				RedoCommandInfoModel itemInfo = commandInfo.Object[0] as RedoCommandInfoModel;
				if (itemInfo != null)
				{
					RedoCommandInfoModel undoItemInfo = new RedoCommandInfoModel();
					if (frameworkElement is RenviRo.UserControlDemo.QuinTextBox)
					{
						RenviRo.UserControlDemo.QuinTextBox quinTextBox = frameworkElement as RenviRo.UserControlDemo.QuinTextBox;
						if (quinTextBox != null)
						{
							System.Windows.Controls.Grid.SetRowSpan(quinTextBox, itemInfo.OldCellAccountRows);
							System.Windows.Controls.Grid.SetColumnSpan(quinTextBox, itemInfo.OldCellAccountColumns);
							// If old is larger than new in either dimension, the undo enlarges the
							// cell again, so ZIndex 100 keeps it above the neighbours it covers.
							// If both dimensions shrink, it drops back to 1. Mixed cases leave
							// ZIndex unchanged. Example: old 2x1, new 1x1 gives 100.
							if (itemInfo.OldCellAccountRows > itemInfo.NewCellAccountRows
								|| itemInfo.OldCellAccountColumns > itemInfo.NewCellAccountColumns)
							{
								System.Windows.Controls.Panel.SetZIndex(quinTextBox, 100);
							}
							else if (itemInfo.OldCellAccountRows < itemInfo.NewCellAccountRows
								&& itemInfo.OldCellAccountColumns < itemInfo.NewCellAccountColumns)
							{
								System.Windows.Controls.Panel.SetZIndex(quinTextBox, 1);
							}
							// Old and new spans are swapped so that the redo entry describes the
							// same edit in the opposite direction. CheckCellName lets the redo
							// side find the cell again.
							undoItemInfo.OldCellAccountColumns = itemInfo.NewCellAccountColumns;
							undoItemInfo.OldCellAccountRows = itemInfo.NewCellAccountRows;
							undoItemInfo.NewCellAccountColumns = itemInfo.OldCellAccountColumns;
							undoItemInfo.NewCellAccountRows = itemInfo.OldCellAccountRows;
							undoItemInfo.CheckCellName = quinTextBox.Name;
						}

					}
					else if (frameworkElement is System.Windows.Controls.ContentControl)
					{
						System.Windows.Controls.ContentControl contentControl = frameworkElement as System.Windows.Controls.ContentControl;
						if (contentControl != null)
						{
							//文本的移动偏移
							contentControl.Margin = new System.Windows.Thickness(
								contentControl.Margin.Left - itemInfo.OldPointX,
								contentControl.Margin.Top - itemInfo.OldPointY,
								contentControl.Margin.Right,
								contentControl.Margin.Bottom);
							
							// OldPointX, OldPointY, OldControlWidth and OldControlHeight are used
							// as offsets and subtracted, not assigned as absolute values. Example:
							// a Left margin of 50 with OldPointX 10 becomes 40, and a Width of 120
							// with OldControlWidth 20 becomes 100.
							contentControl.Width = contentControl.Width - itemInfo.OldControlWidth;
							contentControl.Height = contentControl.Height - itemInfo.OldControlHeight;
							// The offsets are copied to the redo entry unchanged, not swapped,
							// unlike the other old/new pairs in this method.
							undoItemInfo.OldPointX = itemInfo.OldPointX;
							undoItemInfo.OldPointY = itemInfo.OldPointY;
							undoItemInfo.OldControlWidth = itemInfo.OldControlWidth;
							undoItemInfo.OldControlHeight = itemInfo.OldControlHeight;

							// Rotation and table changes are applied only when the
							// ContentControl's content is a Grid.
							System.Windows.Controls.Grid grid = contentControl.Content as System.Windows.Controls.Grid;
							if (grid != null)
							{
								//旋转方向
								RotateTransform trans = new RotateTransform(itemInfo.OldRotate);
								// The angle is set as an absolute value from OldRotate, and the
								// two angles are swapped for redo.
								contentControl.LayoutTransform = trans;
								undoItemInfo.OldRotate = itemInfo.NewRotate;
								undoItemInfo.NewRotate = itemInfo.OldRotate;
								Grid grid1SetTable = null;
								Rectangle defaultRedTable = null;
								// If several children share a type, the loop keeps the last
								// Rectangle and the last Grid it finds. Only the inner Grid is
								// used afterwards, as the table.
								foreach (System.Windows.FrameworkElement item in grid.Children)
								{
									if (item is System.Windows.Shapes.Rectangle)
									{
										defaultRedTable = item as System.Windows.Shapes.Rectangle;
									}
									if (item is System.Windows.Controls.Grid)
									{
										grid1SetTable = item as System.Windows.Controls.Grid;
									}
								}
								#region 表格线条变动

								if (grid1SetTable != null)
								{
									if (itemInfo.tableNewLineWidth != itemInfo.tableOldLineWidth)
									{
										// Line width is restored first and is given the new row
										// and column counts, because the table still has those
										// counts at this point. The stored width is scaled by
										// Global.dpiPara, and Convert.ToInt32 rounds to the
										// nearest whole number, with halves going to the even
										// value.
										UpdateTableLayout(grid, Convert.ToInt32(itemInfo.tableOldLineWidth * Global.dpiPara), itemInfo.NewTableRows, itemInfo.NewTableCol);
									}
									//新增行列
									if (itemInfo.NewTableRows > itemInfo.OldTableRows)
									{
										// Rows were added by the edit, so the range between the
										// old and new counts is removed. Example: 3 to 5 rows
										// calls SetDeleteTableRow(grid, 3, 5).
										SetDeleteTableRow(grid1SetTable, itemInfo.OldTableRows, itemInfo.NewTableRows);
									}
									//减少行列
									if (itemInfo.NewTableRows < itemInfo.OldTableRows)
									{
										SetAddTableRow(grid1SetTable, itemInfo.NewTableRows, itemInfo.OldTableRows, 1, 4);
										// Rows were removed by the edit and are added back. The
										// shared newRow field is then set to the restored count.
										newRow = itemInfo.OldTableRows;

									}
									//新增列
									if (itemInfo.NewTableCol > itemInfo.OldTabelCol)
									{
										// Column handling mirrors the row handling: rows added by
										// the edit are removed, and rows removed are added back.
										SetDeleteTableCol(grid1SetTable, itemInfo.OldTabelCol, itemInfo.NewTableCol);
									}
									//减少列
									if (itemInfo.NewTableCol < itemInfo.OldTabelCol)
									{
										SetAddTableCol(grid1SetTable, itemInfo.NewTableCol, itemInfo.OldTabelCol, 1, 4);
										// The shared newCol field is set to the restored column
										// count.
										newCol = itemInfo.OldTabelCol;
									}
									//线条变换
									if (itemInfo.OldTableStyle != itemInfo.NewTableStyle)
									{
										// The old line style is applied again. The redo style pair
										// is filled only when the two styles differ, so otherwise
										// both keep RedoCommandInfoModel's defaults.
										SetTableLineStyle(grid1SetTable, itemInfo.OldTableStyle);
										undoItemInfo.NewTableStyle = itemInfo.OldTableStyle;
										undoItemInfo.OldTableStyle = itemInfo.NewTableStyle;
									}

									// The row count, column count and line width pairs are swapped
									// for redo even when they did not change.
									undoItemInfo.OldTableRows = itemInfo.NewTableRows;
									undoItemInfo.NewTableRows = itemInfo.OldTableRows;
									undoItemInfo.NewTableCol = itemInfo.OldTabelCol;
									undoItemInfo.OldTabelCol = itemInfo.NewTableCol;
									undoItemInfo.tableNewLineWidth = itemInfo.tableOldLineWidth;
									undoItemInfo.tableOldLineWidth = itemInfo.tableNewLineWidth;
								}

								#endregion

							}
						}
					}
					// This push happens for any element type, so an element that matches neither
					// branch still produces a redo entry, with an empty model.
					CommandStack.AddRedo(frameworkElement, CommandTypes.EditTableProperty, new object[] { undoItemInfo });
				}
			}
		}

		/// <summary>
		/// 编辑条码属性回退
		/// </summary>
		/// <param name="frameworkElement"></param>
		/// <param name="commandInfo"></param>
		private void UndoEditBarCodeProperty(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			// Object holds twelve slots: X, Y, width and height offsets; the old and new angles;
			// the old and new multi-line flags; the old and new names; and the old and new
			// BarCodeModel. The redo array swaps each old/new pair but keeps the four offsets as
			// they are. The multi-line flags and names are not applied here, only carried forward.
			// The numbers pass through ToString and double.Parse, so each slot must hold a value
			// whose text parses back.
			double oldX = double.Parse(commandInfo.Object[0].ToString());
			double oldY = double.Parse(commandInfo.Object[1].ToString());
			double oldWidth = double.Parse(commandInfo.Object[2].ToString());
			double oldHeight = double.Parse(commandInfo.Object[3].ToString());
			double oldAngle = double.Parse(commandInfo.Object[4].ToString());
			double oldNewAngle = double.Parse(commandInfo.Object[5].ToString());
			// These are direct unboxing casts, so slots 6 and 7 must contain bool values.
			Boolean oldMulLine = (Boolean)commandInfo.Object[6];
			Boolean neawMulLine = (Boolean)commandInfo.Object[7];
			String oldName = commandInfo.Object[8].ToString();
			String newName = commandInfo.Object[9].ToString();
			BarCodeModel oldBarModel = commandInfo.Object[10] as BarCodeModel;
			BarCodeModel newBarModel = commandInfo.Object[11] as BarCodeModel;
			if (frameworkElement is System.Windows.Controls.Grid)
			{
				System.Windows.Controls.Grid getGrid = frameworkElement as System.Windows.Controls.Grid;
				if (getGrid != null)
				{
					// The barcode Grid sits inside a ContentControl, which carries the position,
					// the size and the BarCodeModel in its Tag.
					System.Windows.Controls.ContentControl contentControl = getGrid.Parent as System.Windows.Controls.ContentControl;
					if (contentControl != null)
					{
						// The position offsets are subtracted, while the size offsets on the next
						// lines are added.
						contentControl.Margin = new System.Windows.Thickness(contentControl.Margin.Left - oldX, contentControl.Margin.Top - oldY, contentControl.Margin.Right, contentControl.Margin.Bottom);
						contentControl.Width = contentControl.Width + oldWidth;
						contentControl.Height = contentControl.Height + oldHeight;
						// The difference is taken as an absolute value and truncated to an int.
						// Example: 0 to 90 gives 90, so width and height are swapped, while 90 to
						// 270 gives 180 and leaves them as they are.
						int degree = (int)Math.Abs(oldNewAngle - oldAngle);
						if (degree != 180 && degree != 0)
						{
							// ActualWidth and ActualHeight come from the last layout pass, not
							// from the Width and Height just assigned. The swap therefore turns
							// the footprint as it was last drawn.
							contentControl.Height = contentControl.ActualWidth;
							contentControl.Width = contentControl.ActualHeight;
						}
					}
					//取得旋转的角度
					RotateTransform rotateTransform = new RotateTransform(oldAngle);
					// The rotation goes on the inner Grid, while the outer ContentControl only has
					// its size swapped.
					getGrid.LayoutTransform = rotateTransform;

					BarCodeModel tempModel = null;
					if (contentControl.Tag != null)
					{
						tempModel = contentControl.Tag as BarCodeModel;
					}
					// The image is rebuilt only when an old model was recorded. The first child of
					// the Grid is expected to be the barcode Image.
					if (oldBarModel != null)
					{
						//重置BarCodeModel
						RenviRo.Tools.BarCodeHelper barCodeHelper = new RenviRo.Tools.BarCodeHelper();
						//~refresh条码图片
						DrawingImage source = barCodeHelper.CreaterBarCode(oldBarModel);

						Image img = getGrid.Children[0] as Image;
						if (img != null)
						{
							img.Source = source;
						}
						// Tag is restored to the old model object so that later edits read the
						// restored settings.
						contentControl.Tag = oldBarModel;
					}
					//新增回退操作
					CommandStack.AddRedo(frameworkElement, CommandTypes.EditBarCodeProperty, new object[] { oldX, oldY, oldWidth, oldHeight, oldNewAngle, oldAngle, neawMulLine, oldMulLine, newName, oldName, newBarModel, oldBarModel });

				}
			}
		}
		/// <summary>
		/// 编辑字体属性回退
		/// </summary>
		private void UndoTextFontFamilyProperty(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			// Two command shapes exist. A RichTextBox target stores old and new family names in
			// Object[0] and Object[1], while any other target stores a list of
			// RedoCommandInfoModel entries in Object[0].
			if (frameworkElement is System.Windows.Controls.RichTextBox)
			{
				string oldValue = commandInfo.Object[0].ToString();
				string newValue = commandInfo.Object[1].ToString();
				System.Windows.Controls.RichTextBox rtb = frameworkElement as System.Windows.Controls.RichTextBox;
				if (rtb != null)
				{
					//设置当前选中文本字体属性
					rtb.SelectAll();
					// SelectAll makes the selection cover the whole document, so the font applies
					// to all runs. The text is left selected afterwards.
					rtb.Selection.ApplyPropertyValue(Inline.FontFamilyProperty, oldValue);
					// The control-level FontFamily is set as well, so text typed later also uses
					// the restored font.
					rtb.FontFamily = new System.Windows.Media.FontFamily(oldValue);
					// The values are swapped so that redo applies the new family again.
					CommandStack.AddRedo(frameworkElement, CommandTypes.TextFontFamily, new object[] { newValue, oldValue });
				}
			}
			else
			{
				if (commandInfo != null)
				{
					// A null or empty list leaves the controls unchanged and pushes no redo entry.
					List<RedoCommandInfoModel> list = commandInfo.Object[0] as List<RedoCommandInfoModel>;
					if (list != null && list.Count > 0)
					{
						Grid grid = this.GetPrintGrid();
						List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
						foreach (RedoCommandInfoModel item in list)
						{
							// The frameworkElement parameter is reused as the loop variable, so it
							// is lost after the loop.
							frameworkElement = grid.FindName(item.ControlName) as System.Windows.FrameworkElement;
							if (frameworkElement != null)
							{
								ContentControl cc = frameworkElement as ContentControl;
								if (cc != null)
								{
									Grid baseGrid = cc.Content as Grid;
									if (baseGrid != null)
									{
										// Names are matched by substring in this order. A name
										// containing "text" is handled as text even if it also
										// contains barCode or timeStamp.
										if (frameworkElement.Name.Contains(ControlNameEnum.text.ToString()))
										{
											RenviRo.UserControlDemo.QuinTextBox quinTextBox = baseGrid.Children[0] as RenviRo.UserControlDemo.QuinTextBox;
											if (quinTextBox != null)
											{
												// The editable text lives in a TextBox named after
												// CustomNameEnum.CustomTextBox, inside the
												// QuinTextBox that is the first child of the content
												// Grid.
												TextBox xTextBox = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
												if (xTextBox != null)
												{
													RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
													redoItem.ControlName = cc.Name;
													redoItem.OldFontFamily = item.NewFontFamily;
													redoItem.NewFontFamily = item.OldFontFamily;
													undoList.Add(redoItem);
													xTextBox.FontFamily = new System.Windows.Media.FontFamily(item.OldFontFamily);
												}
											}
										}
										else if (frameworkElement.Name.Contains(ControlNameEnum.barCode.ToString())||
                                            frameworkElement.Name.Contains(ControlNameEnum.timeStamp.ToString()))
										{
											// If several TextBlock children exist, the last one
											// found is used.
											TextBlock tbl = null;
											foreach (var child in baseGrid.Children)
											{
												if (child is TextBlock)
												{
													tbl = child as TextBlock;
												}
											}
											if (tbl != null)
											{
												RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
												redoItem.ControlName = cc.Name;
												redoItem.OldFontFamily = item.NewFontFamily;
												redoItem.NewFontFamily = item.OldFontFamily;
												undoList.Add(redoItem);
												tbl.FontFamily = new System.Windows.Media.FontFamily(item.OldFontFamily);
											}
										}
									}
								}
							}
						}
						// The redo list holds only the controls that were actually found and
						// changed, so missing controls drop out of redo.
						CommandStack.AddRedo(null, CommandTypes.TextFontFamily, new object[] { undoList });

					}
				}
			}
		}
		/// <summary>
		/// 编辑字体大小回退
		/// </summary>
		private void UndoTextFontSizeProperty(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			if (frameworkElement is System.Windows.Controls.RichTextBox)
			{
				// These sizes are unscaled. FontSizeScale is applied only when they are written to
				// the control.
				double oldValue = double.Parse(commandInfo.Object[0].ToString());
				double newValue = double.Parse(commandInfo.Object[1].ToString());

				System.Windows.Controls.RichTextBox rtb = frameworkElement as System.Windows.Controls.RichTextBox;
				if (rtb != null)
				{
					//设置当前选中文本字体属性
					rtb.SelectAll();
					// Example: if FontSizeScale were 1.5, a stored 12 would be shown as 18 while
					// the Tag model still records 12.
					rtb.Selection.ApplyPropertyValue(Inline.FontSizeProperty, oldValue * FontSizeScale);//设置字体大小
					rtb.FontSize = oldValue * FontSizeScale;

					// The Tag must hold a TorveRex.TextPropertyModel, because FontSize is written
					// to it without a null check.
					TorveRex.TextPropertyModel model = rtb.Tag as TorveRex.TextPropertyModel;
					model.FontSize = oldValue.ToString();
					rtb.Tag = model;
					CommandStack.AddRedo(frameworkElement, CommandTypes.TextFontSize, new object[] { newValue, oldValue });
				}
			}
			else
			{
				if (commandInfo != null)
				{
					List<RedoCommandInfoModel> list = commandInfo.Object[0] as List<RedoCommandInfoModel>;
					if (list != null && list.Count > 0)
					{
						Grid grid = this.GetPrintGrid();
						List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
						foreach (RedoCommandInfoModel item in list)
						{
							ContentControl cc = grid.FindName(item.ControlName) as ContentControl;
							if (cc != null)
							{
								Grid baseGrid = cc.Content as Grid;
								if (baseGrid != null)
								{
									if (cc.Name.Contains(ControlNameEnum.text.ToString()) || cc.Name.Contains(ControlNameEnum.table.ToString()))
									{
										RenviRo.UserControlDemo.QuinTextBox quinTextBox = baseGrid.Children[0] as RenviRo.UserControlDemo.QuinTextBox;
										if(quinTextBox!=null)
                                        {
											TextBox xTextBox = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
											if (xTextBox != null)
											{
												// On the batch path the stored size is applied
												// directly, with no FontSizeScale.
												xTextBox.FontSize = item.OldFontSize;
												RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
												redoItem.ControlName = cc.Name;
												redoItem.OldFontSize = item.NewFontSize;
												redoItem.NewFontSize = item.OldFontSize;
												// The FontSizeZH pair is swapped for redo but is not
												// applied to any control here.
												redoItem.OldFontSizeZH = item.NewFontSizeZH;
												redoItem.NewFontSizeZH = item.OldFontSizeZH;
												undoList.Add(redoItem);
											}
										}
									}
									else if (cc.Name.Contains(ControlNameEnum.timeStamp.ToString()))
									{
										// Because barCode-only names are tested after this branch,
										// only names containing timeStamp reach it, including
										// names that also contain barCode.
										TextBlock tbl = null;
										Image image = null;
										foreach (var child in baseGrid.Children)
										{
											if (child is TextBlock)
											{
												tbl = child as TextBlock;
											}
											if (child is Image)
											{
												image = child as Image;
											}
										}
										if (tbl != null)
										{
											// This inner test is true only for names containing
											// both timeStamp and barCode. It resizes the caption
											// area below the image.
											if (cc.Name.Contains(ControlNameEnum.barCode.ToString()))
											{
												double oldHeight = tbl.FontSize;
												double newHeight = item.OldFontSize;
												// The control grows or shrinks by the size
												// difference. Example: Height 80, current size 12
												// and restored size 16 give 84.
												cc.Height = cc.Height - oldHeight + newHeight;
												// The image's bottom margin and the TextBlock's
												// height both equal the font size, which reserves a
												// strip of that height for the caption.
												image.Margin = new System.Windows.Thickness(0, 0, 0, item.OldFontSize);
												tbl.Height = item.OldFontSize;
											}
											tbl.FontSize = item.OldFontSize;
											tbl.LineHeight = item.OldFontSize;
											RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
											redoItem.ControlName = cc.Name;
											redoItem.OldFontSize = item.NewFontSize;
											redoItem.NewFontSize = item.OldFontSize;
											redoItem.OldFontSizeZH = item.NewFontSizeZH;
											redoItem.NewFontSizeZH = item.OldFontSizeZH;
											undoList.Add(redoItem);
										}
									}
									else if (cc.Name.Contains(ControlNameEnum.barCode.ToString()))
									{
										// The barcode font size lives in the BarCodeModel in Tag.
										// That model is changed in place and the image is rebuilt
										// from it.
										BarCodeModel tempModel = cc.Tag as BarCodeModel;
										if (tempModel != null)
										{
											Image img = null;
											foreach (var child in baseGrid.Children)
											{
												if (child is Image)
												{
													img = child as Image;
												}
											}
											// The double is converted to float by way of its
											// string form.
											tempModel.fontSize = float.Parse(item.OldFontSize.ToString());
											RenviRo.Tools.BarCodeHelper barCodeHelper = new RenviRo.Tools.BarCodeHelper();
											// An Image child is required here; if none was found,
											// img stays null.
											img.Source = barCodeHelper.CreaterBarCode(tempModel);
											cc.Tag = tempModel;
											RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
											redoItem.ControlName = cc.Name;
											redoItem.OldFontSize = item.NewFontSize;
											redoItem.NewFontSize = item.OldFontSize;
											undoList.Add(redoItem);

										}
									}

								}
							}
						}
						// Unlike the text branches, the barcode redo entry does not carry the
						// FontSizeZH pair.
						CommandStack.AddRedo(null, CommandTypes.TextFontSize, new object[] { undoList });
					}
				}
			}
		}

		/// <summary>
		/// 清空数据回退
		/// </summary>
		private void UndoAddSerialize(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			// These are the data-table snapshots from before and after the clear. The old one is
			// restored.
			System.Data.DataTable oldDt = commandInfo.oldDt;
			System.Data.DataTable newDt = commandInfo.newDt;
			string oldValue = commandInfo.Object[0].ToString();
			string newValue = commandInfo.Object[1].ToString();

			// Both comma lists are paired by index, so newValue must have at least as many parts
			// as oldValue.
			string[] strOlds = oldValue.Split(',');
			string[] strNews = newValue.Split(',');
			for (int i = 0; i < strOlds.Length; i++)
			{
				if (importDic != null)
				{
					// A key that is already present keeps its existing value; only missing keys
					// are added.
					if (!importDic.ContainsKey(strOlds[i]))
					{
						importDic.Add(strOlds[i], strNews[i]);
					}
				}
				else
				{
					importDic = new Dictionary<string, string>();
					importDic.Add(strOlds[i], strNews[i]);
				}
			}
			if (dtSource == null)
			{
				dtSource = new System.Data.DataTable();
			}
			if (oldDt != null)
			{
				// A copy is bound, so later edits to dtSource leave the stored snapshot unchanged.
				dtSource = oldDt.Copy();
			}
			else
			{
				// With no snapshot, the data table is dropped, the data panel and splitter are
				// hidden, and LayoutRoot spans 3 rows.
				dtSource = null;
				dataGrid1.ItemsSource = null;
				System.Windows.Controls.Grid.SetRowSpan(LayoutRoot, 3);
				this.grid_Table.Visibility = System.Windows.Visibility.Collapsed;
				this.gs_2.Visibility = System.Windows.Visibility.Collapsed;
			}
			if (dtSource != null)
			{
				// A table with one column or none is treated as empty when there is no dsSource.
				// It is cleared and the panel is hidden, the same as when no snapshot exists.
				if (dtSource.Columns.Count <= 1 && dsSource == null)
				{
					dtSource.Clear();
					dtSource = null;
					System.Windows.Controls.Grid.SetRowSpan(LayoutRoot, 3);
					this.grid_Table.Visibility = System.Windows.Visibility.Collapsed;
					this.gs_2.Visibility = System.Windows.Visibility.Collapsed;
				}
				else
				{
					this.SetDataGridBinding(dtSource);
				}
			}
			// For text controls, the inner TextBox becomes editable again. frameworkElement must
			// be non-null here because its Name is read.
			if (frameworkElement.Name.Contains(ControlNameEnum.text.ToString()))
			{
				System.Windows.Controls.ContentControl cc = frameworkElement as System.Windows.Controls.ContentControl;
				if (cc != null)
				{
					System.Windows.Controls.Grid gridBase = cc.Content as System.Windows.Controls.Grid;
					if (gridBase != null)
					{
						UserControlDemo.QuinTextBox quinTextBox = gridBase.Children[0] as UserControlDemo.QuinTextBox;
						if (quinTextBox != null)
						{
							TextBox xTextBox = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
							if (xTextBox != null)
							{
								xTextBox.IsReadOnly = false;
							}
						}
					}
				}
			}
			// The redo is recorded as DeleteSerialize with both tables and the two value strings
			// in their original order.
			CommandStack.AddSerializeRedo(frameworkElement, CommandTypes.DeleteSerialize, newDt, oldDt, new object[] { oldValue, newValue });
		}

		/// <summary>
		/// 编辑字体白黑属性回退
		/// </summary>
		private void UndoTextAntiWhiteProperty(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			if (frameworkElement is System.Windows.Controls.RichTextBox)
			{
				string oldValue = commandInfo.Object[0].ToString();
				string newValue = commandInfo.Object[1].ToString();
				System.Windows.Controls.RichTextBox rtb = frameworkElement as System.Windows.Controls.RichTextBox;
				if (rtb != null)
				{
					// Only "Transparent" and "Black" are recognized. "Transparent" gives black
					// text on a clear background, "Black" gives white on black, and any other
					// value leaves the colours unchanged.
					if ("Transparent".Equals(oldValue))
					{
						rtb.Background = System.Windows.Media.Brushes.Transparent;
						rtb.Foreground = System.Windows.Media.Brushes.Black;
					}
					else if ("Black".Equals(oldValue))
					{
						rtb.Background = System.Windows.Media.Brushes.Black;
						rtb.Foreground = System.Windows.Media.Brushes.White;
					}
					CommandStack.AddRedo(frameworkElement, CommandTypes.TextAntiWhiteProperty, new object[] { newValue, oldValue });
				}

			}
			else
			{
				Grid grid = this.GetPrintGrid();
				if (grid != null)
				{
					// Object[0] holds the batch list; a null or empty list pushes nothing.
					List<RedoCommandInfoModel> list = commandInfo.Object[0] as List<RedoCommandInfoModel>;
					if (list != null && list.Count > 0)
					{
						List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
						foreach (RedoCommandInfoModel item in list)
						{
							ContentControl cc = grid.FindName(item.ControlName) as ContentControl;
							if (cc != null)
							{
								ContentControl TempCC = cc;
								Grid TempGrid = null;
								if (TempCC != null)
								{
									TempGrid = TempCC.Content as Grid;
								}
								if (TempGrid != null)
								{
									if (cc.Name.Contains(ControlNameEnum.text.ToString()) || cc.Name.Contains(ControlNameEnum.table.ToString()))
									{
										RenviRo.UserControlDemo.QuinTextBox quinTextBox = TempGrid.Children[0] as RenviRo.UserControlDemo.QuinTextBox;
										if (quinTextBox != null)
										{
											TextBox tbn = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
											if (tbn != null)
											{
												// This is the same colour mapping as the RichTextBox
												// path, applied to the inner TextBox.
												if ("Transparent".Equals(item.OldWhiteOnBlack))
												{
													tbn.Background = System.Windows.Media.Brushes.Transparent;
													tbn.Foreground = System.Windows.Media.Brushes.Black;
												}
												else if ("Black".Equals(item.OldWhiteOnBlack))
												{
													tbn.Background = System.Windows.Media.Brushes.Black;
													tbn.Foreground = System.Windows.Media.Brushes.White;
												}
											}
										}
									}
									else if (cc.Name.Contains(ControlNameEnum.barCode.ToString()) || cc.Name.Contains(ControlNameEnum.timeStamp.ToString()))
									{
										TextBlock tbn = null;
										foreach (var child in TempGrid.Children)
										{
											if (child is TextBlock)
											{
												tbn = child as TextBlock;
											}
										}
										// This is the same mapping, applied to the last TextBlock
										// child.
										if (tbn != null)
										{
											if ("Transparent".Equals(item.OldWhiteOnBlack))
											{
												tbn.Background = System.Windows.Media.Brushes.Transparent;
												tbn.Foreground = System.Windows.Media.Brushes.Black;
											}
											else if ("Black".Equals(item.OldWhiteOnBlack))
											{
												tbn.Background = System.Windows.Media.Brushes.Black;
												tbn.Foreground = System.Windows.Media.Brushes.White;
											}
										}
									}
								}
								// A redo entry is added for every control found by name, even when
								// no child matched and nothing was recoloured.
								RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
								redoItem.ControlName = cc.Name;
								redoItem.OldWhiteOnBlack = item.NewWhiteOnBlack;
								redoItem.NewWhiteOnBlack = item.OldWhiteOnBlack;
								undoList.Add(redoItem);

							}
						}
						// The swapped values let redo apply the new colour scheme again.
						CommandStack.AddRedo(null, CommandTypes.TextAntiWhiteProperty, new object[] { undoList });
					}
				}
			}
		}
		/// <summary>
		/// 对齐所有控件
		/// </summary>
		private void UndoControlAlign(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			Grid grid = this.GetPrintGrid();
			if (grid != null)
			{
				List<RedoCommandInfoModel> list = commandInfo.Object[0] as List<RedoCommandInfoModel>;
				if (list != null && list.Count > 0)
				{
					List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
					foreach (RedoCommandInfoModel item in list)
					{
						// Each entry names a control and holds its margin from before the
						// alignment.
						frameworkElement = grid.FindName(item.ControlName) as System.Windows.FrameworkElement;
						if (frameworkElement != null)
						{
							RedoCommandInfoModel undoItemInfo = new RedoCommandInfoModel();
							undoItemInfo.ControlName = frameworkElement.Name;
							// The current Left and Top are captured before they are overwritten.
							// The redo entry reuses the BeforeMove fields, so redo moves the
							// controls back to their aligned places.
							undoItemInfo.BeforeMoveX = frameworkElement.Margin.Left;
							undoItemInfo.BeforeMoveY = frameworkElement.Margin.Top;
							undoList.Add(undoItemInfo);
							// Only Left and Top are restored; Right and Bottom are kept.
							frameworkElement.Margin = new System.Windows.Thickness(
								item.BeforeMoveX,
								item.BeforeMoveY,
								frameworkElement.Margin.Right,
								frameworkElement.Margin.Bottom);
						}
					}
					// frameworkElement holds the result of the last lookup in the loop, which is
					// null if the last name was not found.
					CommandStack.AddRedo(frameworkElement, CommandTypes.ControlAlign, new object[] { undoList });

				}
			}
		}
		/// <summary>
		/// 编辑粗体回退
		/// </summary>
		private void UndoFontWeight(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			Grid grid = this.GetPrintGrid();
			if (grid != null)
			{
				List<RedoCommandInfoModel> list = commandInfo.Object[0] as List<RedoCommandInfoModel>;
				if (list != null && list.Count > 0)
				{
					List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
					foreach (RedoCommandInfoModel item in list)
					{
						ContentControl cc = grid.FindName(item.ControlName) as ContentControl;
						if (cc != null)
						{
							Grid TempGrid = cc.Content as Grid;
							if (TempGrid != null)
							{
								// Text and table controls hold their text in the inner TextBox;
								// barcode and timestamp controls hold it in a TextBlock child.
								if (cc.Name.Contains(ControlNameEnum.text.ToString()) || cc.Name.Contains(ControlNameEnum.table.ToString()))
								{
									RenviRo.UserControlDemo.QuinTextBox quinTextBox = TempGrid.Children[0] as RenviRo.UserControlDemo.QuinTextBox;
									if (quinTextBox != null)
									{
										TextBox tbn = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
										if (tbn != null)
										{
											// OldBold maps to Bold when true and to Normal when
											// false.
											if (item.OldBold)
											{
												tbn.FontWeight = FontWeights.Bold;
											}
											else
											{
												tbn.FontWeight = FontWeights.Normal;
											}
										}
									}
								}
								else if (cc.Name.Contains(ControlNameEnum.barCode.ToString()) || cc.Name.Contains(ControlNameEnum.timeStamp.ToString()))
								{
									TextBlock tbn = null;
									Image im = null;
									foreach (var child in TempGrid.Children)
									{
										if (child is TextBlock)
										{
											tbn = child as TextBlock;
										}
										if (child is Image)
										{
											im = child as Image;
										}
									}
									if (tbn != null)
									{
										if (item.OldBold)
										{
											tbn.FontWeight = FontWeights.Bold;
										}
										else
										{
											tbn.FontWeight = FontWeights.Normal;
										}
									}
								}
								// The redo entry is added only when the control's content is a
								// Grid, even if neither name branch matched.
								RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
								redoItem.ControlName = cc.Name;
								redoItem.OldBold = item.NewBold;
								redoItem.NewBold = item.OldBold;
								undoList.Add(redoItem);
							}
						}
					}
					// The bold flags are swapped so that redo applies the new weight again.
					CommandStack.AddRedo(null, CommandTypes.FontWeight, new object[] { undoList });

				}

			}
		}
		/// <summary>
		/// 编辑斜体回退
		/// </summary>
		private void UndoFontItalic(System.Windows.FrameworkElement frameworkElement, CommandInfo commandInfo)
		{
			Grid grid = this.GetPrintGrid();
			if (grid != null)
			{
				List<RedoCommandInfoModel> list = commandInfo.Object[0] as List<RedoCommandInfoModel>;
				if (list != null && list.Count > 0)
				{
					List<RedoCommandInfoModel> undoList = new List<RedoCommandInfoModel>();
					foreach (RedoCommandInfoModel item in list)
					{
						ContentControl cc = grid.FindName(item.ControlName) as ContentControl;
						if (cc != null)
						{
							Grid TempGrid = cc.Content as Grid;
							if (TempGrid != null)
							{
								if (cc.Name.Contains(ControlNameEnum.text.ToString()) || cc.Name.Contains(ControlNameEnum.table.ToString()))
								{
									RenviRo.UserControlDemo.QuinTextBox quinTextBox = TempGrid.Children[0] as RenviRo.UserControlDemo.QuinTextBox;
									if (quinTextBox != null)
									{
										TextBox tbn = quinTextBox.FindName(CustomNameEnum.CustomTextBox.ToString()) as TextBox;
										if (tbn != null)
										{
											// OldItalic maps to Italic when true and to Normal
											// when false.
											if (item.OldItalic)
												tbn.FontStyle = FontStyles.Italic;
											else
												tbn.FontStyle = FontStyles.Normal;
										}
									}
								}
								else if (cc.Name.Contains(ControlNameEnum.barCode.ToString()) || cc.Name.Contains(ControlNameEnum.timeStamp.ToString()))
								{
									TextBlock tbn = null;
									Image im = null;
									foreach (var child in TempGrid.Children)
									{
										if (child is TextBlock)
										{
											tbn = child as TextBlock;
										}
										if (child is Image)
										{
											im = child as Image;
										}
									}
									if (tbn != null)
									{
										if (tbn != null)
										{
											if (item.OldItalic)
												tbn.FontStyle = FontStyles.Italic;
											else
												tbn.FontStyle = FontStyles.Normal;
										}
									}
								}
							}
							// Unlike UndoFontWeight, an entry is added for every control found,
							// whether or not its content is a Grid.
							RedoCommandInfoModel redoItem = new RedoCommandInfoModel();
							redoItem.ControlName = cc.Name;
							redoItem.OldItalic = item.NewItalic;
							redoItem.NewItalic = item.OldItalic;
							undoList.Add(redoItem);
						}
					}
					// The italic flags are swapped so that redo applies the new style again.
					CommandStack.AddRedo(null, CommandTypes.FontItalic, new object[] { undoList });

				}
			}
		}

		#endregion
	}
}
