/*
 * Adds or updates a named paper form on a Windows printer through winspool, then makes it the
 * printer's default form and copy count for the current user. AddCustomPaperSize first writes a
 * FORM_INFO_1 in thousandths of a millimetre. It then asks the driver for its DEVMODE, switches it
 * from paper-size fields to the form name plus copies, lets the driver merge the change, and
 * stores the result with SetPrinter level 9. The private structs mirror the native layouts field
 * by field. Once the printer is open, the finally block frees the DEVMODE buffer and closes the
 * handle on every path.
 */
using System;
using System.Runtime.InteropServices;

namespace Cyveza.Common
{
    /// <summary>
    /// 为打印机添加自定义纸张（winspool）
    /// </summary>
    public static class CustomPrintForm
    {
        /// <summary>
        /// These are combined when the printer is opened; if the user lacks these rights,
        /// OpenPrinter fails and the method returns without changing anything.
        /// </summary>
        private const int PRINTER_ACCESS_ADMINISTER = 0x04;
        private const int PRINTER_ACCESS_USE = 0x08;
        /// <summary>
        /// These are DocumentProperties mode bits: OUT makes the driver write its DEVMODE into the
        /// output buffer, and IN makes it read changes from the input buffer.
        /// </summary>
        private const int DM_OUT_BUFFER = 2;
        private const int DM_IN_BUFFER = 8;
        private const int DM_PAPERSIZE = 0x02;
        private const int DM_PAPERLENGTH = 0x04;
        private const int DM_PAPERWIDTH = 0x08;
        private const int DM_COPIES = 0x100;
        private const int DM_FORMNAME = 0x10000;

        [StructLayout(LayoutKind.Sequential)]
        private struct PRINTER_DEFAULTS
        {
            public IntPtr pDatatype;
            public IntPtr pDevMode;
            public int DesiredAccess;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct SIZEL
        {
            public int cx;
            public int cy;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct RECTL
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// Flags is left at 0, which is FORM_USER; Unicode marshaling sends pName as a wide string
        /// to the W entry points.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct FORM_INFO_1
        {
            public int Flags;
            public string pName;
            public SIZEL Size;
            public RECTL ImageableArea;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PRINTER_INFO_9
        {
            public IntPtr pDevMode;
        }

        /// <summary>
        /// Field order and sizes must match the native wide-character DEVMODE, because
        /// PtrToStructure and StructureToPtr copy by position. The 32-character strings hold at
        /// most 31 characters plus the terminator, so longer form names are cut. Driver-private
        /// bytes after the public part are not mapped and stay as they are in the buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public short dmOrientation;
            public short dmPaperSize;
            public short dmPaperLength;
            public short dmPaperWidth;
            public short dmScale;
            public short dmCopies;
            public short dmDefaultSource;
            public short dmPrintQuality;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, EntryPoint = "OpenPrinterW", SetLastError = true)]
        private static extern bool OpenPrinter(string printerName, out IntPtr hPrinter, ref PRINTER_DEFAULTS defaults);

