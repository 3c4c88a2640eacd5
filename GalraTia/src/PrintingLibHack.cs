namespace GalraTia
{
    /// <summary>
    /// A run unhooks the printing library for its length and hooks it back after, when the library
    /// needs it. The printing stand-in hooks nothing, so no run needs it and both calls do nothing.
    /// </summary>
    public static class PrintingLibHack
    {
        public static bool RequirePrintingLibHack() => false;

        public static void UnhookPrintingLib() { }

        public static void HookPrintingLib() { }
    }
}
