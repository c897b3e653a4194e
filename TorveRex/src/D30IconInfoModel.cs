/*
 * Describes sticker items and a response wrapper that holds an array of them together with status
 * and paging fields. Each item carries a labelStickerGroupId string with the same name and type as
 * the group id in D30IconClassDataModel.
 */
namespace TorveRex
{
    public class D30IconInfoDataModel
    {
        public string labelStickerId { get; set; }

        public string labelStickerName { get; set; }

        public string labelStickerUrl { get; set; }

        public string labelStickerGroupId { get; set; }
    }
    public class D30IconInfoModel
    {
        public int status { get; set; }

        public string timestamp { get; set; }
        public D30IconInfoDataModel[] data { get; set; }

        public string message { get; set; }

        public string logId { get; set; }
        /// <summary>
        /// The paging values are set independently of each other and of the data array, so whoever
        /// fills them must keep them consistent.
        /// </summary>
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        public int size { get; set; }
        public int totalNum { get; set; }
        public int pages { get; set; }
        public int prePage { get; set; }
        public int nextPage { get; set; }
        public bool isFirstPage { get; set; }
        public bool isLastPage { get; set; }
        public bool hasPreviousPage { get; set; }
        public bool hasNextPage { get; set; }
        public int showPage { get; set; }
    }
}
