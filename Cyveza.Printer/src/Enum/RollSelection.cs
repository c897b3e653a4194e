/*
 * Lists roll choices that the ticket code maps to input-bin options.
 */
using System;

namespace Cyveza.Printer.Enum
{
    enum RollSelection
    {
        Auto = 15, //psk:AutoSelect
        Left = 0x102, //ns0000:OptionLeft
        Right = 0x101, // ns0000:OptionRight
    }
}
