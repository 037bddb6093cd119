// Stand-in for UnityEngine.ScriptableObject and TextAsset (Unity engine, not in the repo).
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Engine.RegisterScriptable(so);
            return so;
        }
        /// <summary>
        /// An unknown class name throws here, because the type is null. Unity logs an error and
        /// returns null.
        /// </summary>
        public static ScriptableObject CreateInstance(string className) { return CreateInstance(Serialization.FindType(className)); }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data).TrimStart((char)0xFEFF); } }
        public byte[] bytes { get { return data; } }
        public override string ToString() { return text; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }
}
