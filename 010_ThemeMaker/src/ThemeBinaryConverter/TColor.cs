/*
 * Holds one colour as four byte channels; dump formats them as text.
 */
namespace ThemeBinaryConverter
{
  public class TColor
  {
    public byte r = 0;
    public byte g = 0;
    public byte b = 0;
    public byte a = 0;

    public string dump() {
      return "rgba[ " + r + ", " + g + ", " + b + ", " + a + " ]\n";
    }
  }
}
