/*
 * Holds the values of the world-bending, fogged shader that all track and scenery materials share,
 * and pushes each one to the shader's global properties when it is set: fog colour, fog start and
 * fade distances, and the horizontal and vertical bend of the world.
 */
using UnityEngine;

public class GlobalBendShader : MonoSingleton<GlobalBendShader>
{
    [SerializeField]
    private float m_horizontalOffset;

    [SerializeField]
    private float m_verticalOffset;

    [SerializeField]
    private Color m_fogColour = Color.white;

    [SerializeField]
    private float m_fogStartDistance = 60.0f;

    [SerializeField]
    private float m_fogFadeDistance = 140.0f;

    public float HorizontalOffset
    {
        get { return m_horizontalOffset; }
    }

    public float VerticalOffset
    {
        get { return m_verticalOffset; }
    }

    public Color FogColour
    {
        set
        {
            m_fogColour = value;
            Shader.SetGlobalColor("_FogColour", value);
        }
    }

    public float FogStartDistance
    {
        get { return m_fogStartDistance; }
        set
        {
            m_fogStartDistance = value;
            Shader.SetGlobalFloat("_FogStartDistance", value);
        }
    }

    public float FogFadeDistance
    {
        get { return m_fogFadeDistance; }
        set
        {
            m_fogFadeDistance = value;
            Shader.SetGlobalFloat("_FogFadeDistance", value);
        }
    }

    private void Start()
    {
        Shader.SetGlobalFloat("_HorizontalOffset", m_horizontalOffset);
        Shader.SetGlobalFloat("_VerticalOffset", m_verticalOffset);
        FogColour = m_fogColour;
        FogStartDistance = m_fogStartDistance;
        FogFadeDistance = m_fogFadeDistance;
    }
}
