namespace ThemeMaker
{
    /// <summary>
    /// Positions of the entries in the menu lists of RootWindow; a separator sits between two
    /// entries, so the values match RootWindow.eMenuSound.
    /// </summary>
    static class InputFormatSettings
    {
        public enum MenuNumber_Sound
        {
            BGM = 0,
            Icon = 2,
            Button = 4,
            Scroll = 6,
            Anim = 8,
            Wakeup = 10,
        }
    }
}
