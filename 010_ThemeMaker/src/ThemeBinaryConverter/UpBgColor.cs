/*
 * Holds seven byte values, zeroed when the constructor allocates them; dump prints each one as
 * prefix, index and value on its own line.
 */
namespace ThemeBinaryConverter
{
   class UpBgColor
    {
       public byte[] values;
       public UpBgColor()
       {
           values = new byte[7];
       }
       public string dump(string prefix)
       {
           string rslt = "";
           for (int i = 0; i < values.Length; i++)
           {
               rslt += prefix + "[" + i + "]: " + values[i] + "\n";
           }
           return rslt;
       }
    }
}
