/*
 * Holds one static, settable height value shared across the process.
 */
namespace RenviRo.UserControlDemo
{
    public class UCHeight
    {
        public static double Height { get; set; }
    }
}
