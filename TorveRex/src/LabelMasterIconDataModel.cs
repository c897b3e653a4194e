/*
 * Describes one page of a paged result: totals, the page's position and size, first, last, next
 * and previous flags, and its LabelMasterContentModel items.
 */
namespace TorveRex
{
    public class LabelMasterIconDataModel
    {
        public int total { get; set; }
        public int pages { get; set; }
        public int size { get; set; }
        public bool hasNextPage { get; set; }
        public bool isLastPage { get; set; }
        public int pageSize { get; set; }
        public bool hasPreviousPage { get; set; }
        public int page { get; set; }
        public bool isFirstPage { get; set; }
        public LabelMasterContentModel[] content { get; set; }
    }
}
