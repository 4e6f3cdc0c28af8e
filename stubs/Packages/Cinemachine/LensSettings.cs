// Stand-in for Cinemachine's LensSettings: the lens values a virtual camera holds.
namespace Cinemachine
{
    public struct LensSettings
    {
        public float FieldOfView;
    }
}
