/*
 * XML-serializable wrapper for a single string value.
 */
using System;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class XmlSaverTableCellsTextLines
	{
		public XmlSaverTableCellsTextLines() { }

		public string @string { get; set; }
	}
}
