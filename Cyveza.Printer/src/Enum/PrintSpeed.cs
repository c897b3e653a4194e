namespace Cyveza.Printer.Enum
{
    /// <summary>
    /// Values are implicit from zero: Option1 is 0, Option5 is 4.
    /// </summary>
    internal enum PrintSpeed
    {
        Option1,    //ns0000:Option1
        Option2,    //ns0000:Option2
        Option3,    //ns0000:Option3
        Option4,    //ns0000:Option4
        Option5,    //ns0000:Option5
    }
}
