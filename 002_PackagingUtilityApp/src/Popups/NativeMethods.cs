using System;
using System.Runtime.InteropServices;

namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// Items of a window's system menu.
    /// </summary>
    public enum SYSMENU : uint
    {
        SC_CLOSE = 0xF060,
    }

    /// <summary>
    /// States of a menu item.
    /// </summary>
    public enum MENUFLAGS : uint
    {
        MF_ENABLED = 0x0,
        MF_GRAYED = 0x1,
    }

    /// <summary>
    /// Win32 calls of the popups: greying out the Close item of a popup's system menu.
    /// </summary>
    internal static class NativeMethods
    {
        public const int SC_CLOSE = 0xF060;

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bRevert);

        [DllImport("user32.dll")]
        private static extern int EnableMenuItem(IntPtr hMenu, uint uIDEnableItem, uint uEnable);

        public static bool EnableSysmenu(IntPtr hWnd, SYSMENU item, MENUFLAGS flags)
        {
            return EnableSysmenu(hWnd, (int)item, (int)flags);
        }

        /// <summary>
        /// Sets the state (MENUFLAGS) of an item of the window's system menu.
        /// </summary>
        public static bool EnableSysmenu(IntPtr hWnd, int item, int flags)
        {
            IntPtr menu = GetSystemMenu(hWnd, false);
            if (menu == IntPtr.Zero)
            {
                return false;
            }
            return EnableMenuItem(menu, (uint)item, (uint)flags) != -1;
        }
    }
}
