namespace GalraTia
{
    /// <summary>
    /// The splash window shown while the main window loads. Nothing shows one, so closing it does
    /// nothing.
    /// </summary>
    public static class SplashScreen
    {
        public static void CloseSplashScreen() { }
    }
}
