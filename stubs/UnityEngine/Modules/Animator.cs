// Stand-in for Unity's Animator (and RuntimeAnimatorController, AnimatorControllerParameter,
// AnimatorStateInfo): no state machine and nothing animated. Parameters are stored; a trigger or a
// changed bool enters a new state whose normalizedTime runs from 0 to 1 over its length (1 s of game
// time, times speed) and on; enabling the animator restarts the default state, as Unity does.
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
        internal float m_NormalizedTime;

        public float normalizedTime { get { return m_NormalizedTime; } }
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

        public AnimatorControllerParameter[] parameters
        {
            get
            {
                return m_Controller != null && m_Controller.parameters != null
                    ? (AnimatorControllerParameter[])m_Controller.parameters.Clone()
                    : new AnimatorControllerParameter[0];
            }
        }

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
            return new AnimatorStateInfo { m_NormalizedTime = m_StateTime / StateLength };
        }

        public void SetTrigger(int id) { m_Values[id] = true; EnterState(m_StateHash); }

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
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public void SetFloat(int id, float value) { m_Values[id] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }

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
