namespace Microsoft.Shell
{
    /// <summary>
    /// Window message ids, as NativeMethods.MessageHandler receives them.
    /// </summary>
    internal enum WM
    {
        NULL = 0x0000,
        DESTROY = 0x0002,
        ACTIVATE = 0x0006,
        CLOSE = 0x0010,
        QUIT = 0x0012,
        SHOWWINDOW = 0x0018,
        ACTIVATEAPP = 0x001C,
        COPYDATA = 0x004A,
        SYSCOMMAND = 0x0112,
        USER = 0x0400,
        APP = 0x8000,
    }
}
