namespace Cyveza.Printer.Enum
{
    /// <summary>
    /// Values are implicit from zero, so Option1 is 0 and Option15 is 14; reordering or inserting
    /// members shifts them.
    /// </summary>
    internal enum PrintDensity
    {
        Option1, //ns0000:Option1
        Option2, //ns0000:Option2
        Option3, //ns0000:Option3
        Option4, //ns0000:Option4
        Option5, //ns0000:Option5
        Option6, //ns0000:Option6
        Option7, //ns0000:Option7
        Option8, //ns0000:Option8
        Option9, //ns0000:Option9
        Option10, //ns0000:Option10
        Option11, //ns0000:Option11
        Option12, //ns0000:Option12
        Option13, //ns0000:Option13
        Option14, //ns0000:Option14
        Option15, //ns0000:Option15
    }
}
