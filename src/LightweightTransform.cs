/*
 * A serializable value type that stores a world position and rotation without owning a Transform.
 * It can copy them from a Transform, blend or step them towards a target, and write them back with
 * ApplyTo.
 */
using UnityEngine;

/// <summary>
/// Being a struct, it is copied on assignment. SmoothTowards therefore changes only the variable it
/// is called on, and a copy read through a property will not keep the change.
/// </summary>
[System.Serializable]
public struct LightweightTransform
{
    [SerializeField]
    private Vector3 m_location;
    [SerializeField]
    private Quaternion m_orientation;
    
    /// <summary>
    /// Reads the world-space position and rotation, not the local ones.
    /// </summary>
    public LightweightTransform( Transform fromTransform ) : this()
    {
        Location = fromTransform.position;
        Orientation = fromTransform.rotation;
    }
    
    public LightweightTransform( Vector3 pos, Quaternion rot ) : this()
    {
        Location = pos;
        Orientation = rot;
    }    
    
        
    public Vector3 Location
    {
        get
        { return m_location; }
        set
        { m_location = value; }
    }
    
    public Quaternion Orientation
    {
        get
        { return m_orientation; }
        set
        { m_orientation = value; }
    }
    
    /// <summary>
    /// These axis properties are the unit axes rotated by Orientation. For the identity rotation,
    /// Forwards is (0,0,1).
    /// </summary>
    public Vector3 Forwards
    {
        get
        { return Orientation * Vector3.forward; }
    }

    public Vector3 Right
    {
        get
        { return Orientation * Vector3.right; }
    }
    
    public Vector3 Up
    {
        get
        { return Orientation * Vector3.up; }
    }    
    
    /// <summary>
    /// Position is blended linearly. Rotation uses Quaternion.Lerp, which normalises its result;
    /// factor 0.5 gives the midpoint of both.
    /// </summary>
    public static LightweightTransform Lerp(LightweightTransform from, LightweightTransform to, float factor)
    {
        return new LightweightTransform(Vector3.Lerp(from.Location, to.Location, factor), Quaternion.Lerp(from.Orientation, to.Orientation, factor));
    }
    
    /// <summary>
    /// maxPositionBlend is a distance step, not a fraction. With Location (0,0,0), target (0,0,10)
    /// and step 2, the result is (0,0,2), and the move never overshoots. maxRotation is in degrees.
    /// </summary>
    public void SmoothTowards(LightweightTransform target, float maxPositionBlend, float maxRotation, bool snapRotation)
    {
        Location = Vector3.MoveTowards( Location, target.Location, maxPositionBlend );
        
        // snapRotation takes priority over maxRotation. When maxRotation is zero or negative and
        // there is no snap, the rotation is left unchanged.
        if( snapRotation )
            Orientation = target.Orientation;
        else
        if (maxRotation > 0f)
            Orientation = Quaternion.RotateTowards( Orientation, target.Orientation, maxRotation );
    }
    
    /// <summary>
    /// The stored values read as a transform's local ones; a LightweightTransform carries no scale.
    /// </summary>
    public Vector3 localPosition
    {
        get
        { return Location; }
    }

    public Quaternion localRotation
    {
        get
        { return Orientation; }
    }

    public Vector3 localScale
    {
        get
        { return Vector3.one; }
    }

    public static bool IsValidFloat( float f )
    {
        return !float.IsNaN( f ) && !float.IsInfinity( f );
    }

    public void ApplyTo( Transform t )
    {
        t.position = Location;
        t.rotation = Orientation;
    }
}
