/*
 * Wraps a status code and timestamp around one LabelMasterIconDataModel page.
 */
namespace TorveRex
{
    public class LabelMasterInfoModel
    {
        public int status { get; set; }
        public string timestamp { get; set; }
        public LabelMasterIconDataModel data { get; set; }
    }
}
