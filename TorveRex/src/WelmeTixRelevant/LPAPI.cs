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
			WdPage wdPage = new WdPage(templateModel, mm2inch);
			this.contents.WdPage = wdPage;
		}

		public string labelName { get; set; }


		[System.Xml.Serialization.XmlAttribute]
		public string version { get; set; } = "1.3";

		public contents contents { get; set; }


	}
}
