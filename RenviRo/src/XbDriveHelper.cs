/*
 * Matches the USB printers now connected against a product catalog, using hardware IDs. The
 * catalog comes from Global.landeVikNetRoot, or is fetched anew when that is empty and the machine
 * is online. The two GetXbDriveInfo methods add each matched product that is missing from the
 * caller's list, with its name in upper case. The first returns the list itself, and the second
 * reports whether any printer matched. CheckDrive reads only the cached catalog and makes no
 * network call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using USB;
using TorveRex.LandevikNet;
using TorveRex;
using RenviRo.Tools;

namespace RenviRo
{
    public class XbDriveHelper
    {
        public List<ProductModel> GetXbDriveInfo(List<ProductModel> localList)
        {
            List<ProductModel> newProducts = new List<ProductModel>();
            // A catalog fetched below goes only into this local variable, never back into
            // Global.landeVikNetRoot, so the next call fetches again.
            LandeVikNetRoot LandevikPro = Global.landeVikNetRoot;
            if (NetConnectionsHelper.IsConnectedInternet() && (LandevikPro == null || LandevikPro.data == null))
            {
                QuinBackstageSelectHelper obmetiaHelper = new QuinBackstageSelectHelper();
                //获取零时的Landevik产品列表
                LandevikPro = obmetiaHelper.GetProductListByLandeVikNet();
            }
            if (LandevikPro != null && LandevikPro.data != null)
            {
                USB.IPrinterDeviceInfo usb = new USB.IPrinterDeviceInfo();
                List<PrinterDeviceInfo> printlist = usb.GetConnectedPrinters();
                //遍历已连接小标盘的产品信息
                foreach (PrinterDeviceInfo item in printlist)
                {
                    // The second hardware ID string is the lookup key, so each device needs at
                    // least two entries.
                    string hardwareId = item.HardwareID[1];
                    //查询是否为已支持的硬件产品
                    LandeVikNetDataItem labelDataItem = LandevikPro.data.Find(o => o.hardwareIds.Contains(hardwareId) || o.hardwareId == hardwareId);
                    if (labelDataItem != null)
                    {
                        Global.bDrive = true;
                        //过滤后台老的产品
                        ProductModel productModel = localList.Find(o => o.productName == labelDataItem.productName.ToUpper());
                        if (productModel == null)
                        {
                            ProductModel pro = new ProductModel();
                            pro.productName = labelDataItem.productName.ToUpper();
                            pro.productIconUrl = labelDataItem.productIconUrl;
                            pro.supportHeatSensitive = true;
                            //兼容就得腕带
                            if (Global.landevikDic.ContainsKey(pro.productName))
                            {
                                pro.productSn = Global.landevikDic[pro.productName];
                            }
                            else
                            {
                                pro.productSn = "Q000";
                            }
                            newProducts.Add(pro);
                        }
                    }
                }
                // New products are appended only after the loop, and only when a catalog was
                // available. With no catalog the list comes back unchanged.
                localList.AddRange(newProducts);
            }
            // The same list instance that was passed in is returned, now possibly with more items.
            return localList;
        }


        /// <summary>
        /// Does the same lookup and list update as GetXbDriveInfo. It returns true when at least
        /// one connected printer matches the catalog, whether that product was newly added or
        /// already listed.
        /// </summary>
        public Boolean GetXbDriveInfo2(List<ProductModel> localList)
        {
            bool bisOk = false;
            List<ProductModel> newProducts = new List<ProductModel>();
            LandeVikNetRoot LandevikPro = Global.landeVikNetRoot;
            if (NetConnectionsHelper.IsConnectedInternet())
            {
                if (LandevikPro == null || (LandevikPro != null && LandevikPro.data == null))
                {
                    QuinBackstageSelectHelper obmetiaHelper = new QuinBackstageSelectHelper();
                    //获取零时的Landevik产品列表
                    LandevikPro = obmetiaHelper.GetProductListByLandeVikNet();
                }
            }
            if (LandevikPro != null && LandevikPro.data != null)
            {
                USB.IPrinterDeviceInfo usb = new USB.IPrinterDeviceInfo();
                List<PrinterDeviceInfo> printlist = usb.GetConnectedPrinters();
                //遍历已连接小标盘的产品信息
                foreach (PrinterDeviceInfo item in printlist)
                {
                    string hardwareId = item.HardwareID[1];
                    //查询是否为已支持的硬件产品
                    LandeVikNetDataItem labelDataItem = LandevikPro.data.Find(o => o.hardwareIds.Contains(hardwareId) || o.hardwareId == hardwareId);
                    if (labelDataItem != null)
                    {
                        Global.bDrive = true;
                        //过滤后台老的产品
                        ProductModel productModel = localList.Find(o => o.productName == labelDataItem.productName.ToUpper());
                        if (productModel == null)
                        {
                            ProductModel pro = new ProductModel();
                            pro.productName = labelDataItem.productName.ToUpper();
                            pro.productIconUrl = labelDataItem.productIconUrl;
                            pro.supportHeatSensitive = true;
                            //兼容就得腕带
                            if (Global.landevikDic.ContainsKey(pro.productName))
                            {
                                pro.productSn = Global.landevikDic[pro.productName];
                            }
                            else
                            {
                                pro.productSn = "Q000";
                            }
                            newProducts.Add(pro);
                            bisOk = true;
                        }
                        else
                        {
                            // An already-listed product still counts as success, so the result
                            // means a supported device is present, not that something was added.
                            bisOk = true;
                        }
                    }
                }
                localList.AddRange(newProducts);
            }
            return bisOk;
        }

        /// <summary>
        /// 校验线是否支持指定打印机的设备
        /// </summary>
        /// <returns></returns>
        internal bool CheckDrive(string printerName)
        {
            // Stays false when the cache is empty or no connected device matches.
            bool result = false;
            LandeVikNetRoot LandevikPro = Global.landeVikNetRoot;
            if (LandevikPro != null && LandevikPro.data != null)
            {
                USB.IPrinterDeviceInfo usb = new USB.IPrinterDeviceInfo();
                List<PrinterDeviceInfo> printlist = usb.GetConnectedPrinters();
                //遍历已连接小标盘的产品信息
                foreach (PrinterDeviceInfo item in printlist)
                {
                    string hardwareId = item.HardwareID[1];
                    //查询是否为已支持的硬件产品
                    LandeVikNetDataItem labelDataItem = LandevikPro.data.Find(o => o.hardwareIds.Contains(hardwareId) || o.hardwareId == hardwareId);
                    // The upper-cased catalog name is compared with printerName exactly and with
                    // case, so printerName must be upper case. The loop stops at the first match.
                    if (labelDataItem != null && labelDataItem.productName.ToUpper().Equals(printerName))
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
    }
}
