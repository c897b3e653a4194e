/*
 * Talks to printers over serial ports at 115200 baud, 8 data bits, no parity and one stop bit,
 * sending three-byte commands and reading the raw replies. GetProductNumBySerialPort,
 * CheckSerialPort and GetRFID scan every name from SerialPort.GetPortNames(), starting with the
 * last; GetPrinterMac, GetVersion and GetPrinterSN query one named port. Every method that opens a
 * port stores it in the single serialPort field, so overlapping calls on one instance would
 * replace each other's port. The two product-code scans read through serialPort_DataReceived,
 * which fills the shared receivedBytes list on the event thread; the other methods poll
 * BytesToRead and read the buffer themselves. Failures to open or write are ignored, printed or
 * logged through ExceptionClass, and they surface as an empty or null result.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Threading;
using TorveRex;

namespace RenviRo.Tools
{
    /// <summary>
    /// 打印机串口操作
    /// </summary>
    public class SerialPortHelper
    {
        /// <summary>
        /// Holds only the text of the most recent chunk read by serialPort_DataReceived, because
        /// each event overwrites it.
        /// </summary>
        private string strPortDataReceived = "";
        /// <summary>
        /// 打印机串口操作
        /// </summary>
        SerialPort serialPort;
        /// <summary>
        /// Port name recorded by serialPort_DataReceived each time it reads data.
        /// </summary>
        string serialPortName = "";
        /// <summary>
        /// Set to true by serialPort_DataReceived and never set back to false within this class.
        /// </summary>
        bool isGet = false;
        /// <summary>
        /// Shared buffer: serialPort_DataReceived appends to it on the event thread, while the
        /// product-code scans poll its Count and decode it. Those scans clear it once before
        /// probing each port.
        /// </summary>
        List<byte> receivedBytes = new List<byte>();
        /// <summary>
        /// 获取产品编号
        /// </summary>
        /// <returns></returns>
        public List<string> GetProductNumBySerialPort()
        {
            // Holds at most one four-character code for each port that answers.
            List<string> productCodelist = new List<string>();
            //1获取串口
            string[] sArray = SerialPort.GetPortNames();
            if (sArray.Length > 0)
            {
                // Ports are tried from the last name returned to the first. COM1 is skipped, and
                // the comparison ignores case through ToUpper.
                for (int i = sArray.Length - 1; i >= 0; i--)
                {
                    string portName = sArray[i];
                    if ("COM1".Equals(portName.ToUpper()))
                    {
                        continue;
                    }
                    serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                    // The handler is attached to each newly created SerialPort, so replies on this
                    // port reach receivedBytes instead of being read here.
                    serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
                    // A threshold of 1 raises DataReceived as soon as any byte is in the input
                    // buffer.
                    serialPort.ReceivedBytesThreshold = 1;
                    serialPort.RtsEnable = true;// 设置RTS控制信号 ,串口调试助手就是RTS
                    serialPort.WriteTimeout = 500;
                    serialPort.ReadTimeout = 500;
                    try
                    {
                        // An open failure is ignored, and IsOpen below decides whether the port is
                        // probed.
                        serialPort.Open();
                        //指令：sequenceDecimal : [ 31, 17, 9 ]
                    }
                    catch
                    {
                    }
                    if (serialPort.IsOpen)
                    {
                        byte[] swcontrol = new byte[3] { 0x1f, 0x11, 0x09 };
                        receivedBytes.Clear();
                        // Allows up to three attempts. receivedBytes is cleared only once before
                        // them, so bytes from earlier attempts remain and count toward the 17.
                        for (int j = 0; j < 3; j++)
                        {
                            try
                            {
                                serialPort.Write(swcontrol, 0, swcontrol.Length);
                             }
                            catch (System.Exception ex)
                            {
                                string message = ExceptionClass.GetExceptionMsg(ex, "串口读写超时" + Environment.NewLine);
                                ExceptionClass.WriteException(message);
                            }
                            int waitCount = 0;
                            // Waits in 100 ms steps for 17 bytes and gives up after 5 steps, so
                            // each attempt waits at most about 500 ms.
                            while (receivedBytes.Count < 17)
                            {
                                waitCount++;
                                Thread.Sleep(100);
                                if (waitCount >= 5)
                                {
                                    break;
                                }
                            }
                            // The extra 50 ms gives the handler time to append a late chunk, since
                            // the handler itself sleeps 50 ms before reading.
                            Thread.Sleep(50);
                            waitCount = 0;
                            // Decodes with the system default code page, so the length checked
                            // next counts characters, not bytes.
                            var data = System.Text.Encoding.Default.GetString(receivedBytes.ToArray());
                            Console.WriteLine(data);
                            if (data.Length >= 17)
                            {
                                // Example: a reply decoded to 17 characters yields the characters
                                // at index 2 to 5 as the code. The first success ends the attempts
                                // on this port.
                                productCodelist.Add(data.Substring(2, 4));
                                break;
                            }
                        }
                        serialPort.Close();
                    }

                }
            }
            return productCodelist;
        }
        /// <summary>
        /// 获取打印机产品编号和串口信息
        /// </summary>
        /// <returns></returns>
        public string[] CheckSerialPort(String printerName)
        {
            // Index 0 receives the full decoded reply and index 1 the port name. Both stay empty
            // when no port matches.
            string[] portname = new string[2] { "", "" };
            //1获取串口
            string[] sArray = SerialPort.GetPortNames();
            if (sArray.Length > 0)
            {
                // Wait limit in 100 ms steps, which gives up to about 500 ms per attempt.
                int time = 5;
                for (int i = sArray.Length - 1; i >= 0; i--)
                {
                    string portName = sArray[i];
                    if ("COM1".Equals(portName.ToUpper()))
                    {
                        continue;
                    }
                    serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                    serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
                    serialPort.ReceivedBytesThreshold = 1;
                    serialPort.RtsEnable = true;// 设置RTS控制信号 ,串口调试助手就是RTS
                    serialPort.WriteTimeout = 500;
                    serialPort.ReadTimeout = 500;
                    try
                    {
                        serialPort.Open();
                        //指令：sequenceDecimal : [ 31, 17, 9 ]
                    }
                    catch (System.Exception e)
                    {
                        Console.WriteLine("打开失败！" + e);
                    }
                    if (serialPort.IsOpen)
                    {
                        byte[] swcontrol = new byte[3] { 0x1f, 0x11, 0x09 };
                        // Set only when a reply's serial-number prefix matches a printer model,
                        // and only that stops the scan over ports.
                        bool isok = false;
                        receivedBytes.Clear();
                        //执行3次
                        for (int j = 0; j < 3; j++)
                        {
                            try
                            {
                                serialPort.Write(swcontrol, 0, swcontrol.Length);
                            }
                            catch (System.Exception ex)
                            {
                                string message = ExceptionClass.GetExceptionMsg(ex, "串口读写超时" + Environment.NewLine);
                                ExceptionClass.WriteException(message);
                            }
                            int waitCount = 0;
                            while (receivedBytes.Count < 17)
                            {
                                waitCount++;
                                Thread.Sleep(100);
                                if (waitCount >= time)
                                {
                                    break;
                                }
                            }
                            Thread.Sleep(50);
                            waitCount = 0;
                            var data = System.Text.Encoding.Default.GetString(receivedBytes.ToArray());
                            Console.WriteLine(data);
                            // Any reply longer than 6 characters ends the attempts on this port,
                            // whether it matches or not. A blank or shorter reply leads to another
                            // write.
                            if (!string.IsNullOrWhiteSpace(data) && data.Length > 6)
                            {
                                // Characters 2 to 5 of the reply form the prefix that is compared
                                // with each model entry's sn.
                                string snPrefix = data.Substring(2, 4);
                                //筛选打印机
                                if (Global.printerDataModel != null && Global.printerDataModel.list != null)
                                {
                                    // A model is kept when either its series or its type equals
                                    // printerName exactly.
                                    var ls = Global.printerDataModel.list.FindAll(o => o.series == printerName || o.type == printerName);
                                    if (ls != null)
                                    {
                                        var productCode = ls.Find(o => o.sn == snPrefix);
                                        if (productCode != null)
                                        {
                                            //打印机机型符合
                                            isok = true;
                                            portname[0] = data;
                                            portname[1] = serialPort.PortName;
                                            // The port is closed before breaking, because the
                                            // close after the attempts loop is skipped for a
                                            // match.
                                            serialPort.Close(); break;
                                        }
                                    }
                                }
                                // Reached after any usable reply, so a failed model match still
                                // stops retrying this port and the scan moves on to the next one.
                                break;
                            }
                        }
                        if (isok)
                        {
                            break;
                        }
                        serialPort.Close();
                    }

                }
            }
            return portname;
        }

        /// <summary>
        /// Opens the named port with the event handler attached and writes the probe command. It
        /// returns true only if the port opened, and it leaves that port open without waiting for a
        /// reply, so any answer arrives through serialPort_DataReceived. No timeouts are set, so
        /// the write uses the SerialPort defaults.
        /// </summary>
        bool GetCheckPortState(string portName)
        {
            serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
            serialPort.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            serialPort.ReceivedBytesThreshold = 1;
            serialPort.RtsEnable = true;// 设置RTS控制信号 ,串口调试助手就是RTS
            try
            {
                serialPort.Open();
                //指令：sequenceDecimal : [ 31, 17, 9 ]
            }
            catch
            {
            }
            if (serialPort.IsOpen)
            {
                byte[] swControl = new byte[3] { 0x1f, 0x11, 0x09 };
                serialPort.Write(swControl, 0, swControl.Length);
            }
            else
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Raised by SerialPort on a thread other than the caller's, which is why the product-code
        /// scans poll receivedBytes instead of reading the port.
        /// </summary>
        void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Exceptions, for instance from reading a port that has since been closed, are
            // discarded.
            try
            {
                isGet = true;
                // Pausing 50 ms lets more of a reply arrive, so it is read in fewer chunks.
                Thread.Sleep(50);
                // Reads everything buffered at this moment from the serialPort field, not from
                // sender.
                byte[] receivedBuf = new byte[serialPort.BytesToRead];
                serialPort.Read(receivedBuf, 0, receivedBuf.Length);
                receivedBytes.AddRange(receivedBuf);
                string data = System.Text.Encoding.Default.GetString(receivedBuf);
                strPortDataReceived = data.ToString();
                serialPortName = serialPort.PortName;
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Sends its own three-byte command to one port and returns the whole reply decoded as
        /// text. It returns an empty string when the port cannot be opened or nothing arrives. No
        /// event handler is attached, so the reply is read here by polling.
        /// </summary>
        public string GetPrinterMac(string comNumber)
        {
            string mac = "";
            serialPort = new SerialPort(comNumber, 115200, Parity.None, 8, StopBits.One);
            serialPort.ReceivedBytesThreshold = 1;
            serialPort.RtsEnable = true;// 设置RTS控制信号 ,串口调试助手就是RTS
            serialPort.WriteTimeout = 500;
            serialPort.ReadTimeout = 500;
            try
            {
                serialPort.Open();
            }
            catch
            {
            }
            if (serialPort.IsOpen)
            {
                byte[] swcontrol = new byte[3] { 0x1f, 0x11, 0x20 };
                try
                {
                    serialPort.Write(swcontrol, 0, swcontrol.Length);
                }
                catch (System.Exception ex)
                {
                    string message = ExceptionClass.GetExceptionMsg(ex, "串口读写超时" + Environment.NewLine);
                    ExceptionClass.WriteException(message);
                }
                int time = 0;
                // The poll limit, counted in 1 ms sleeps, depends on the OS version: 10.0, or 6.2
                // and above within major version 6, gives 300; 6.1 gives 1000; any other version
                // leaves 0.
                if ((Environment.OSVersion.Version.Major == 10 && Environment.OSVersion.Version.Minor == 0) ||
                    Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor >= 2)
                {
                    time = 300;
                }
                else if (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor == 1)
                {
                    time = 1000;
                }
                // With a limit of 0 the loop still runs once: waitCount becomes 1, which is at
                // least 0, so it breaks after a single 1 ms sleep.
                int waitCount = 0;
                while (serialPort.BytesToRead == 0)
                {
                    waitCount++;
                    Thread.Sleep(1);
                    if (waitCount >= time)
                    {
                        break;
                    }
                }
                Thread.Sleep(50);
                waitCount = 0;
                // Reads whatever has arrived by now. If nothing has arrived, the buffer is empty
                // and the result is an empty string.
                byte[] receivedBuf = new byte[serialPort.BytesToRead];
                serialPort.Read(receivedBuf, 0, receivedBuf.Length);
                string data = System.Text.Encoding.Default.GetString(receivedBuf);
                mac = data;
                serialPort.Close();
            }
            return mac;
        }
        /// <summary>
        /// Returns the version as dotted decimals. It returns an empty string when the reply is not
        /// exactly 5 bytes beginning with 0x1a and 0x07.
        /// </summary>
        public string GetVersion(string portName)
        {
            string version = "";
            serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
            serialPort.ReceivedBytesThreshold = 1;
            serialPort.RtsEnable = true;// 设置RTS控制信号 ,串口调试助手就是RTS
            serialPort.WriteTimeout = 500;
            serialPort.ReadTimeout = 500;
            try
            {
                serialPort.Open();
            }
            catch (System.Exception e)
            {
                Console.WriteLine("打开失败！" + e);
            }
            if (serialPort.IsOpen)
            {
                byte[] swcontrol = new byte[3] { 0x1f, 0x11, 0x07 };
                try
                {
                    serialPort.Write(swcontrol, 0, swcontrol.Length);
                }
                catch (System.Exception ex)
                {
                    string message = ExceptionClass.GetExceptionMsg(ex, "串口读写超时" + Environment.NewLine);
                    ExceptionClass.WriteException(message);
                }
                int waitCount = 0;
                // Polls for the first byte for up to 1000 sleeps of 1 ms, then waits 50 ms more
                // for the rest of the reply.
                while (serialPort.BytesToRead == 0)
                {
                    waitCount++;
                    Thread.Sleep(1);
                    if (waitCount >= 1000)
                    {
                        break;
                    }
                }
                Thread.Sleep(50);
                waitCount = 0;
                byte[] receivedBuf = new byte[serialPort.BytesToRead];
                serialPort.Read(receivedBuf, 0, receivedBuf.Length);

                var data = System.Text.Encoding.Default.GetString(receivedBuf);
                Console.WriteLine(data);
                if (receivedBuf.Length == 5)
                {
                    if (receivedBuf[0] == 0x1a && receivedBuf[1] == 0x07)
                    {
                        // Example: bytes 1A 07 02 0A 05 build "2.10.5.", which the trim below
                        // turns into "2.10.5".
                        for (int i = 2; i < receivedBuf.Length; i++)
                        {
                            version += Convert.ToString(receivedBuf[i], 10) + ".";
                        }
                        // Removes the trailing dot left by the loop.
                        if (version.Length > 0)
                        {
                            version = version.Remove(version.Length - 1, 1);
                        }
                    }
                }
                serialPort.Close();
            }
            return version;
        }
        /// <summary>
        /// 读取标签碳带信息
        /// </summary>
        /// <returns></returns>
        public RFIDModel GetRFID()
        {
            // Stays null unless some port's reply parses, and the first parsed result stops the
            // scan.
            RFIDModel rfidModel = null;
            string[] sArray = SerialPort.GetPortNames();
            if (sArray.Length > 0)
            {
                // Unlike the product-code scans, this loop does not skip COM1; every port is
                // probed, starting with the last.
                for (int i = sArray.Length - 1; i >= 0; i--)
                {
                    string portName = sArray[i];
                    serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                    serialPort.ReceivedBytesThreshold = 1;
                    serialPort.RtsEnable = true;// 设置RTS控制信号 ,串口调试助手就是RTS
                    // Uses 1000 ms timeouts, longer than the 500 ms used elsewhere.
                    serialPort.WriteTimeout = 1000;
                    serialPort.ReadTimeout = 1000;
                    try
                    {
                        serialPort.Open();
                        //指令：sequenceDecimal : [ 31, 17, 9 ]
                    }
                    catch
                    {
                    }
                    if (serialPort.IsOpen)
                    {
                        byte[] swcontrol = new byte[3] { 0x1f, 0x11, 0x09 };
                        try
                        {
                            serialPort.Write(swcontrol, 0, swcontrol.Length);
                        }
                        catch (System.Exception ex)
                        {
                            string message = ExceptionClass.GetExceptionMsg(ex, "串口读写超时" + Environment.NewLine);
                            ExceptionClass.WriteException(message);
                        }
                        int waitCount = 0;
                        while (serialPort.BytesToRead == 0)
                        {
                            waitCount++;
                            Thread.Sleep(1);
                            if (waitCount >= 1000)
                            {
                                break;
                            }
                        }
                        Thread.Sleep(50);
                        waitCount = 0;
                        byte[] receivedBuf = new byte[serialPort.BytesToRead];
                        serialPort.Read(receivedBuf, 0, receivedBuf.Length);
                        var data = System.Text.Encoding.Default.GetString(receivedBuf);
                        Console.WriteLine(data);
                        // The second command is sent only when the first reply is at least 17
                        // characters and contains "Q007". Any other reply leaves rfidModel null
                        // for this port.
                        if (data.Length >= 17)
                        {
                            if (data.Contains("Q007"))
                            {
                                byte[] swData = new byte[3] { 0x1f, 0x11, 0x31 };
                                serialPort.Write(swData, 0, swData.Length);
                                // waitCount was reset after the first poll, so this one also
                                // allows up to 1000 sleeps of 1 ms.
                                while (serialPort.BytesToRead == 0)
                                {
                                    waitCount++;
                                    Thread.Sleep(1);
                                    if (waitCount >= 1000)
                                    {
                                        break;
                                    }
                                }
                                Thread.Sleep(50);
                                waitCount = 0;
                                byte[] receive = new byte[serialPort.BytesToRead];
                                serialPort.Read(receive, 0, receive.Length);
                                var rece = System.Text.Encoding.Default.GetString(receive);
                                // ParseRFID returns null for any reply that is not the expected
                                // 22-byte frame, and the scan then continues with the next port.
                                rfidModel = ParseRFID(receive);
                            }
                        }
                        serialPort.Close();
                    }
                    if (rfidModel != null)
                    {
                        break;
                    }
                }
            }
            return rfidModel;
        }
        /// <summary>
        /// 解析读取标签碳带信息的应答（1A 31，22字节）
        /// </summary>
        public static RFIDModel ParseRFID(byte[] receive)
        {
            // Returns null unless the array is exactly 22 bytes long with 0x1a and 0x31 in the
            // first two positions.
            RFIDModel rfidModel = null;
            if (receive.Length == 22)
            {
                if (receive[0] == 0x1a && receive[1] == 0x31)
                {
                    rfidModel = new RFIDModel();
                    // Writing a byte as two hex digits and parsing them back in base 16 gives the
                    // byte's own value: 0x2A becomes "2A", then 42. Indices 2, 4, 8 and 12 to 16
                    // are not read.
                    rfidModel.PrinterType = Convert.ToInt32(receive[3].ToString("X2"), 16);
                    rfidModel.ProduceWidth = Convert.ToInt32(receive[5].ToString("X2"), 16);
                    rfidModel.ProduceColor = Convert.ToInt32(receive[6].ToString("X2"), 16);
                    rfidModel.FontColor = Convert.ToInt32(receive[7].ToString("X2"), 16);
                    rfidModel.ProduceType = Convert.ToInt32(receive[9].ToString("X2"), 16);
                    rfidModel.BlackLabelType = Convert.ToInt32(receive[10].ToString("X2"), 16);
                    rfidModel.BlackLabelSize = Convert.ToInt32(receive[11].ToString("X2"), 16);
                    rfidModel.TestMark = Convert.ToInt32(receive[17].ToString("X2"), 16);
                    // Two-byte fields are big-endian: bytes 0x01 and 0x2C join as "012C", which
                    // parses to 300.
                    rfidModel.Allowance = Convert.ToInt32(receive[18].ToString("X2") + receive[19].ToString("X2"), 16);
                    rfidModel.Total = Convert.ToInt32(receive[20].ToString("X2") + receive[21].ToString("X2"), 16);
                }
            }
            return rfidModel;
        }
        /// <summary>
        /// Sends the same probe as the scans to one port and returns 15 characters from index 2 of
        /// a reply of at least 17 characters. Any exception, including one while creating the port,
        /// yields an empty string.
        /// </summary>
        public string GetPrinterSN(string portName)
        {
            string SN = "";
            try
            {
                serialPort = new SerialPort(portName, 115200, Parity.None, 8, StopBits.One);
                serialPort.ReceivedBytesThreshold = 1;
                serialPort.RtsEnable = true;// 设置RTS控制信号 ,串口调试助手就是RTS
                serialPort.WriteTimeout = 500;
                serialPort.ReadTimeout = 500;
                try
                {
                    serialPort.Open();
                    //指令：sequenceDecimal : [ 31, 17, 9 ]
                }
                catch
                {
                }
                if (serialPort.IsOpen)
                {
                    byte[] sdata = new byte[3] { 0x1f, 0x11, 0x09 };
                    try
                    {
                        serialPort.Write(sdata, 0, sdata.Length);
                    }
                    catch (System.Exception ex)
                    {
                        string message = ExceptionClass.GetExceptionMsg(ex, "串口读写超时" + Environment.NewLine);
                        ExceptionClass.WriteException(message);
                    }
                    int waitCount = 0;
                    // Polls for the first byte for up to 1000 sleeps of 1 ms, then waits 50 ms
                    // more before reading.
                    while (serialPort.BytesToRead == 0)
                    {
                        waitCount++;
                        Thread.Sleep(1);
                        if (waitCount >= 1000)
                        {
                            break;
                        }
                    }
                    Thread.Sleep(50);
                    waitCount = 0;
                    byte[] receivedBuf = new byte[serialPort.BytesToRead];
                    serialPort.Read(receivedBuf, 0, receivedBuf.Length);
                    var data = System.Text.Encoding.Default.GetString(receivedBuf);
                    Console.WriteLine(data);
                    if (data.Length >= 17)
                    {
                        // Example: a 17-character reply yields characters 2 to 16. The scans use
                        // the first four of these same characters as the product code.
                        SN = data.Substring(2, 15);
                    }
                    serialPort.Close();
                }
            }
            catch (Exception)
            {
            }
            return SN;
        }
    }
}
