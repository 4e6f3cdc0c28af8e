// Stand-in for Dreamteck Splines' SplineProjector: each frame, the sample of its spline closest to its object.
namespace Dreamteck.Splines
{
    public class SplineProjector : SplineTracer
    {
        private void Update()
        {
            if (spline != null)
            {
                _result = spline.Evaluate(spline.Project(transform.position));
            }
        }
    }
}
