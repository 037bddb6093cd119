// Stand-in for EasyEditor's [Inspector] attribute (Unity editor plug-in, not in the repo): only
// groups fields in the editor, so it holds the group name and nothing else.
namespace EasyEditor
{
    [System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
    public class InspectorAttribute : System.Attribute
    {
        public string group;
    }
}
