/*
 * Checks SerialPortHelper.ParseRFID on printer replies. Reply builds a 22-byte buffer with the
 * 0x1A 0x31 header and one value per field, and the first test checks that each value lands in the
 * matching RFIDModel property. The second test checks that a different header, a one-byte-shorter
 * buffer or a short unrelated reply each give null instead of a model.
 */
using RenviRo.Tools;
using TorveRex;
using Xunit;

namespace RenviRo.Tests
{
    /// <summary>读取标签碳带信息：打印机对 1F 11 31 的应答（SerialPortHelper.ParseRFID，串口与USB接收共用）</summary>
    public class PrinterReplyTests
    {
        private static byte[] Reply()
        {
            byte[] r = new byte[22];
            r[0] = 0x1A; r[1] = 0x31;
            r[3] = 2;          // PrinterType
            r[5] = 4;          // ProduceWidth 12mm
            r[6] = 3;          // ProduceColor
            r[7] = 1;          // FontColor
            r[9] = 6;          // ProduceType
            r[10] = 1;         // BlackLabelType
            r[11] = 5;         // BlackLabelSize
            r[17] = 9;         // TestMark
            // Two-byte counts are big-endian: 0x01×256 + 0x2C = 256 + 44 = 300.
            r[18] = 0x01; r[19] = 0x2C;   // Allowance 300
            // 0x1F×256 + 0x40 = 7936 + 64 = 8000.
            r[20] = 0x1F; r[21] = 0x40;   // Total 8000
            return r;
        }

        [Fact]
        public void RfidReply_FillsModel()
        {
            RFIDModel m = SerialPortHelper.ParseRFID(Reply());

            Assert.NotNull(m);
            Assert.Equal(new[] { 2, 4, 3, 1, 6, 1, 5, 9 },
                new[] { m.PrinterType, m.ProduceWidth, m.ProduceColor, m.FontColor, m.ProduceType, m.BlackLabelType, m.BlackLabelSize, m.TestMark });
            Assert.Equal(300, m.Allowance);
            Assert.Equal(8000, m.Total);
            // ProduceWidth 4 is used as a key into ProduceWidthDic, which ties the raw byte to the
            // "12mm" label.
            Assert.Equal("12mm", RFIDProperty.ProduceWidthDic[m.ProduceWidth]);
        }

        [Fact]
        public void OtherReplies_GiveNoModel()
        {
            byte[] wrongHeader = Reply();
            wrongHeader[1] = 0x3F;          // 1A 3F：无RFID
            // The buffer has the correct header but only 21 bytes, so a reply one byte short of
            // Reply must not produce a model.
            byte[] shortReply = new byte[21];
            shortReply[0] = 0x1A; shortReply[1] = 0x31;

            Assert.Null(SerialPortHelper.ParseRFID(wrongHeader));
            Assert.Null(SerialPortHelper.ParseRFID(shortReply));
            Assert.Null(SerialPortHelper.ParseRFID(new byte[] { 0x1A, 0x11, 0x01 }));
        }
    }
}
