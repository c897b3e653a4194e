/*
 * Catches a bitmap placed on the clipboard after an external snapshot tool is launched and hands
 * it to subscribers through the CutImg event. The control joins the Win32 clipboard viewer chain
 * when it is constructed, and WndProc both reacts to clipboard changes and forwards chain messages
 * so other viewers keep receiving them. StartCut arms capture, the first bitmap seen disarms it,
 * and EndCut disarms it without a capture.
 */
using System;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RenviRo.UserControlDemo
{
    public class UC_cutImg : System.Windows.Forms.Control
    {
        public delegate void CutImgHander(Bitmap bmp);
        public event CutImgHander CutImg;
        /// <summary>
        /// Next window in the clipboard viewer chain; the messages handled here are passed on to
        /// it.
        /// </summary>
        private IntPtr hNextClipboardViewer;
        private const int WM_DRAWCLPBORAD = 0x0308;
        private const int WM_CHANGCBCHAIN = 0x030D;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SetClipboardViewer(IntPtr hWndViewer);
        [DllImport("user32.dll")]
        private static extern bool ChangeClipboardChain(IntPtr hWndResume, IntPtr hWndNext);
        [DllImport("user32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int nMsg, IntPtr wParam, IntPtr lParam);
        bool isGoCut = false;
        public UC_cutImg()
        {
            // Reading Handle creates the window so it can be registered, and the return value is
            // the previous head of the chain.
            hNextClipboardViewer = SetClipboardViewer(this.Handle);
        }
        public void StartCut()
        {
            isGoCut = true;
            System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "/OtherTools/SnapShot.exe");
        }
        public void EndCut()
        {
            isGoCut = false;
        }
        protected override void OnHandleDestroyed(EventArgs e)
        {
            ChangeClipboardChain(this.Handle, hNextClipboardViewer);
            base.OnHandleDestroyed(e);
        }
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg != WM_DRAWCLPBORAD && m.Msg != WM_CHANGCBCHAIN)
            {
                base.WndProc(ref m);
            }
            else
            {
                switch (m.Msg)
                {
                    case WM_DRAWCLPBORAD:
                        // Clearing the clipboard raises this message again, but isGoCut is already
                        // false by then, so the event fires once per StartCut.
                        if (isGoCut && Clipboard.GetDataObject().GetDataPresent(typeof(Bitmap)))
                        {
                            SaveClipboardImage();
                            Clipboard.Clear();
                        }
                        SendMessage(hNextClipboardViewer, m.Msg, m.WParam, m.LParam);
                        break;
                    case WM_CHANGCBCHAIN:
                        // WParam is the window leaving the chain and LParam is its successor; if
                        // the leaving window is our next link, we relink past it.
                        if (hNextClipboardViewer == m.WParam)
                        {
                            hNextClipboardViewer = m.LParam;
                        }
                        else
                        {
                            SendMessage(hNextClipboardViewer, m.Msg, m.WParam, m.LParam);
                        }
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
        }
        private void SaveClipboardImage()
        {
            isGoCut = false;
            IDataObject data = Clipboard.GetDataObject();
            Bitmap map = (Bitmap)data.GetData(typeof(Bitmap));
            if (CutImg != null)
            {
                CutImg(map);
            }
        }
    }
}
