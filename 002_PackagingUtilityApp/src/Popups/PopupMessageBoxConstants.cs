namespace PackagingUtility.App.Popups
{
    /// <summary>
    /// Buttons of a message box style (the Win32 MB_ values; the style is an int).
    /// </summary>
    public static class PopupMessageBoxButton
    {
        public const int OK = 0x0;
        public const int OKCANCEL = 0x1;
        public const int ABORTRETRYIGNORE = 0x2;
        public const int YESNOCANCEL = 0x3;
        public const int YESNO = 0x4;
        public const int RETRYCANCEL = 0x5;
    }

    /// <summary>
    /// Icons of a message box style (the Win32 MB_ICON values).
    /// </summary>
    public static class PopupMessageBoxIcon
    {
        public const int HAND = 0x10;
        public const int QUESTION = 0x20;
        public const int EXCLAMATION = 0x30;
    }

    /// <summary>
    /// What a message box returns (the Win32 ID values).
    /// </summary>
    public static class PopupMessageBoxReturnValue
    {
        public const int IDOK = 1;
        public const int IDCANCEL = 2;
        public const int IDABORT = 3;
        public const int IDRETRY = 4;
        public const int IDIGNORE = 5;
        public const int IDYES = 6;
        public const int IDNO = 7;
    }

    /// <summary>
    /// How many buttons a message box shows.
    /// </summary>
    public static class MultipleButtonType
    {
        public const int ONE = 1;
        public const int TWO = 2;
        public const int THREE = 3;
    }
}
