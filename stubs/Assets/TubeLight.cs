// Stand-in for TubeLight (area tube light asset): the light settings BeamConnector drives. Nothing is drawn.
using UnityEngine;

public class TubeLight : MonoBehaviour
{
    public float m_Length = 1f;
    public Color m_Color = Color.white;
    public float m_Range = 10f;
    public float GradientFactor = 1f;
}
