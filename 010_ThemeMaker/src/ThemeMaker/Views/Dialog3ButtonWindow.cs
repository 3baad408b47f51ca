namespace ThemeMaker.Views
{
    /// <summary>
    /// The three-button question box of the theme maker; it has the same shape as
    /// ObreTo.MessageBoxEx (TextBlock, Btn0-2, Result).
    /// </summary>
    public class Dialog3ButtonWindow : ObreTo.MessageBoxEx
    {
    }
}
