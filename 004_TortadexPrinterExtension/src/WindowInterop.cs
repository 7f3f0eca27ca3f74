using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Tortadex.Common.Diagnostics;
using Tortadex.Common.Resources;


namespace Tortadex.PrinterExtension
{
    internal static class WindowInterop
    {
        private static int _AboutSysMenuID = 1000;	// id to be used for our 'about' item
        private const int MenuSeparatorByPosition = 0x0C00;
        private const int MenuStringByPosition = 0x0400;
        private const uint AllowForegroundProcessId = 0xFFFF;

        // show the window in taskbar/dock and flash
        internal static void FlashWindow(IntPtr hWnd)
        {
            try
            {
                NativeMethods.FLASHWINFO FlashWinInfo = new NativeMethods.FLASHWINFO();
                FlashWinInfo.cbSize = Convert.ToUInt32(Marshal.SizeOf(FlashWinInfo));
                FlashWinInfo.hwnd = hWnd;
                FlashWinInfo.dwFlags = NativeMethods.FLASHW_ALL | NativeMethods.FLASHW_TIMERNOFG;
                FlashWinInfo.uCount = UInt32.MaxValue;
                FlashWinInfo.dwTimeout = 0;
                NativeMethods.FlashWindowEx(ref FlashWinInfo);
            }
            catch (Exception ex)
            {
                Log.Exception(LogLevel.Error, ex, "Failed to set up flash window", "FlashWindow");
            }
        }

        /// <summary>
        /// Set the window placement such that it always shows in the front
        /// </summary>
        /// <param name="window"></param>
        /// <param name="placementInfo"></param>
        internal static void SetWindowPlacement(Window window, NativeMethods.WINDOWPLACEMENT placementInfo, bool allowMinimized = false)
        {
            // This code will always force a window to the front, even if the process is not the foreground
            placementInfo.length = Marshal.SizeOf(typeof(NativeMethods.WINDOWPLACEMENT));
            // Zero out flags, ensure restored
            if (!allowMinimized)
            {
                placementInfo.flags = 0;
                if (placementInfo.showCmd == NativeMethods.SW_SHOWMINIMIZED)
                {
                    placementInfo.showCmd = NativeMethods.SW_SHOWNORMAL;
                }
            }

            IntPtr handle = new WindowInteropHelper(window).Handle;
            NativeMethods.SetWindowPlacement(handle, ref placementInfo);
        }

        internal static NativeMethods.WINDOWPLACEMENT GetWindowPlacement(Window window)
        {
            IntPtr handle = new WindowInteropHelper(window).Handle;
            NativeMethods.WINDOWPLACEMENT placementInfo = new NativeMethods.WINDOWPLACEMENT();
            NativeMethods.GetWindowPlacement(handle, out placementInfo);
            return placementInfo;
        }

        // handle the event fired when the main window is loaded
        internal static void OnLoadedMainWindow(object sender, RoutedEventArgs e)
        {
            // add permenant menu item for 'about' dialog

            Window window = sender as Window;
            IntPtr windowHandle = new WindowInteropHelper(window).Handle;
            IntPtr hSysMenu = NativeMethods.GetSystemMenu(windowHandle, false);
            int cnt = NativeMethods.GetMenuItemCount(hSysMenu);

            string headerString = ResourceSystem.GetString("AboutLabel");
            NativeMethods.InsertMenu(hSysMenu, cnt - 2, MenuSeparatorByPosition, (IntPtr)(0), string.Empty);
            NativeMethods.InsertMenu(hSysMenu, cnt - 1, MenuStringByPosition, (IntPtr)(_AboutSysMenuID), headerString);

            // hook up our dialog
            HwndSource windowSource = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
            windowSource.AddHook(AboutLinkPopupHandler);
        }

        internal static IntPtr AboutLinkPopupHandler(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (message == NativeMethods.WM_SYSCOMMAND)
            {
                if (wParam.ToInt32() == _AboutSysMenuID)
                {
                    try
                    {
                        Tortadex.PrinterExtension.Common.AboutPopup popup = new Common.AboutPopup();
                        popup.Owner = Application.Current.MainWindow;
                        popup.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        Log.Exception(LogLevel.Error, ex);
                    }
                }
            }

            return IntPtr.Zero;
        }

        internal static void SetForegroundWindowInternal(IntPtr hWnd)
        {
            // Check that window handle is valid
            if (!NativeMethods.IsWindow(hWnd))
            {
                return;
            }

            // The user's foreground lock timeout, read before it is set to 0 and restored after
            uint foregroundLockTimeout = 0;
            IntPtr hCurrWnd = NativeMethods.GetForegroundWindow();

            // we need to attach our thread input to the current foreground window thread input so we can run
            // SetForegroundWindow 'underneath' the current security.
            uint dwMyID = NativeMethods.GetCurrentThreadId();
            uint dwCurrID = NativeMethods.GetWindowThreadProcessId(hCurrWnd, UIntPtr.Zero);
            if (dwMyID != dwCurrID)
            {
                // attach on a different thread id
                NativeMethods.AttachThreadInput(dwMyID, dwCurrID, true);
                NativeMethods.SystemParametersInfo(NativeMethods.SPI_GETFOREGROUNDLOCKTIMEOUT, 0, out foregroundLockTimeout, 0);
                NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, IntPtr.Zero, NativeMethods.SPIF_SENDWININICHANGE | NativeMethods.SPIF_UPDATEINIFILE);
                NativeMethods.AllowSetForegroundWindow(AllowForegroundProcessId);
            }

            NativeMethods.SetForegroundWindow(hWnd);
            // we detach our thread input
            if (dwMyID != dwCurrID)
            {
                NativeMethods.SystemParametersInfo(NativeMethods.SPI_SETFOREGROUNDLOCKTIMEOUT, 0, (IntPtr)foregroundLockTimeout, NativeMethods.SPIF_SENDWININICHANGE | NativeMethods.SPIF_UPDATEINIFILE);
                NativeMethods.AttachThreadInput(dwMyID, dwCurrID, false);
            }
        }
    }
}
