/*
 * Holds one theme's color set as eight TColor fields plus a text-shadow offset. Each field is
 * created up front, so none starts out null. dump adds the prefix and a label before each field's
 * own TColor.dump text and ends with the shadow offset and a newline.
 */
namespace ThemeBinaryConverter
{
    class ThemeColors
    {
		public TColor dark = new TColor();
		public TColor main = new TColor();
		public TColor light = new TColor();
		public TColor shadow = new TColor();
		public TColor grow = new TColor();
		public TColor textShadow = new TColor();

		public TColor textMain = new TColor();
		public TColor textSelect = new TColor();
		/// <summary>
		/// Shown by dump under the label textShadowPosition rather than under the field name.
		/// </summary>
		public float textShadowPos = 0;
		public string dump(string prefix)
		{
			string rslt = "";
			rslt += prefix + "dark: " + dark.dump();
			rslt += prefix + "main: " + main.dump();
			rslt += prefix + "light: " + light.dump();
			rslt += prefix + "shadow: " + shadow.dump();
			rslt += prefix + "grow: " + grow.dump();
			rslt += prefix + "textShadow: " + textShadow.dump();
			rslt += prefix + "textMain: " + textMain.dump();
			rslt += prefix + "textSelect: " + textSelect.dump();
			rslt += prefix + "textShadowPosition: " + textShadowPos + "\n";
			return rslt;
		}
    }
}
