// Stand-in for the WMPLib COM interop (Windows Media Player): late-bound to "WMPlayer.OCX" where it is
// installed, else the URL is handed to the shell.
using System;
using System.Diagnostics;
using System.Reflection;

namespace WMPLib
{
    public class WindowsMediaPlayer
    {
        public void openPlayer(string bstrURL)
        {
            Type type = Type.GetTypeFromProgID("WMPlayer.OCX");
            if (type == null)
            {
                Process.Start(bstrURL);
                return;
            }
            object player = Activator.CreateInstance(type);
            type.InvokeMember("openPlayer", BindingFlags.InvokeMethod, null, player, new object[] { bstrURL });
        }
    }
}
