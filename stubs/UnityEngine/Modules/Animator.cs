// Stand-in for Unity's Animator (and RuntimeAnimatorController, AnimatorControllerParameter,
// AnimatorStateInfo): no state machine and nothing animated. Parameters are stored; Play, a trigger or
// a changed bool/int enters a new state whose normalizedTime runs from 0 to 1 over its length (1 s of
// game time, times speed) and on; enabling the animator restarts the default state, as Unity does.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public class AnimatorControllerParameter
    {
        public string name = "";
        public AnimatorControllerParameterType type = AnimatorControllerParameterType.Trigger;
        public float defaultFloat;
        public int defaultInt;
        public bool defaultBool;

        public int nameHash { get { return Animator.StringToHash(name); } }
    }

    public class RuntimeAnimatorController : Object
    {
        // Stand-in data: the parameters the controller asset declares (Unity reads them from the asset).
        public AnimatorControllerParameter[] parameters = new AnimatorControllerParameter[0];
    }

    public struct AnimatorStateInfo
    {
        internal int m_NameHash;
        internal float m_NormalizedTime;
        internal float m_Length;

        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public int shortNameHash { get { return m_NameHash; } }
        public int fullPathHash { get { return m_NameHash; } }
        public bool loop { get { return false; } }

        public bool IsName(string name)
        {
            return m_NameHash == Animator.StringToHash(name) || (m_NameHash != 0 && m_NameHash == Animator.StringToHash("Base Layer." + name));
        }
    }

    public class Animator : Behaviour
    {
        const float StateLength = 1f;

        RuntimeAnimatorController m_Controller;
        float m_Speed = 1f;
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();
        [System.NonSerialized] int m_StateHash;
        [System.NonSerialized] float m_StateTime;
        [System.NonSerialized] float m_LastTime;

        // Enabling the animator (also when it is created) restarts the default state.
        void OnEnable()
        {
            m_StateHash = 0;
            m_StateTime = 0f;
            m_LastTime = Time.time;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; EnterState(0); }
        }

        public float speed
        {
            get { return m_Speed; }
            set { Advance(); m_Speed = value; }
        }

        public bool applyRootMotion;

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return m_Controller != null && m_Controller.parameters != null
                    ? (AnimatorControllerParameter[])m_Controller.parameters.Clone()
                    : new AnimatorControllerParameter[0];
            }
        }

        public int parameterCount { get { return parameters.Length; } }

        // Brings the state time up to the current game time (it stands still while disabled).
        void Advance()
        {
            float now = Time.time;
            if (this != null && isActiveAndEnabled)
                m_StateTime += (now - m_LastTime) * m_Speed;
            m_LastTime = now;
        }

        void EnterState(int hash)
        {
            Advance();
            m_StateHash = hash;
            m_StateTime = 0f;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo { m_NameHash = m_StateHash, m_NormalizedTime = m_StateTime / StateLength, m_Length = StateLength };
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            Play(StringToHash(stateName), layer, normalizedTime);
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            EnterState(stateNameHash);
            if (!float.IsNegativeInfinity(normalizedTime))
                m_StateTime = normalizedTime * StateLength;
        }

        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Values[id] = true; EnterState(m_StateHash); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Values.Remove(id); }

        T Get<T>(int id)
        {
            object v;
            if (m_Values.TryGetValue(id, out v) && v is T) return (T)v;
            if (m_Controller != null && m_Controller.parameters != null)
                foreach (var p in m_Controller.parameters)
                    if (p != null && p.nameHash == id)
                    {
                        object d = p.type == AnimatorControllerParameterType.Float ? (object)p.defaultFloat
                                 : p.type == AnimatorControllerParameterType.Int ? (object)p.defaultInt : p.defaultBool;
                        if (d is T) return (T)d;
                    }
            return default(T);
        }

        // A changed bool or int counts as a transition into a new state.
        void SetDiscrete<T>(int id, T value)
        {
            bool changed = !Equals(Get<T>(id), value);
            m_Values[id] = value;
            if (changed) EnterState(m_StateHash);
        }

        public void SetBool(string name, bool value) { SetDiscrete(StringToHash(name), value); }
        public void SetBool(int id, bool value) { SetDiscrete(id, value); }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public bool GetBool(int id) { return Get<bool>(id); }
        public void SetInteger(string name, int value) { SetDiscrete(StringToHash(name), value); }
        public void SetInteger(int id, int value) { SetDiscrete(id, value); }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }
        public int GetInteger(int id) { return Get<int>(id); }
        public void SetFloat(string name, float value) { m_Values[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { m_Values[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public float GetFloat(int id) { return Get<float>(id); }

        static uint[] s_Crc;

        // CRC-32 of the UTF-8 name.
        public static int StringToHash(string name)
        {
            if (s_Crc == null)
            {
                var table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    table[n] = c;
                }
                s_Crc = table;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name ?? ""))
                crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }
    }
}
