/*
 * Runs a damped spring that trails the object's position and passes the lag to the material's bend
 * parameters, in edit mode as well. Each physics step adds stiffness times the gap to the
 * velocity, scales it by damping and moves the spring.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VertexSpring : MonoBehaviour
{
    [Range(0f, 1f)]
    public float stiffness = 0.1f;
    [Range(0f, 1f)]
    public float damping = 0.9f;

    private int _BendParams_Id;
    private int _GroundOffset_Id;

    private Material material;
    private Renderer renderer;
    private Vector3 springPosition;
    private Vector3 springVelocity;

    void OnEnable()
    {
        renderer = GetComponent<Renderer>();
        material = renderer.material;

        _BendParams_Id = Shader.PropertyToID("_BendParams");
        _GroundOffset_Id = Shader.PropertyToID("_GroundOffset");

        springPosition = transform.position;
    }

    void FixedUpdate()
    {
        Vector3 diff = transform.position - springPosition;
        springVelocity += (diff * stiffness);
        springVelocity *= damping;

        springPosition += springVelocity;
    }

    void Update()
    {
        // In edit mode FixedUpdate is not called, so the spring is stepped here.
        if (Application.isPlaying == false)
            FixedUpdate();

        var dir = springPosition - transform.position;

        Vector4 bendParams = dir;
        // W scales the bend by object height: extents.y = 2 gives 0.25, and very flat objects are
        // clamped to 5.
        bendParams.w = 0.5f / Mathf.Max(0.1f, renderer.bounds.extents.y);

        material.SetVector(_BendParams_Id, bendParams);
        material.SetFloat(_GroundOffset_Id, renderer.bounds.min.y);
    }
}
