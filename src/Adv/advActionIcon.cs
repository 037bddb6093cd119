/*
 * Holds an icon name as an inspector field on a game object.
 */
using UnityEngine;

namespace Adv
{
    public class advActionIcon : MonoBehaviour
    {
        public string IconName;
    }
}
