// Stand-in for the Input System's InputBinding: a control path bound to an action, or a composite and its parts.
namespace UnityEngine.InputSystem
{
    internal struct InputBinding
    {
        public string name { get; set; }
        public string path { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }
    }
}
