/*
 * Sends a label to the printer and reads the printer's status replies. ComPrinter picks the
 * transport, either the USB device or a 115200-baud 8N1 serial port, and wraps it as a
 * byte-writing delegate. It hands that delegate to P3100Helper for the P1000 and to P3000Helper
 * otherwise, and closes the transport in finally. Received serial bytes pile up in byteSourceSP,
 * where PrinterDataReceived finds the latest reply and updates isMissPaper, isOpenLid or the RFID
 * data. RefreshByRFID shows the RFID data on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using RenviRo.Tools;
using TorveRex;
using USB;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 串口打印

        /// <summary>
        /// 串口打印：P1000用P3100Helper，其余用P3000Helper；USB打印机的同样数据经USBDevice发送
        /// </summary>
        /// <returns>是否发送成功</returns>
        private bool ComPrinter(FrameworkElement grid, string comNumber, string lableWidth, bool isHorizontal, PrinterModel printerModel,
            double MatrixTransform, int printRows)
        {
            // Declared outside try so finally can close whichever one was created, even when Open
            // throws.
            SerialPort port = null;
            USBDevice usbDevice = null;
            try
            {
                //释放状态查询占用的串口
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Close();
                }
                //打印数据的写入端口：USB打印机经USBDevice，其余经串口
                Action<byte[]> write;
                // Both branches produce the same write delegate, so the print helpers need not
                // know which transport is used.
                if (Global.printerInfoModel.bUSB)
                {
                    //释放状态查询占用的USB设备
                    CloseUSB();
                    usbDevice = new USBDevice(vid, pid, Global.printerInfoModel.usbPath);
                    usbDevice.Open();
                    write = usbDevice.Write;
                }
                else
                {
                    port = new SerialPort(comNumber, 115200, Parity.None, 8, StopBits.One);
                    port.ReceivedBytesThreshold = 1;
                    port.RtsEnable = true;
                    port.Open();
                    write = data => port.Write(data, 0, data.Length);
                }
                //热敏标签按页面原样打印，只有卷标（P1000/P3000）横打时旋转
                isHorizontal = isHorizontal && !Global.printerInfoModel.supportHeatSensitive;
                // Only the exact name P1000 selects P3100Helper.
                if (Global.printerInfoModel.checkPrinterName.Equals("P1000"))
                {
                    P3100Helper p3100Helper = new P3100Helper();
                    p3100Helper.ComPrinter(grid, write, lableWidth, isHorizontal, printerModel, MatrixTransform, printRows);
                }
                else
                {
                    P3000Helper p3000Helper = new P3000Helper();
                    p3000Helper.ComPrinter(grid, write, lableWidth, isHorizontal, printerModel, MatrixTransform, printRows);
                }
                return true;
            }
            catch (Exception ex)
            {
                string message = ExceptionClass.GetExceptionMsg(ex, "串口打印失败" + Environment.NewLine);
                ExceptionClass.WriteException(message);
                // Failures are logged and reported as false, not rethrown.
                return false;
            }
            finally
            {
                if (port != null)
                {
                    port.Close();
                }
                if (usbDevice != null)
                {
                    usbDevice.Close();
                }
                // Set in finally, so it marks the end of the attempt whether printing succeeded or
                // not.
                isPrintComplete = true;
            }
        }

        /// <summary>
        /// 串口数据接收
        /// </summary>
        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // The handler reads only what is buffered now. The bytes are appended to
                // byteSourceSP, which is not cleared here, so PrinterDataReceived sees the whole
                // history and picks the newest reply. SerialPortValue gets the same bytes as hex
                // without dashes, e.g. 1A 11 00 becomes "1A1100".
                SerialPort port = (SerialPort)sender;
                byte[] receivedBuf = new byte[port.BytesToRead];
                port.Read(receivedBuf, 0, receivedBuf.Length);
                byteSourceSP.AddRange(receivedBuf);
                SerialPortValue = SerialPortValue + BitConverter.ToString(receivedBuf).Replace("-", "");
                PrinterDataReceived(byteSourceSP.ToArray());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 解析打印机应答（1A + 命令字 + 数据）：缺纸(1F 11 11)、开盖(1F 11 12)、RFID(1F 11 31)
        /// </summary>
        private void PrinterDataReceived(byte[] data)
        {
            //取最后一条应答
            int index = -1;
            // The scan runs backwards from one before the end, so data[i + 1] is always in range,
            // and the first match is the newest reply.
            for (int i = data.Length - 2; i >= 0; i--)
            {
                if (data[i] == 0x1A && (data[i + 1] == 0x11 || data[i + 1] == 0x12 || data[i + 1] == 0x31))
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
            {
                return;
            }
            //状态字节非0为异常（USB数据已去掉0）
            bool isError = index + 2 < data.Length && data[index + 2] != 0;
            if (data[index + 1] == 0x11)
            {
                isMissPaper = isError;
            }
            else if (data[index + 1] == 0x12)
            {
                isOpenLid = isError;
            }
            else
            {
                // An RFID reply takes up to 22 bytes starting at the 1A; when ParseRFID returns
                // null, rfidModel is left unchanged. The UI refresh is queued on the Dispatcher
                // because the serial DataReceived event runs off the UI thread.
                RFIDModel model = SerialPortHelper.ParseRFID(data.Skip(index).Take(22).ToArray());
                if (model != null)
                {
                    rfidModel = model;
                    this.Dispatcher.BeginInvoke(new Action(() => RefreshByRFID(model)));
                }
            }
        }

        /// <summary>
        /// 去掉byte[]中特定的byte（USB数据中的填充）
        /// </summary>
        private byte[] ByteCut(byte[] data, byte cut)
        {
            return data.Where(o => o != cut).ToArray();
        }

        /// <summary>
        /// 根据RFID刷新左侧纸张信息
        /// </summary>
        private void RefreshByRFID(RFIDModel model)
        {
            rfidModel = model;
            // A width not found in ProduceWidthDic leaves txtLabelWidthRfid unchanged. A known
            // width is shown with the "mm" suffix removed.
            if (RFIDProperty.ProduceWidthDic.ContainsKey(model.ProduceWidth))
            {
                txtLabelWidthRfid.Text = RFIDProperty.ProduceWidthDic[model.ProduceWidth].Replace("mm", "");
            }
            tb_LabelColor.Text = GetRFIDText(RFIDProperty.ColorList, model.ProduceColor);
            tb_WordColor.Text = GetRFIDText(RFIDProperty.TextColorList, model.FontColor);
            tb_LabelType.Text = GetRFIDText(RFIDProperty.ProduceTypeList, model.ProduceType);
            tb_Allowance.Text = model.Allowance.ToString();
            tb_Total.Text = model.Total.ToString();
            // P0 formats the ratio as a whole percent. With no total, the field is blanked instead
            // of dividing by zero.
            tb_per.Text = model.Total > 0 ? (model.Allowance / model.Total).ToString("P0") : "";
            // A nonzero black-label type or size ticks the black-label box.
            cb_BlackLabel.IsChecked = model.BlackLabelType != 0 || model.BlackLabelSize != 0;
        }

        /// <summary>
        /// RFID属性的当前语言文字
        /// </summary>
        private string GetRFIDText(List<LanguageModel> list, int key)
        {
            // An unknown key gives an empty string; any language other than zh-cn and ko-KR falls
            // back to English.
            LanguageModel model = list.Find(o => o.key == key);
            if (model == null)
            {
                return "";
            }
            if (Global.QuinLanguage == "zh-cn")
            {
                return model.Chinese;
            }
            else if (Global.QuinLanguage == "ko-KR")
            {
                return model.Korean;
            }
            return model.English;
        }

        #endregion
    }
}
