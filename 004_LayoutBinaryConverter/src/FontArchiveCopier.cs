/*
 * Copies the font files referenced by a layout into two output subdirectories. Pass 0 handles
 * every file whose extension is not .brfna, and pass 1 handles the .brfna files. Each pass creates
 * its directory only on its first matching file, so a pass with no matches creates nothing. Source
 * paths are resolved against the layout directory, and each copy keeps its file name.
 */
using System.Collections.Generic;
using System.IO;
using VALLELIO.LayoutBinaryConverter.Schema.Clyt;

public class FontArchiveCopier
{
    public static void CopyFontArchives( string layoutDirectory, ICollection<FontFile> fontFiles, string outputDirectory )
    {
        for ( int pass = 0; pass < 2; pass++ )
        {
            string fontDirectory = null;
            foreach ( FontFile fontFile in fontFiles )
            {
                // The extension is lowercased, so .BRFNA also counts.
                bool IsBinaryFont = ".brfna" == Path.GetExtension( fontFile.path ).ToLowerInvariant();
                bool isTarget = ( pass == 0 ) ? !IsBinaryFont : IsBinaryFont;
                if ( isTarget )
                {
                    if ( null == fontDirectory )
                    {
                        fontDirectory = LayoutFileUtil.CreateNamedDirectory( outputDirectory, ( pass == 0 ) ? 1718578804u : 1718514785u );
                    }
                    string sourcePath = LayoutFileUtil.ResolveRelativePath( layoutDirectory, fontFile.path );
                    FontArchiveCopier.CopyFile( sourcePath, Path.Combine( fontDirectory, Path.GetFileName( sourcePath ) ) );
                }
            }
        }
    }

    /// <summary>
    /// Clearing Hidden and ReadOnly first lets the overwriting copy replace a protected file.
    /// Clearing them again leaves the new copy unprotected. IOException from clearing is ignored,
    /// but a failing copy still throws.
    /// </summary>
    static void CopyFile( string sourcePath, string destinationPath )
    {
        FileInfo info = new FileInfo( destinationPath );
        if ( info.Exists )
        {
            try
            {
                FontArchiveCopier.ClearProtectionAttributes( info );
            }
            catch ( IOException )
            {
            }
        }

        File.Copy( sourcePath, destinationPath, true );
        info = new FileInfo( destinationPath );
        try
        {
            FontArchiveCopier.ClearProtectionAttributes( info );
        }
        catch ( IOException )
        {
        }
    }

    static void ClearProtectionAttributes( FileInfo file )
    {
        FileAttributes attributes = file.Attributes;
        if ( ( attributes & FileAttributes.Hidden ) != 0 || ( attributes & FileAttributes.ReadOnly ) != 0 )
        {
            attributes &= ~FileAttributes.Hidden;
            attributes &= ~FileAttributes.ReadOnly;
            file.Attributes = attributes;
        }
    }
}
