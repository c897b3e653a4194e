namespace Cyveza.Printer.Enum
{
    //
    // 요약:
    //     Specifies the paper used for label printing.
    public enum PaperType
    {
        //
        // 요약:
        //     Continue paper roll
        ContinueLabel = 0,
        //
        // 요약:
        //     Black mark label
        BlackMarkLabel = 1,
        //
        // 요약:
        //     Die-Cut Label
        DieCutLabel = 2
    }
}
