/*
 * Groups one page-level JsonPageModel with lists of JsonDemoModel and JsonTableModel entries in a
 * single container.
 */
using System.Collections.Generic;

namespace TorveRex
{
    public class ControlToJsonModel
    {
        public JsonPageModel jsonPageModel { get; set; }

        public List<JsonDemoModel> jdmList { get; set; }
        public List<JsonTableModel> jtList { get; set; }
    }
}
