/*
 * Declares a serializable ActionList subtype that adds no members.
 */
namespace AC
{
    [System.Serializable]
    public class Cutscene : ActionList {

    }
}
