/*
 * Saves the open label tab as an XML file and tracks how the printer is attached. A save click
 * turns the selected tab's template into an LPAPI object, writes it with Save<T>, then renames the
 * tab after the file. WMI watchers started by WatcherInit call the insert and remove handlers on
 * threads other than the UI thread. CheckPrinterConnectType looks for the printer on a serial port
 * first and falls back to CheckUSB. CheckUSB probes each connected USB printer, with replies
 * gathered into byteSourceSP by _usbDevice_OnUsbDataReceived, and stores what it finds in
 * Global.printerInfoModel.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Resources;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using RenviRo.Tools;
using System.Windows.Interop;
using RenviRo.UserControlDemo;
using TorveRex;
using System.Windows.Shapes;
using System.Linq;
using System.Management;
using Cyveza.Printer;
using USB;
using TabControlWithClose;
using System.Xml;
using System.Xml.Serialization;

namespace RenviRo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Builds the edit settings for one control from its tobaccoDic entry; if the dictionary is
        /// null or has no entry for controlName, a default GoodsInfoModel comes back unchanged.
        /// </summary>
        private GoodsInfoModel SetGoodsInfo(string controlName)
        {
            GoodsInfoModel tmpGoodsInfoModel = new GoodsInfoModel();
            if (tobaccoDic != null)
            {
                if (tobaccoDic.ContainsKey(controlName))
                {
                    TobaccoModel model = tobaccoDic[controlName];
                    tmpGoodsInfoModel.propertyKey = model.FieldName;
                    tmpGoodsInfoModel.canEdit = model.bCanEdit;
                    tmpGoodsInfoModel.equalFontSize = model.equalFontSize;
                    tmpGoodsInfoModel.expansion = model.bExpansion;
                    tmpGoodsInfoModel.intType = model.bIntType;
                    // A matched entry always starts with an empty sub font size, whatever the
                    // template held.
                    tmpGoodsInfoModel.subFontSize = "";
                }
            }
            return tmpGoodsInfoModel;
        }
        #region 保存变量

        /// <summary>
        /// 保存为AML时记录标题
        /// </summary>
        private void btn_SaveAML_Click(object sender, RoutedEventArgs e)
        {
            UCTabItemWithClose tabItem = (UCTabItemWithClose)tabControl_1.SelectedItem;
            string headName = "";
            if (tabItem != null)
            {
                headName = tabItem.Header.ToString();
            }
            else
            {
                // With no tab selected there is nothing to name or save, so no dialog is shown.
                return;
            }
            TemplateModel templateModel = SetControlSaveJson2();

            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.FileName = headName;
            sfd.DefaultExt = ".aml";
            sfd.Filter = Global.AppName + " File (.aml)|*.aml";
            sfd.RestoreDirectory = false;
            if (sfd.ShowDialog() == true)
            {
                try
                {
                    // The label name follows the chosen file, so saving "a.aml" makes the label
                    // and the tab header "a".
                    templateModel.labelName = System.IO.Path.GetFileNameWithoutExtension(sfd.FileName);

                    XB2WelmeTix xb2Life = new XB2WelmeTix();
                    TorveRex.WelmeTixRelevant.LPAPI obj = xb2Life.GetWelmeTixData(templateModel);
                    

                    // The generic argument must match the object's runtime type, because the
                    // serializer is built for T.
                    Save<TorveRex.WelmeTixRelevant.LPAPI>(sfd.FileName, obj);
                    // The flag and the tab header and path are only updated once Save has
                    // returned, so a failed write leaves the tab as it was.
                    Global.isEdit = false;

                    tabItem.Header = templateModel.labelName;
                    tabItem.Tag = sfd.FileName;

                    //保存成功
                    System.Windows.MessageBox.Show(System.Windows.Application.Current.FindResource("str_Tip4").ToString());
                }
                catch (Exception exm)
                {
                    // Errors are only logged; the user sees no message, and the success tip is
                    // skipped.
                    string message = ExceptionClass.GetExceptionMsg(exm, string.Format("数据异常\r\n"));
                    ExceptionClass.WriteException(message);
                }
            }
        }
        /// <summary>
        /// 保存为AML格式
        /// </summary>
        public void Save<T>(string filename, object saveObj)
        {
            // FileMode.Create replaces any existing file of that name.
            using (FileStream fs = new FileStream(filename, FileMode.Create))
            {
                // CloseOutput makes the XML writer close the file stream itself; the outer using
                // then disposes a stream that is already closed.
                XmlWriterSettings settings = new XmlWriterSettings
                {
                    CloseOutput = true,
                    Encoding = Encoding.UTF8,
                    OmitXmlDeclaration = false,
                    Indent = true//有缩进
                };

                using (XmlWriter xmlwriter = XmlWriter.Create(fs, settings))
                {
                    XmlSerializer ser = new XmlSerializer(typeof(T));
                    XmlSerializerNamespaces xns = new XmlSerializerNamespaces();
                    // An empty prefix mapped to an empty namespace stops the serializer from
                    // adding the xsi and xsd declarations to the root element.
                    xns.Add(string.Empty, string.Empty);//不要命名空间
                    ser.Serialize(xmlwriter, saveObj, xns);
                }
            }
        }


        #endregion

        #region 打印机连接与断开

        /// <summary>
        /// 初始化监听
        /// </summary>
        private void WatcherInit()
        {
            // Each watcher raises EventArrived on a thread other than the UI thread, which is why
            // the handlers reach the window through Dispatcher.Invoke.
            WqlEventQuery wqlEventInsert = new WqlEventQuery(_insertPrinterSql);
            ManagementEventWatcher wqlWatcherInsert = new ManagementEventWatcher(wqlEventInsert);
            wqlWatcherInsert.EventArrived += new EventArrivedEventHandler(DeviceInsertedEvent);
            wqlWatcherInsert.Start();



            WqlEventQuery wqlEventRemove = new WqlEventQuery(_removePrinterSql);
            ManagementEventWatcher wqlWatcherRemove = new ManagementEventWatcher(wqlEventRemove);
            wqlWatcherRemove.EventArrived += new EventArrivedEventHandler(DeviceRemovedEvent);
            wqlWatcherRemove.Start();

        }

        /// <summary>
        /// USB 加入
        /// </summary>
        private void DeviceInsertedEvent(object sender, EventArrivedEventArgs e)
        {
            ComPrinterDeviceInfo device = GetPrinterConnectStatusInfo(e);
            if (device != null)
            {
                System.Console.WriteLine(device.DeviceID + " 接入");

                // Visibility is read through the dispatcher because this handler runs off the UI
                // thread; the SN query only runs while the new-label panel is visible.
                if (Dispatcher.Invoke(() => grid_newLabel.Visibility) == Visibility.Visible)
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // The panel's first child is expected to be the label control; any other
                        // child makes the cast null and the event is ignored.
                        UC_NewLable uclable = this.grid_newLabel.Children[0] as UC_NewLable;
                        if (uclable != null)
                        {
                            SerialPortHelper nSerialPort = new SerialPortHelper();
                            // This serial query runs inside Dispatcher.Invoke, so the UI thread
                            // waits for the reply.
                            string sn = nSerialPort.GetPrinterSN(device.DeviceID);
                            if (!string.IsNullOrWhiteSpace(sn))
                            {
                                // The first four characters of the SN are the model prefix used as
                                // the key into Global.printerDic.
                                string snPrefix = sn.Substring(0, 4);
                                System.Console.WriteLine(string.Format("打印机SN：{0}", sn));
                                if (!string.IsNullOrWhiteSpace(snPrefix))
                                {
                                    if (Global.printerDic.ContainsKey(snPrefix))
                                    {
                                        System.Console.WriteLine("打印机连接成功 : " + Global.printerDic[snPrefix]);
                                    }

                                    // The panel is reloaded with the prefix even when printerDic
                                    // has no entry for it; the lookup above only logs a match.
                                    uclable.LoadUc(snPrefix);
                                }
                            }
                        }
                    }));
                }

            }
        }

        /// <summary>
        /// USB 卸载
        /// </summary>
        private void DeviceRemovedEvent(object sender, EventArrivedEventArgs e)
        {
            ComPrinterDeviceInfo device = GetPrinterConnectStatusInfo(e);
            if (device != null)
            {
                System.Console.WriteLine(device.DeviceID + " 卸载");

                if (Global.printerInfoModel != null && !string.IsNullOrWhiteSpace(Global.printerInfoModel.comNumber))
                {
                    // Only the removal of the port the app is using matters; other ports are
                    // ignored.
                    if (Global.printerInfoModel.comNumber.Equals(device.DeviceID))
                    {
                        if (serialPort != null)
                        {
                            if (serialPort.IsOpen)
                            {
                                serialPort.Dispose();
                                serialPort.Close();
                            }
                            // Clearing comNumber makes later checks treat the printer as no longer
                            // on a serial port, but this only happens when serialPort is not null.
                            Global.printerInfoModel.comNumber = "";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取打印机状态
        /// </summary>
        private ComPrinterDeviceInfo GetPrinterConnectStatusInfo(EventArrivedEventArgs e)
        {
            // The event carries the affected device object in its TargetInstance property; that
            // object is wrapped for its DeviceID.
            ManagementBaseObject instance = (ManagementBaseObject)e.NewEvent["TargetInstance"];
            return new ComPrinterDeviceInfo(instance);
        }
        #endregion

        private void CheckPrinterConnectType()
        {
            SerialPortHelper nSerialPort = new SerialPortHelper();
            // The result array holds the printer's SN reply at index 0 and its port number at
            // index 1.
            string[] strs = nSerialPort.CheckSerialPort(Global.printerInfoModel.checkPrinterName);
            Global.printerInfoModel.checkPrinterSN = strs[0];
            Global.printerInfoModel.comNumber = strs[1];

            if (strs[0].Length >= 17)
            {
                // A reply of at least 17 characters holds the SN at indexes 2 to 16; a
                // 17-character reply yields exactly those 15 characters.
                Global.printerInfoModel.checkPrinterSN = strs[0].Substring(2, 15);
                Global.printerInfoModel.bUSB = false;
            }

            // No serial port was found, so USB is tried: an already open device ends the check,
            // otherwise CheckUSB probes, and without a usbPath there is no connection.
            if (string.IsNullOrEmpty(Global.printerInfoModel.comNumber))
            {
                if (_usbDevice != null && _usbDevice.IsOpen)
                {
                    return;
                }

                if (_usbDevice == null)
                {
                    CheckUSB();
                }

                if (string.IsNullOrWhiteSpace(Global.printerInfoModel.usbPath))
                {
                    return;
                }
            }


            //检查打印机MAC
            if (!string.IsNullOrEmpty(Global.printerInfoModel.comNumber))
            {
                string priterMac = nSerialPort.GetPrinterMac(Global.printerInfoModel.comNumber);
                if (!string.IsNullOrWhiteSpace(priterMac))
                {
                    if (priterMac.Length >= 14)
                    {
                        // A reply of 14 or more characters holds the MAC at indexes 2 to 13, 12
                        // characters in all.
                        Global.printerInfoModel.printerMac = priterMac.Substring(2, 12);
                    }
                }
            }
        }

        private void CheckUSB()
        {
            IPrinterDeviceInfo nUsb = new IPrinterDeviceInfo();
            //枚举打印机
            var list = nUsb.GetConnectedPrinters();
            bool bFounded = false;
            foreach (var info in list)
            {
                // The device path is built from the instance ID, with backslashes turned into '#',
                // a \\?\ prefix and the interface GUID in braces appended.
                string regWDeviceID = info.USBDeviceID.Replace("\\", "#");
                string path = @"\\?\" + regWDeviceID + @"#{28d78fad-5a12-11d1-ae5b-0000f803a8c2}";
                string uniqueCode = info.GetUniqueCode();
                string usbPath = info.USBDeviceID;


                // A device still open from an earlier use is closed, and the whole scan ends
                // without probing any printer.
                if (_usbDevice != null && _usbDevice.IsOpen)
                {
                    CloseUSB();

                    _usbDevice = null;


                    return;
                }

                if (_usbDevice == null)
                {
                    // vid and pid come from fields; the path selects the physical printer. The
                    // handler fills byteSourceSP with each reply.
                    _usbDevice = new USBDevice((int)vid, (int)pid, path);
                    _usbDevice.OnUsbDataReceived += _usbDevice_OnUsbDataReceived;
                }

                if (_usbDevice != null)
                {
                    if (!_usbDevice.IsOpen)
                    {
                        _usbDevice.Open();
                    }

                    if (_usbDevice.IsOpen)
                    {
                        //【17设备查询】
                        byte[] dataUSB = new byte[] { 0x1f, 0x11, 0x09 };
                        int m = 0;
                        // At most two attempts are made; a second one is sent only when the first
                        // gets no full reply.
                        for (int k = 0; k < 2; k++)
                        {
                            // The buffer is cleared before each write so that only this reply is
                            // counted.
                            byteSourceSP.Clear();

                            _usbDevice.Write(dataUSB);
                            // The loop polls in 1 ms sleeps for a 17-byte reply and gives up after
                            // 1000 polls, about a second or more.
                            while (byteSourceSP.Count < 17)
                            {
                                Thread.Sleep(1);

                                m++;

                                if (m >= 1000)
                                {
                                    m = 0;
                                    break;
                                }
                            }


                            if (byteSourceSP.Count >= 17)
                            {
                                string receiveStr = Encoding.Default.GetString(byteSourceSP.ToArray());
                                // Characters 2 to 5 of the reply are the model prefix, matched
                                // against the sn field of the known device list.
                                string snPrefix = receiveStr.Substring(2, 4);
                                if (Global.printerDataModel != null && Global.printerDataModel.list != null)
                                {
                                    DeviceInfoModel deviceInfo = Global.printerDataModel.list.Find(o => o.sn == snPrefix);
                                    // The printer is only accepted if its model's series includes
                                    // the printer name being searched for.
                                    if (deviceInfo != null && deviceInfo.series.Contains(Global.printerInfoModel.checkPrinterName))
                                    {
                                        Global.printerInfoModel.checkPrinterSN = receiveStr.Substring(2, 15);
                                        Global.printerInfoModel.usbPath = path;
                                        Global.printerInfoModel.bUSB = true;

                                        bFounded = true;
                                    }
                                }

                                // Any full reply ends the attempts, whether or not the model
                                // matched.
                                break;
                            }
                        }

                        // Every probed device is released here, found or not, so a found printer
                        // is recorded by its path and is not left open.
                        _usbDevice.OnUsbDataReceived -= _usbDevice_OnUsbDataReceived;
                        _usbDevice.Close();
                        _usbDevice.Dispose();
                        _usbDevice = null;

                        if (bFounded)
                        {
                            break;
                        }
                    }
                }
            }
        }

        //USB数据接收
        private void _usbDevice_OnUsbDataReceived(byte[] data)
        {
            byte commandIndex = 0;

            // The received bytes pass through ByteCut with index 0 before being stored.
            byte[] newData = ByteCut(data, commandIndex);
            byteSourceSP.AddRange(newData);
            string strReceive = System.BitConverter.ToString(newData);
            if (strReceive.Contains("-"))
            {
                // The hex text is added without dashes, so bytes 1F 11 become "1F11"; a single
                // byte has no dash and is added as it is.
                SerialPortValue = SerialPortValue + strReceive.Replace("-", "");
            }
            else
            {
                SerialPortValue = SerialPortValue + strReceive;
            }
            Debug.WriteLine(BitConverter.ToString(newData));
            Debug.WriteLine(Encoding.Default.GetString(newData));

            // The handler gets the whole buffer gathered so far, not just this chunk.
            PrinterDataReceived(byteSourceSP.ToArray());
        }
        private void CloseUSB()
        {
            if (_usbDevice != null)
            {
                // Only an open device is released; a device that is not open keeps its reference
                // and its handler.
                if (_usbDevice.IsOpen)
                {
                    _usbDevice.OnUsbDataReceived -= _usbDevice_OnUsbDataReceived;
                    _usbDevice.Close();
                    _usbDevice = null;
                }
            }
        }
    }
}
