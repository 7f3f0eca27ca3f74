namespace Tortadex.Common.Utils
{
    /// <summary>
    /// The rule of the Print &amp; Hold PIN: it holds only the characters MinimumPINCharacter to
    /// MaximumPINCharacter (the digits). Its length is the view's (the feature's required length).
    /// </summary>
    public static class PINHelper
    {
        public const char MinimumPINCharacter = '0';

        public const char MaximumPINCharacter = '9';

        public static bool IsValid(string pin)
        {
            if (pin == null)
            {
                return false;
            }

            foreach (char c in pin)
            {
                if (c < MinimumPINCharacter || c > MaximumPINCharacter)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
