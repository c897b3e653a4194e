/*
 * Builds one table cell as a positioned text element. Its position is accumulated from the table's
 * origin, the preceding column widths and row heights, and one line width per grid line. Its size
 * comes from its own column and row, or from the whole merged region when this cell starts a
 * merge. The constructor passes nothing to its base, so it sets every border, style and text field
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverTableCellsText : XmlSaverTextBase
	{
		public XmlSaverTableCellsText() { }
		public XmlSaverTableCellsText(TableInfoModel tableInfoModel, TextInfosModel textInfosModel, LocationModel location, int dpi, double lineWidth)
		{
			#region 位置
			// Row and column are written 1-based.
			tableItemRow = (textInfosModel.row + 1).ToString();
			tableItemCol = (textInfosModel.column + 1).ToString();
			//判断是否是合并单元格。先设宽高等于原始值
			bool isMerge = false;
			//如果在第一列
			if (textInfosModel.column == 0)
			{
				// Cell x is the table x plus one line width for each grid line to its left plus
				// all earlier column widths. With x 80, dpi 8, line width 0.5 and widths 40 and
				// 48, column 0 sits at 10.5, column 1 at 15.5 and column 2 at 22.
				x = (float)Math.Round((float)location.x / dpi, 8) + (float)lineWidth;
			}
			else
			{
				x = (float)Math.Round((float)location.x / dpi, 8);
				for (int i = 0; i < textInfosModel.column; i++)
				{
					x += (float)lineWidth + (float)tableInfoModel.columnWidth[i] / dpi;
				}
			}
			//如果在第一行
			if (textInfosModel.row == 0)
			{
				// Same rule as x, using the row heights.
				y = (float)Math.Round((float)location.y / dpi, 8) + (float)lineWidth;
			}
			else
			{
				y = (float)Math.Round((float)location.y / dpi, 8);
				for (int i = 0; i < textInfosModel.row; i++)
				{
					y += (float)lineWidth + (float)tableInfoModel.rowHeight[i] / dpi;
				}
			}
			//遍历所有合并单元格。查询此格是不是合并单元格
			isMerge = false;
			List<int[]> myMerges = tableInfoModel.merges != null ? tableInfoModel.merges.ToList() : new List<int[]>();
			foreach (int[] mergesArr in myMerges)
			{
				//合并单元格第一行、第一列与此格的起始行列一致就是合并单元格
				if (mergesArr[0] == textInfosModel.row && mergesArr[1] == textInfosModel.column)
				{
					isMerge = true;
					//计算合并后单元格的高
					height = 0;
					//如果行数（合并的高多少格） 大于1  说明合并单元格的长在高上
					for (int row = 0; row < mergesArr[2]; row++)
					{
						height += (float)tableInfoModel.rowHeight[mergesArr[0] + row] / dpi;
						//合并行才加基础线线宽，如果不存在合并行的基础线的线型
						if (row < mergesArr[2] - 1)
						{
							height += (float)lineWidth;
						}
					}

					//计算合并后单元格的宽
					width = 0;
					//如果列数（合并的宽多少格） 大于1  说明合并单元格的长宽宽上
					for (int col = 0; col < mergesArr[3]; col++)
					{
						width += (float)tableInfoModel.columnWidth[mergesArr[1] + col] / dpi;
						//合并列才加基础线线宽，如果不存在合并列的基础线的线型
						if (col < mergesArr[3] - 1)
						{
							width += (float)lineWidth;
						}
					}
					// The first matching merge wins.
					break;
				}
			}
			// Cells inside a merged region other than its top-left also take their own single size
			// here.
			if (!isMerge)
			{
				//计算不合并单元格的宽
				width = (float)tableInfoModel.columnWidth[textInfosModel.column] / dpi;
				//计算不合并单元格的高
				height = (float)tableInfoModel.rowHeight[textInfosModel.row] / dpi;
			}

			#endregion

			#region 格子
			borderDisplay = 0;
			lineType = 0;
			borderWidth = borderHeight = lineWidth;
			horAlignment = textInfosModel.cellText.aligment - 1;
			verAlignment = 1;
			borderColor = "#FF000000";
			orientation = location.rotateAngle;
			lockMovement = "0";
			isTemplate = 0;
			textDataFormat = textInfosModel.cellText.text;
			textColor = "#FF000000";
			bgAlpha = 0;
			bgColor = "#00FFFFFF";
			fontStyleIsBlod = textInfosModel.cellText.bold == false ? 0 : 1;
			fontStyleIsUnderLine = textInfosModel.cellText.underline == false ? 0 : 1;
			fontStyleIsitalics = textInfosModel.cellText.italic == false ? 0 : 1;

			#region 先不要
			// Unlike XmlSaverTextBase, the font name is used as given, without looking up an
			// English family name.
			fontHeight = (float)textInfosModel.cellText.fontIntSize / dpi;
			fontName = textInfosModel.cellText.fontName;
			#endregion

			isAutoSize = 0;
			verDisplay = 0;
			// The whole text goes into one line, even if it contains line breaks.
			Lines = new string[] { textInfosModel.cellText.text };
			charSpace = "0"; //字符间距，默认0

			lineSpace = "0"; //行间距，默认0

			paragraphStyle = "0"; //段落样式，默认0

			indentWidth = "0"; //缩进宽，默认0

			hideBlankLines = "0"; //隐藏空白行，默认0

			stretchHorizontal = "0"; //横向缩小以适应格区域，默认0

			stretchVertical = "0"; //纵向缩小以适应格区域，默认0

			content = textInfosModel.cellText.text;

			#endregion

		}

		public string tableItemRow { get; set; }
		public string tableItemCol { get; set; }
		public string id { get; set; }
		public string charSpace { get; set; }
		public string lineSpace { get; set; }
		public string paragraphStyle { get; set; }
		public string indentWidth { get; set; }
		public string hideBlankLines { get; set; }
		public string stretchHorizontal { get; set; }
		public string stretchVertical { get; set; }
		public string fontInfos { get; set; }

		public string content { get; set; }
	}
}
