// A parameter of an ActionList, handed to the actions' editor GUI (ShowGUI, editor builds only).
namespace AC
{
    [System.Serializable]
    public class ActionParameter
    {
    }
}
