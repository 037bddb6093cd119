// Stand-in for NGUI's EventDelegate (Unity plug-in, not in the repo): a callback bound to a target and a method
// name, as the inspector wires them; lists of them are executed for clicks, toggles, sliders and tweens.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    public bool oneShot;

    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { Set(call); }
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    // Setting the target rebinds the stored method name to the new object.
    public MonoBehaviour target
    {
        get { return mTarget; }
        set { mTarget = value; mCallback = null; }
    }

    void Set(Callback call)
    {
        mCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = call != null ? call.Method.Name : null;
    }

    /// <summary>
    /// Binds only a parameterless method returning void, searched up the target's base types;
    /// NGUI's EventDelegate can also bind methods that take parameters, filled from its own
    /// parameter list, which this stub lacks.
    /// </summary>
    Callback Bind()
    {
        if (mCallback != null) return mCallback;
        if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return null;
        for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo mi = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (mi != null && mi.ReturnType == typeof(void))
            {
                mCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mi);
                return mCallback;
            }
        }
        Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName + "()");
        return null;
    }

    public bool Execute()
    {
        // A delegate bound to a destroyed behaviour does nothing.
        if (!ReferenceEquals(mTarget, null) && mTarget == null) return false;
        Callback call = Bind();
        if (call == null) return false;
        call();
        return true;
    }

    public override string ToString()
    {
        return (mTarget != null ? mTarget.GetType().Name : "null") + "/" + mMethodName;
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count; )
        {
            EventDelegate del = list[i];
            if (del == null) { ++i; continue; }
            del.Execute();
            if (i >= list.Count || list[i] != del) continue;   // the callback changed the list
            if (del.oneShot) { list.RemoveAt(i); continue; }
            ++i;
        }
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        EventDelegate del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.mCallback != null && d.mCallback.Equals(callback)) return d;
        EventDelegate del = new EventDelegate(callback);
        del.oneShot = oneShot;
        list.Add(del);
        return del;
    }
}
