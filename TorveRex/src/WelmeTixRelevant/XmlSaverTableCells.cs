/*
 * Builds one XmlSaverTableCellsText for each of the table's text infos, in order. Each one gets
 * the table info, the control location, the dpi and the line width.
 */
using System;
using System.Collections.Generic;

namespace TorveRex.WelmeTixRelevant
{
    [Serializable]
    public class XmlSaverTableCells
    {
        /// <summary>
        /// Text数组
        /// </summary>
        public List<XmlSaverTableCellsText> Text { get; set; }

        /// <summary>
        /// XmlSerializer uses this constructor, and it leaves Text null.
        /// </summary>
        public XmlSaverTableCells()
        {

        }

        public XmlSaverTableCells(ControlInfosModel controlInfosModel, int dpi, double lineWidth)
        {
            Text = new List<XmlSaverTableCellsText>();
            foreach (var textInfo in controlInfosModel.tableInfo.textInfos)
            {
                var text = new XmlSaverTableCellsText(controlInfosModel.tableInfo, textInfo, controlInfosModel.location, dpi, lineWidth);
                Text.Add(text);
            }
        }
    }
}
