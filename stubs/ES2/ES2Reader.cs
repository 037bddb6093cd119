// Stand-in for Easy Save 2's ES2Reader (Unity plug-in, not in the repo): reads back, in order, the values an
// ES2Writer saved to a real file.
using System;
using System.IO;

public class ES2Reader : IDisposable
{
    private BinaryReader reader;

    private ES2Reader(string path)
    {
        string file, tag;
        ES2Data.Split(path, out file, out tag);
        reader = new BinaryReader(new MemoryStream(File.ReadAllBytes(file)));
    }

    public static ES2Reader Create(string path)
    {
        return new ES2Reader(path);
    }

    public T Read<T>()
    {
        return (T)ES2Data.Convert(ES2Data.ReadValue(reader), typeof(T));
    }

    public void Dispose()
    {
        if (reader != null)
            reader.Dispose();
        reader = null;
    }
}
