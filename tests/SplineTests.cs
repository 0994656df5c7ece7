/*
 * Builds a three knot straight spline on an offset GameObject and checks that the nearest point
 * search reports the knot, the segment parameter and the world position.
 */
using SonicDash.Splines;
using UnityEngine;
using Xunit;

public class SplineTests
{
    /// <summary>
    /// Each knot sits on the z axis with handles of a third of the 10 unit spacing on either side
    /// and a linear 129 entry table, so t is expected to grow evenly with z.
    /// </summary>
    private static LightWeightSpline.LightWeightKnot Knot(float z)
    {
        LightWeightSpline.LightWeightKnot knot = new LightWeightSpline.LightWeightKnot();
        float[] lut = new float[129];
        for (int i = 0; i < lut.Length; i++)
        {
            lut[i] = i / 128.0f;
        }
        knot.Initialise(Matrix4x4.TRS(new Vector3(0, 0, z), Quaternion.identity, Vector3.one), KnotTrackType.Type.Track, 10.0f, -Vector3.forward * (10.0f / 3.0f), Vector3.forward * (10.0f / 3.0f), lut);
        return knot;
    }

    [Fact]
    public void NearestPointOnAStraightSplineFollowsTheObjectsTransform()
    {
        Scene.Reset();
        GameObject piece = new GameObject("Piece", typeof(LightWeightSpline));
        piece.transform.position = new Vector3(5, 0, 0);
        LightWeightSpline spline = piece.GetComponent<LightWeightSpline>();
        Scene.Set(spline, "m_knots", new[] { Knot(0), Knot(10), Knot(20) });
        spline.RecalulatePositions();

        // The object is shifted by 5 on x, so (7, 1, 14) is expected to fall 4 units into the 10
        // unit segment from knot 1: t 0.4, at (5, 0, 14).
        BaseSpline.SplinePosition nearest = spline.FindNearestPointOnSpline(new Vector3(7, 1, 14));

        Assert.True(nearest.m_valid);
        Assert.Equal(1, nearest.m_knotIndex);
        Assert.Equal(0.4f, nearest.m_t, 2);
        Assert.True((nearest.m_position - new Vector3(5, 0, 14)).magnitude < 0.01f);
    }
}
