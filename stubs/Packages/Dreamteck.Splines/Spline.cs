// Stand-in for Dreamteck Splines' Spline: the directions of travel along a spline.
namespace Dreamteck.Splines
{
    public class Spline
    {
        public enum Direction
        {
            Forward = 1,
            Backward = -1
        }
    }
}
