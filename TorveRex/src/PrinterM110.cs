/*
 * Holds one value, a maximum line width set to 384.
 */
namespace TorveRex
{
    public class PrinterM110
    {
        public int maxWidth = 384;
    }
}
