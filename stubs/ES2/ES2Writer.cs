// Stand-in for Easy Save 2's ES2Writer (Unity plug-in, not in the repo): collects values in order and writes them
// to a real file on Save; ES2Reader reads them back in the same order.
using System;
using System.IO;

public class ES2Writer : IDisposable
{
    private readonly string file;
    private MemoryStream stream = new MemoryStream();
    private BinaryWriter writer;

    private ES2Writer(string path)
    {
        string tag;
        ES2Data.Split(path, out file, out tag);
        writer = new BinaryWriter(stream);
    }

    public static ES2Writer Create(string path)
    {
        return new ES2Writer(path);
    }

    public void Write<T>(T value)
    {
        ES2Data.WriteValue(writer, value);
    }

    // Writes everything written so far to the file, replacing it; the flag changes nothing here.
    public void Save(bool flag)
    {
        writer.Flush();
        ES2Data.WriteFile(file, stream.ToArray());
    }

    public void Dispose()
    {
        if (writer != null)
            writer.Dispose();
        writer = null;
    }
}