        [DllImport("winspool.drv", SetLastError = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, EntryPoint = "AddFormW", SetLastError = true)]
        private static extern bool AddForm(IntPtr hPrinter, int level, ref FORM_INFO_1 form);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, EntryPoint = "SetFormW", SetLastError = true)]
        private static extern bool SetForm(IntPtr hPrinter, string formName, int level, ref FORM_INFO_1 form);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, EntryPoint = "DocumentPropertiesW", SetLastError = true)]
        private static extern int DocumentProperties(IntPtr hwnd, IntPtr hPrinter, string deviceName, IntPtr devModeOutput, IntPtr devModeInput, int mode);

        [DllImport("winspool.drv", CharSet = CharSet.Unicode, EntryPoint = "SetPrinterW", SetLastError = true)]
        private static extern bool SetPrinter(IntPtr hPrinter, int level, ref PRINTER_INFO_9 printerInfo, int command);

        /// <summary>
        /// 添加（或更新）自定义纸张，并设为该打印机当前用户的默认纸张
        /// </summary>
        /// <param name="printerName">打印机名</param>
        /// <param name="paperName">纸张名</param>
        /// <param name="widthMm">纸宽（毫米）</param>
        /// <param name="heightMm">纸高（毫米）</param>
        /// <param name="marginLeft">左边距（毫米）</param>
        /// <param name="marginTop">上边距（毫米）</param>
        /// <param name="copies">份数</param>
        public static void AddCustomPaperSize(string printerName, string paperName, float widthMm, float heightMm, float marginLeft, float marginTop, int copies)
        {
            PRINTER_DEFAULTS defaults = new PRINTER_DEFAULTS();
            defaults.DesiredAccess = PRINTER_ACCESS_ADMINISTER | PRINTER_ACCESS_USE;
            IntPtr hPrinter;
            if (!OpenPrinter(printerName, out hPrinter, ref defaults))
            {
                return;
            }
            // This is set before the try so the finally block can tell whether a buffer was
            // allocated.
            IntPtr pDevMode = IntPtr.Zero;
            try
            {
                //纸张尺寸单位：千分之一毫米
                FORM_INFO_1 form = new FORM_INFO_1();
                form.pName = paperName;
                // For example, 60 mm becomes 60000; the int cast drops anything finer than a
                // thousandth of a millimetre.
                form.Size.cx = (int)(widthMm * 1000);
                form.Size.cy = (int)(heightMm * 1000);
                form.ImageableArea.left = (int)(marginLeft * 1000);
                form.ImageableArea.top = (int)(marginTop * 1000);
                // Right and bottom are coordinates rather than margins, so the right and bottom
                // margins mirror left and top. A 60×40 mm form with a 2 mm left and 3 mm top
                // margin gives an area from (2000,3000) to (58000,37000).
                form.ImageableArea.right = form.Size.cx - form.ImageableArea.left;
                form.ImageableArea.bottom = form.Size.cy - form.ImageableArea.top;
                // SetForm updates a form already registered under this name; if it fails, AddForm
                // registers a new one.
                if (!SetForm(hPrinter, paperName, 1, ref form))
                {
                    AddForm(hPrinter, 1, ref form);
                }

                //设为默认纸张和份数
                int size = DocumentProperties(IntPtr.Zero, hPrinter, printerName, IntPtr.Zero, IntPtr.Zero, 0);
                if (size <= 0)
                {
                    // Returning here still runs finally, which closes the printer; pDevMode is
                    // still zero, so nothing is freed.
                    return;
                }
                pDevMode = Marshal.AllocHGlobal(size);
                DocumentProperties(IntPtr.Zero, hPrinter, printerName, pDevMode, IntPtr.Zero, DM_OUT_BUFFER);
                DEVMODE devMode = (DEVMODE)Marshal.PtrToStructure(pDevMode, typeof(DEVMODE));
                // These bits are cleared so the driver picks paper by form name instead of a
                // previous paper index or custom length and width.
                devMode.dmFields &= ~(DM_PAPERSIZE | DM_PAPERLENGTH | DM_PAPERWIDTH);
                devMode.dmFields |= DM_FORMNAME | DM_COPIES;
                devMode.dmFormName = paperName;
                // Copies above 32767 do not fit the short field and wrap.
                devMode.dmCopies = (short)copies;
                // The argument is false because the ByValTStr strings are inline, so there are no
                // earlier unmanaged allocations to release first.
                Marshal.StructureToPtr(devMode, pDevMode, false);
                // IN|OUT lets the driver merge the edited fields and write the validated DEVMODE
                // back into the same buffer.
                DocumentProperties(IntPtr.Zero, hPrinter, printerName, pDevMode, pDevMode, DM_IN_BUFFER | DM_OUT_BUFFER);

                PRINTER_INFO_9 info = new PRINTER_INFO_9();
                info.pDevMode = pDevMode;
                // Stores the buffer as this printer's per-user default DEVMODE, which is where the
                // form and copy count take effect.
                SetPrinter(hPrinter, 9, ref info, 0);
            }
            finally
            {
                if (pDevMode != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(pDevMode);
                }
                ClosePrinter(hPrinter);
            }
        }
    }
}
