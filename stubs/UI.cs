// Stand-in for Unity's UI (UnityEngine.UI) and UnityEngine.Serialization: only what src/ uses.
namespace UnityEngine.UI
{
    public class Scrollbar : Component
    {
        float v;
        // held to 0..1, as Unity does
        public float value { get => v; set => v = Mathf.Clamp(value, 0, 1); }
    }

    public class RawImage : Component
    {
        public Texture texture;
    }
}

namespace UnityEngine.Serialization
{
    /// <summary>
    /// Drops the old name, which Unity keeps to load fields saved under it.
    /// </summary>
    public class FormerlySerializedAs : System.Attribute { public FormerlySerializedAs(string oldName) { } }
}
