/*
 * Root label object for XML output: its constructor fills the paper fields through SetPaper, then
 * creates a contents holder whose WdPage converts the template's controls.
 */
using System;
using System.Xml.Serialization;

namespace TorveRex.WelmeTixRelevant
{
	[Serializable]
	public class LPAPI : XmlSaverPaper
	{
		public LPAPI() { }

		public LPAPI(TemplateModel templateModel, double mm2inch)
		{
			SetPaper(templateModel, mm2inch);
			this.contents = new contents();
			this.contents.WdPage = new WdPage(templateModel, mm2inch);
		}

		public string labelName { get; set; }


		[System.Xml.Serialization.XmlAttribute]
		public string version { get; set; } = "1.3";

		public contents contents { get; set; }


	}
}
