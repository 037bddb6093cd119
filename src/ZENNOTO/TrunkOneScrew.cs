/*
 * Holds a screw's used state, stored in the profile as a local variable named by LocalVarName
 * under the TrunkAHO key rather than in a field.
 */
using System.Security.Cryptography;
using Adv;
using PRIRATIX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ZENNOTO
{
    public class TrunkOneScrew : MonoBehaviour
    {
        public bool _Used = false;
        public string LocalVarName = string.Empty;

        public bool Used
        {
            get { return Profile.LoadLocalVar<bool>(LocalVarName, "TrunkAHO"); }
            set { Profile.SaveLocalVar(LocalVarName, value, "TrunkAHO"); }
        }
    }
}
