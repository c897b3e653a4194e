/*
 * Holds one firmware release record: version strings and timestamps kept as text, boolean Status,
 * IsUpdate and IsForce flags, an Md5 string, an integer TargetSize and a Url.
 */
namespace TorveRex
{
    public class FirmwareVersionModel
    {
        public string FirmwareVersionId { get; set; }
        public string NewVersion { get; set; }
        public string CreateDatetime { get; set; }
        public string ProductId { get; set; }
        public string UpdateDatetime { get; set; }
        public bool Status { get; set; }
        public bool IsUpdate { get; set; }
        public string UpdateLog { get; set; }
        public bool IsForce { get; set; }
        public string Md5 { get; set; }
        public int TargetSize { get; set; }
        public string Url { get; set; }
        public string ProductName { get; set; }
    }
}
