/*
 * Reads a whole file into memory and passes its bytes to a handler chosen by the file's extension.
 * The handler fills a fresh ConvertedFile whose layers and palette start as null.
 */
using System;
using System.Collections.Generic;
using System.IO;

public class FileImporter
{
    private Dictionary<string, ReadHandler> handlers = new Dictionary<string, ReadHandler>();

    public delegate int ReadHandler(int length, byte[] data, ConvertedFile file);
    public FileImporter()
    {
    }
    public void RegisterHandler(string extension, ReadHandler handler)
    {
        // Keys are upper-cased, so extensions match regardless of case, and registering the same
        // extension again replaces its handler.
        handlers[extension.ToUpperInvariant()] = handler;
    }
    public ConvertedFile LoadFile(string filePath)
    {
        // The leading dot is dropped, e.g. a.Png gives PNG. A path with no extension makes
        // Substring throw, and an unregistered extension makes the dictionary lookup throw
        // KeyNotFoundException.
        string extension = Path.GetExtension(filePath).Substring(1).ToUpperInvariant();
        ReadHandler handler;
        handler = handlers[extension];
        ConvertedFile file;
        file = new ConvertedFile();
        file.SourcePath = filePath;
        file.ColorLayer = null;
        file.AlphaLayer = null;
        file.Palette = null;
        byte[] sourceImageData = File.ReadAllBytes(filePath);
        // The handler's int return value is ignored. The handler fills file in place.
        handler(sourceImageData.Length, sourceImageData, file);
        return file;
    }
}
