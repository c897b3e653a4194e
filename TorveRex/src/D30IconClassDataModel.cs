/*
 * Holds one label sticker group as an id and name pair.
 */
namespace TorveRex
{
    public class D30IconClassDataModel
    {
        public string labelStickerGroupId { get; set; }
        public string labelStickerGroupName { get; set; }
    }
}
