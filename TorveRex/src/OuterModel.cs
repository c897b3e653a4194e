/*
 * Holds the settings for one outer element: a numeric type, file and icon paths, an image name,
 * position, size, rotation, blank and margin amounts, and orientation.
 */
namespace TorveRex
{
    public class OuterModel
    {
        public int OuterType { get; set; }
        public string FilePath { get; set; }
        public bool IsAgain { get; set; }
        public string PreImageName { get; set; }
        public double Hlength { get; set; }
        public double Vlength { get; set; }
        public double Wlength { get; set; }
        public double Elength { get; set; }
        public bool IsSaveSize { get; set; }
        public double Rotate { get; set; }
        public double dBlank { get; set; }
        public double paperMargin { get; set; }
        public bool isHorizontal { get; set; }
        public string IconFilePath { get; set; }
    }
}
