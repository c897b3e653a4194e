/*
 * A mutable float width and height; the units belong to the caller, such as millimetres, or 1/100
 * inch in CommonFunc.
 */
namespace Cyveza.Common
{
    /// <summary>
    /// 宽高尺寸
    /// </summary>
    public class CyvezaSize
    {
        public CyvezaSize(float width, float height)
        {
            Width = width;
            Height = height;
        }

        public float Width { get; set; }

        public float Height { get; set; }
    }
}
