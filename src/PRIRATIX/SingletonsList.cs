/*
 * An asset that stores a serialized list of strings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace PRIRATIX{

    public class SingletonsList : ScriptableObject
    {
        public List<string> Singletons;
    }
}
