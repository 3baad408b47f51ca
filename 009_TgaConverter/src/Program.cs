using System;
using System.IO;
using System.Drawing;  // must be added at: Project Properties > Reference > Assemblies > System.Drawing

namespace TgaConverter
{
class Program
{
private static Color[] readBitmap( string filename, out int width, out int height )
{
Bitmap bmp = new Bitmap( filename );
width = bmp.Width;
height = bmp.Height;
Color[] source = new Color[ bmp.Width * bmp.Height ];
for ( int y = 0 ; y < bmp.Height ; y++ )
for ( int x = 0 ; x < bmp.Width ; x++ )
source[bmp.Width * y + x] = bmp.GetPixel( x, y );
bmp.Dispose();
return source;
}

private static byte[] makeHeader( int width, int height, int bitPerPixel )
{
byte[] wi = BitConverter.GetBytes( (short)width );
byte[] hi = BitConverter.GetBytes( (short)height );
// Byte 2 = 2 marks uncompressed true-color; width and height are little-endian 16-bit, so sizes
// above 32767 wrap. Descriptor 32 sets top-left origin, matching the top-down row order written
// below.
return new byte[] { 0, 0, 2, 0, 0, 0, 0, 0, 0, 0, 0, 0, wi[0], wi[1], hi[0], hi[1], (byte)bitPerPixel, 32 };  // last "32" is needed to handle TGA-Upside-Down
}

static void Main( string[] args )
{
try
{
for ( int i = 0 ; i < args.Length ; i++ )  // if arguments are ( a.png b.png c.png ), i will be {0,1,2}.
{
string inputFileName = Path.GetFullPath( args[i] );
string outputFileName = Path.GetFileNameWithoutExtension( inputFileName );  // "images/target.png" -> "target"
string path = Directory.GetParent( inputFileName ).ToString();  // "images/target.png" -> "images"
string outputFileFullPath = path + "\\" + outputFileName + ".tga";
string tmpFileFullPath = path + "\\" + outputFileName + "_tmp.tga";
Console.WriteLine( "Input : [" + inputFileName + "]" );
Console.WriteLine( "Output: [" + outputFileFullPath + "]" );

int width, height;
Color[] pix = readBitmap( inputFileName, out width, out height );
// File.OpenWrite does not truncate, so an older, longer temp file keeps its trailing bytes.
using ( BinaryWriter bw = new BinaryWriter( File.OpenWrite( tmpFileFullPath ) ) )
{
byte[] header = makeHeader( width, height, 24 );
bw.Write( header );
for ( int y = 0 ; y < height ; y++ )
for ( int x = 0 ; x < width ; x++ )
bw.Write( new byte[] { pix[width * y + x].B, pix[width * y + x].G, pix[width * y + x].R } );
bw.Close();
}

// call converter tool
string commandName = Path.Combine( "tool", "TextureConverter", "VALLELIO_TextureConverter.exe" );
string command = "\"" + tmpFileFullPath + "\"" + " -ap -f=RGB565 -o=" + "\"" + path + "\\" + outputFileName + ".tga" + "\"";
Console.WriteLine( commandName + command );
System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo();
psi.FileName = commandName;
psi.Arguments = command;
// Console window will appear when setting to "false".
psi.CreateNoWindow = true;
psi.UseShellExecute = false;
// set to "true" if ProcessStartInfo.UseShellExecute is false and you need these messages in order to understand what happened in the application.
psi.RedirectStandardOutput = true;
psi.RedirectStandardError = true;
System.Diagnostics.Process p = System.Diagnostics.Process.Start( psi );
// tool writes its output into STDERR, not STDOUT
string standardError = p.StandardError.ReadToEnd();
standardError = standardError.Replace( "\r\r\n", "\n" );  // replace line separator into "\n"
Console.WriteLine( standardError );
File.Delete( tmpFileFullPath );
}
Console.WriteLine( "Tga convert complete." );
}
catch ( Exception e )
{
// Any failure stops the remaining files, and the temp file stays on disk.
Console.WriteLine( e );
}
}
}
}
