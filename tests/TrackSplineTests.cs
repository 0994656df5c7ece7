/*
 * Tests that a three-knot spline moves an object through Pool by an animation curve and sends it
 * the end message, and that LightWeightSpline.FindRatio maps a Bezier parameter through a
 * segment's lookup table to a length ratio.
 */
using SonicDash.Splines;
using UnityEngine;
using Xunit;

public class TrackSplineTests
{
    private class Traveller : MonoBehaviour
    {
        public int Finished;

        /// <summary>
        /// Counts the end message by this name, so the test can check it arrives exactly once and
        /// not on later frames.
        /// </summary>
        private void SplinePoolTraversalFinished()
        {
            Finished++;
        }
    }

    [Fact]
    public void PoolMovesAnObjectAlongItsSplineByTheCurveAndTellsItAtTheEnd()
    {
        Scene.Reset();
        GameObject path = new GameObject("Path", typeof(Spline));
        for (int i = 0; i < 3; ++i)
        {
            GameObject knot = new GameObject("Knot" + i, typeof(Knot));
            knot.transform.SetParent(path.transform, false);
            knot.transform.localPosition = new Vector3(0, 0, 10 * i);
        }
        Traveller traveller = new GameObject("Traveller", typeof(Traveller)).GetComponent<Traveller>();

        // The curve is linear from 0 to 1, with slope 1 at both keys. The asserts expect the
        // middle (z 10) after 15 frames and the end (z 20), with one end message, after 31.
        Pool.Add(traveller.gameObject, path.GetComponent<Spline>(), new AnimationCurve(new Keyframe(0.0f, 0.0f, 1.0f, 1.0f), new Keyframe(1.0f, 1.0f, 1.0f, 1.0f)));
        EngineLoop.RunFrames(15);
        Assert.Equal(10.0f, traveller.transform.position.z, 1);
        Assert.Equal(0, traveller.Finished);
        EngineLoop.RunFrames(16);
        Assert.Equal(1, traveller.Finished);
        Assert.Equal(20.0f, traveller.transform.position.z, 3);

        // Once the object is told it has finished, the pool must leave it alone: moved back to the
        // origin, it stays there.
        traveller.transform.position = Vector3.zero;
        EngineLoop.RunFrames(5);
        Assert.Equal(Vector3.zero, traveller.transform.position);
    }

    // A segment whose table bunches the Bezier parameter at its start (entry n is (n/128)^2).
    [Theory]
    [InlineData(0.0f, 0.0f)]
    [InlineData(0.0001f, 1.0f / 128.0f)]
    [InlineData(0.25f, 0.5f)]
    [InlineData(0.3f, 70.0f / 128.0f)]
    [InlineData(0.999f, 127.0f / 128.0f)]
    [InlineData(1.0f, 1.0f)]
    public void FindRatioTurnsTheBezierParameterIntoTheLengthRatioThroughTheTable(float t, float ratio)
    {
        float[] lut = new float[Knot.numDiv + 1];
        for (int i = 0; i < lut.Length; ++i)
        {
            // The expected ratio is the index of the last entry not above t, divided by 128, with
            // no interpolation. For t 0.3, t times 16384 is 4915.2, which lies between 70² = 4900
            // and 71² = 5041, so the ratio is 70/128. For t 0.0001, 1.64 lies between 1 and 4,
            // giving 1/128.
            lut[i] = (i / 128.0f) * (i / 128.0f);
        }
        LightWeightSpline.LightWeightKnot knot = new LightWeightSpline.LightWeightKnot();
        knot.Initialise(Matrix4x4.TRS(Vector3.zero, Quaternion.identity, Vector3.one), KnotTrackType.Type.Track, 10.0f, Vector3.zero, Vector3.zero, lut);
        Scene.Reset();
        LightWeightSpline spline = new GameObject("Piece", typeof(LightWeightSpline)).GetComponent<LightWeightSpline>();
        // The same knot twice makes a spline of one segment, index 0. It is written into the
        // private m_knots field.
        Scene.Set(spline, "m_knots", new[] { knot, knot });

        Assert.Equal(ratio, spline.FindRatio(0, t), 5);
    }
}
