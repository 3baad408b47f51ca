namespace ThemeBinaryConverter
{
   class UpBgColor
    {
       public byte[] c;
       public UpBgColor()
       {
           // Always exactly seven entries; dump lists them by index.
           c = new byte[7];
       }
       public string dump(string prefix)
       {
           string rslt = "";
           for (int i = 0; i < c.Length; i++)
           {
               rslt += prefix + "[" + i + "]: " + c[i] + "\n";
           }
           return rslt;
       }
    }
}
