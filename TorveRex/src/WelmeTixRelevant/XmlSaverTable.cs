/*
 * Converts a table control into a table element. It sets the box, a line width with a lower bound,
 * one cell element per text entry, and the merge list, row heights and column widths as comma- and
 * semicolon-separated strings. Every cell receives the same line width, so cell positions line up
 * with the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TorveRex.WelmeTixRelevant
{
	/// <summary>
	/// 生成Xml的表格类
	/// </summary>
	[Serializable]
	public class XmlSaverTable : XmlSaverObject
	{
		public XmlSaverTable() { }

		public XmlSaverTable(ControlInfosModel controlInfosModel, int dpi)
			: base(controlInfosModel.location, dpi)
		{
			#region 位置
			// These repeat the base constructor's dpi division with the same inputs.
			y = float.Parse(controlInfosModel.location.y.ToString()) / dpi;
			x = float.Parse(controlInfosModel.location.x.ToString()) / dpi;
			width = float.Parse(controlInfosModel.location.width.ToString()) / dpi;
			height = float.Parse(controlInfosModel.location.height.ToString()) / dpi;

			#endregion

			#region 表格

			// Line width in dpi units, rounded to 8 places and never below 0.35277778; a lineWidth
			// of 2 at dpi 8 gives 0.25, which is raised to that floor.
			double tableLineWidth = Math.Round(controlInfosModel.tableInfo.lineWidth / (double)dpi, 8);
			if (tableLineWidth < 0.35277778) //小于0.3527778,按这个改为0.3527778
			{
				tableLineWidth = 0.35277778;
			}

			info = new List<XmlSaverTableCellsText>();
			// A null textInfos produces a table with no cells.
			foreach (TextInfosModel textInfosModel in controlInfosModel.tableInfo.textInfos ?? new TextInfosModel[0])
			{
				XmlSaverTableCellsText xmlSaverTableCellsText = new XmlSaverTableCellsText(controlInfosModel.tableInfo, textInfosModel, controlInfosModel.location, dpi, tableLineWidth);
				info.Add(xmlSaverTableCellsText);
			}
			borderWidth = borderHeight = tableLineWidth;

			string groupTemp = "";
			if (controlInfosModel.tableInfo.merges != null)
			{
				List<int[]> listMerge = controlInfosModel.tableInfo.merges.ToList();
				for (int i = 0; i < listMerge.Count; i++)
				{
					int[] arrTemp = listMerge[i];
					// Each merge is [row, column, row span, column span], 0-based. It is written
					// as a 1-based start and an inclusive end, so [0,1,2,3] becomes 1,2,2,4, and
					// merges are joined by semicolons.
					groupTemp += (arrTemp[0] + 1).ToString() + "," + (arrTemp[1] + 1).ToString() + "," + (arrTemp[2] + arrTemp[0]).ToString() + "," + (arrTemp[3] + arrTemp[1]).ToString();
					if (i != listMerge.Count - 1)
					{
						groupTemp = groupTemp + ";";
					}
				}
			}
			group = groupTemp;

			string rowHeightTemp = "";
			foreach (var item in controlInfosModel.tableInfo.rowHeight)
			{
				rowHeightTemp += (item / dpi).ToString() + ",";
			}
			// Drops the trailing comma. rowHeight and columnWidth need at least one entry, since
			// an empty array makes Remove(-1, 1) throw.
			rowHeight = rowHeightTemp.Remove(rowHeightTemp.Length - 1, 1);

			string colWidthTemp = "";
			foreach (var item in controlInfosModel.tableInfo.columnWidth)
			{
				colWidthTemp += (item / dpi).ToString() + ",";
			}
			colWidth = colWidthTemp.Remove(colWidthTemp.Length - 1, 1);
			cols = controlInfosModel.tableInfo.columnWidth.Length;
			rows = controlInfosModel.tableInfo.rowHeight.Length;
			lineWidth = tableLineWidth;

			#endregion
		}

		private XmlSaverTableCells Cells { get; set; }

		public string group { get; set; }
		public string rowHeight { get; set; }
		public string colWidth { get; set; }
		public double cols { get; set; }
		public double rows { get; set; }
		public double lineWidth { get; set; }

		/// <summary>
		/// Serialized as a Cells element with one Text child per cell.
		/// </summary>
		[System.Xml.Serialization.XmlArray("Cells")]
		[System.Xml.Serialization.XmlArrayItem("Text")]
		public List<XmlSaverTableCellsText> info { get; set; }

	}
}
