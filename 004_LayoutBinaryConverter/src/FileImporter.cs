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
        handlers[extension.ToUpperInvariant()] = handler;
    }
    public ConvertedFile LoadFile(string filePath)
    {
        // The extension key is case-insensitive. A path with no extension makes Substring(1)
        // throw, and an unregistered extension throws KeyNotFoundException.
        string b = Path.GetExtension(filePath).Substring(1).ToUpperInvariant();
        ReadHandler c;
        c = handlers[b];
        ConvertedFile e;
        e = new ConvertedFile();
        e.a = filePath;
        e.b = null;
        e.c = null;
        e.d = null;
        byte[] sourceImageData = File.ReadAllBytes(filePath);
        // The handler's int return value is ignored. The handler fills e in place.
        c(sourceImageData.Length, sourceImageData, e);
        return e;
    }
}
