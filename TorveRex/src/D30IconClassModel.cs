/*
 * Wraps an array of sticker group entries with a status code, timestamp, message and log id.
 */
namespace TorveRex
{
    public class D30IconClassModel
    {
        public int status { get; set; }

        public string timestamp { get; set; }
        public D30IconClassDataModel[] data { get; set; }

        public string message { get; set; }

        public string logId { get; set; }
    }
}
