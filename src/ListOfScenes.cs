/*
 * Inspector-held list of scene names; the component has no behaviour.
 */
using UnityEngine;

public class ListOfScenes : MonoBehaviour
{
    public string[] scenes;
}
