/*
 * Holds one label sticker's id, name and url as strings.
 */
namespace TorveRex
{
    public class LabelMasterContentModel
    {
        public string labelStickerId { get; set; }
        public string labelStickerName { get; set; }
        public string labelStickerUrl { get; set; }
    }
}
