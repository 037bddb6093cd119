// Stand-in for Easy Save 2's static ES2 class (Unity plug-in, not in the repo): saves, loads, tests and deletes
// tagged values ("file?tag=name") and whole files on disk; relative paths resolve under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class ES2
{
    public static void Save<T>(T value, string path)
    {
        string file, tag;
        ES2Data.Split(path, out file, out tag);
        List<KeyValuePair<string, object>> entries = ES2Data.ReadTags(file);
        int i = entries.FindIndex(e => e.Key == tag);
        KeyValuePair<string, object> entry = new KeyValuePair<string, object>(tag, value);
        if (i >= 0)
            entries[i] = entry;
        else
            entries.Add(entry);
        ES2Data.WriteTags(file, entries);
    }

    public static T Load<T>(string path)
    {
        string file, tag;
        ES2Data.Split(path, out file, out tag);
        foreach (KeyValuePair<string, object> e in ES2Data.ReadTags(file))
            if (e.Key == tag)
                return (T)ES2Data.Convert(e.Value, typeof(T));
        throw new IOException("ES2.Load: no data for '" + path + "'");
    }

    public static bool Exists(string path)
    {
        string file, tag;
        ES2Data.Split(path, out file, out tag);
        if (!File.Exists(file))
            return false;
        if (tag == null)
            return true;
        return ES2Data.ReadTags(file).Exists(e => e.Key == tag);
    }

    public static void Delete(string path)
    {
        string file, tag;
        ES2Data.Split(path, out file, out tag);
        if (tag == null)
        {
            if (File.Exists(file))
                File.Delete(file);
            return;
        }
        List<KeyValuePair<string, object>> entries = ES2Data.ReadTags(file);
        if (entries.RemoveAll(e => e.Key == tag) > 0)
            ES2Data.WriteTags(file, entries);
    }
}

// Shared by ES2, ES2Writer and ES2Reader: path resolution and the binary value format
// (one type byte, then the value). A tagged file is a list of (tag, value) pairs.
internal static class ES2Data
{
    const byte Null = 0, Bool = 1, Int = 2, Float = 3, String = 4, Long = 5, Double = 6;

    internal static void Split(string path, out string file, out string tag)
    {
        tag = null;
        int q = path.IndexOf("?tag=", StringComparison.Ordinal);
        if (q >= 0)
        {
            tag = path.Substring(q + 5);
            path = path.Substring(0, q);
        }
        file = Path.IsPathRooted(path) ? path : Path.Combine(Application.persistentDataPath, path);
    }

    internal static void WriteFile(string file, byte[] bytes)
    {
        string dir = Path.GetDirectoryName(file);
        if (!string.IsNullOrEmpty(dir))
            Directory.CreateDirectory(dir);
        File.WriteAllBytes(file, bytes);
    }

    /// <summary>
    /// Only null, bool, int, float, string, long and double can be written here, with enums stored
    /// as their int value, and any other type throws NotSupportedException. Easy Save 2 itself also
    /// saves Unity types such as Vector3, Color and Transform, as well as arrays, lists and
    /// dictionaries.
    /// </summary>
    internal static void WriteValue(BinaryWriter w, object value)
    {
        if (value == null) { w.Write(Null); return; }
        Type t = value.GetType();
        if (t.IsEnum) { value = System.Convert.ToInt32(value); t = typeof(int); }
        if (t == typeof(bool)) { w.Write(Bool); w.Write((bool)value); }
        else if (t == typeof(int)) { w.Write(Int); w.Write((int)value); }
        else if (t == typeof(float)) { w.Write(Float); w.Write((float)value); }
        else if (t == typeof(string)) { w.Write(String); w.Write((string)value); }
        else if (t == typeof(long)) { w.Write(Long); w.Write((long)value); }
        else if (t == typeof(double)) { w.Write(Double); w.Write((double)value); }
        else throw new NotSupportedException("ES2 stand-in: cannot write a " + t.FullName);
    }

    internal static object ReadValue(BinaryReader r)
    {
        byte code = r.ReadByte();
        switch (code)
        {
            case Null: return null;
            case Bool: return r.ReadBoolean();
            case Int: return r.ReadInt32();
            case Float: return r.ReadSingle();
            case String: return r.ReadString();
            case Long: return r.ReadInt64();
            case Double: return r.ReadDouble();
            default: throw new IOException("ES2 stand-in: bad data (type byte " + code + ")");
        }
    }

    // A read value as the type the caller asks for; a different stored type is an error, as in a real mismatched read.
    internal static object Convert(object value, Type t)
    {
        if (value == null)
        {
            if (t.IsValueType)
                throw new InvalidCastException("ES2 stand-in: null read as " + t.FullName);
            return null;
        }
        if (t.IsEnum && value is int)
            return Enum.ToObject(t, (int)value);
        if (!t.IsInstanceOfType(value))
            throw new InvalidCastException("ES2 stand-in: a " + value.GetType().Name + " was read as " + t.FullName);
        return value;
    }

    internal static List<KeyValuePair<string, object>> ReadTags(string file)
    {
        List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();
        if (!File.Exists(file))
            return entries;
        using (BinaryReader r = new BinaryReader(new MemoryStream(File.ReadAllBytes(file))))
        {
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string tag = r.ReadString();
                entries.Add(new KeyValuePair<string, object>(tag, ReadValue(r)));
            }
        }
        return entries;
    }

    internal static void WriteTags(string file, List<KeyValuePair<string, object>> entries)
    {
        MemoryStream ms = new MemoryStream();
        using (BinaryWriter w = new BinaryWriter(ms))
        {
            foreach (KeyValuePair<string, object> e in entries)
            {
                w.Write(e.Key ?? string.Empty);
                WriteValue(w, e.Value);
            }
        }
        WriteFile(file, ms.ToArray());
    }
}
