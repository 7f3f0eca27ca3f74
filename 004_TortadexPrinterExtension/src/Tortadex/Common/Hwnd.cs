/*
 * Wraps a Win32 window handle and queries it through user32 calls: whether it is still a window,
 * its top-level ancestor, whether it is the desktop window, and enabling or disabling input to it.
 * The handle is fixed at construction, and each property asks the window system again on every
 * read.
 */
using System;
using System.Runtime.InteropServices;

namespace Tortadex.Common
{
    /// <summary>
    /// A Win32 window handle: validity, root window, desktop test and enabling (for modal display).
    /// </summary>
    public class Hwnd
    {
        /// <summary>
        /// Makes GetAncestor walk the parent chain up to the top-level window.
        /// </summary>
        private const uint GA_ROOT = 2;

        private readonly IntPtr _handle;

        public Hwnd(IntPtr handle)
        {
            _handle = handle;
        }

        public static explicit operator Hwnd(IntPtr handle)
        {
            return new Hwnd(handle);
        }

        public IntPtr RawHandle
        {
            get { return _handle; }
        }

        public bool IsValid
        {
            // A zero handle counts as invalid without calling IsWindow.
            get { return _handle != IntPtr.Zero && IsWindow(_handle); }
        }

        public bool IsDesktop
        {
            get { return _handle == GetDesktopWindow(); }
        }

        public bool Enabled
        {
            // False blocks mouse and keyboard input to the window; the result of EnableWindow is
            // dropped.
            set { EnableWindow(_handle, value); }
        }

        public Hwnd GetRootWindow()
        {
            // If the call fails, the result may wrap a zero handle, so check IsValid.
            return new Hwnd(GetAncestor(_handle, GA_ROOT));
        }

        public override string ToString()
        {
            // Formats the handle in hexadecimal, so a handle of 4660 becomes "0x1234".
            return "0x" + _handle.ToString("X");
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, uint gaFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EnableWindow(IntPtr hWnd, [MarshalAs(UnmanagedType.Bool)] bool bEnable);
    }
}
