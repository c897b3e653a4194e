namespace Cyveza.Printer.Enum
{
    /// <summary>
    /// Explicit values keep each member's number fixed even if members are reordered or added.
    /// </summary>
    internal enum MediaType
    {
        mtDefault = 0, //Sensitive Paper
        mtDurable = 1, // Durable, water resistant paper
    }
}
