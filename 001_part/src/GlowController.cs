/*
 * Draws every registered glow object into an offscreen texture in its own flat color, then blurs
 * that texture horizontally and then vertically, and finally blends the result over the camera
 * image. Glow objects add and remove themselves through the static RegisterObject and
 * DeregisterObject calls, which go to the single Instance. A command buffer is attached to the
 * camera once in Awake, and OnPreRender clears and refills it every frame from the current list.
 * OnRenderImage then runs the composite material with the current Intensity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Camera))]
public class GlowController : MonoBehaviour
{
    #region Variables
    [Range(0.0f, 10)]
    public float BlurSize = 1.01f;
    [Range(0, 10)]
    public float Intensity = 2.0f;

    public Color GlowColor = Color.white;
    public float FadeSpeed = 20f;

    //Cmd Buffer shit
    private CommandBuffer _commandBuffer;
    private Material _glowMat;
    private Material _blurMaterial;
    private Material _compositeMat;
    private static bool updated_since_last_render = true;

    /// <summary>
    /// Objects drawn on each rebuild, in list order; the Contains checks in Register and Deregister
    /// keep each object in it at most once.
    /// </summary>
    private readonly List<GlowObjectCmd> _registeredGlowableObjects = new List<GlowObjectCmd>();

    #endregion
    #region ReferenceVariablePropertyIDs

    /// <summary>
    /// Property IDs are computed once, so the rebuild that runs every frame does no string lookups.
    /// </summary>
    static readonly int PrePassRenderTexPid = Shader.PropertyToID("_GlowPrePassTex");
    static readonly int BlurPassRenderTexPid = Shader.PropertyToID("_GlowBlurredTex");
    static readonly int TempRenderTexPid = Shader.PropertyToID("_TempTex0");
    static readonly int BlurSizePid = Shader.PropertyToID("_BlurSize");
    static readonly int GlowColorPid = Shader.PropertyToID("_GlowColor");
    static readonly int IntensityPid = Shader.PropertyToID("_Intensity");
    #endregion
    #region Unity Callbacks & Functions

    private static GlowController _instance;

    public static GlowController Instance
    {
        get { return _instance; }
        private set
        {
            // Only the first assignment is kept, so the first GlowController to run Awake stays
            // the Instance. A later one still builds its own buffer, but registrations always go
            // to the first.
            if (!_instance)
            {
                _instance = value;
            }
        }
    }

    void Awake()
    {
        Instance = this;
        _glowMat = new Material(Shader.Find("Hidden/GlowCmdShader"));
        _blurMaterial = new Material(Shader.Find("Hidden/Blur"));
        //CUMMANDBUFFER INIT
        _commandBuffer = new CommandBuffer { name = "Glowing Objects Buffer" };
        // The buffer object stays attached for the camera's lifetime and runs before opaque image
        // effects; later rebuilds change its contents in place rather than replacing it.
        GetComponent<Camera>().AddCommandBuffer(CameraEvent.BeforeImageEffectsOpaque, _commandBuffer);
        _compositeMat = new Material(Shader.Find("Hidden/GlowComposite"));

    }

    public static void RegisterObject(GlowObjectCmd glowObj)
    {
        // If no controller has run Awake yet, the object is not added at all, so objects that
        // register before the controller exists are never drawn.
        if (Instance != null && !Instance._registeredGlowableObjects.Contains(glowObj))
        {
            Instance._registeredGlowableObjects.Add(glowObj);
        }
        updated_since_last_render = true;
    }

    public static void DeregisterObject(GlowObjectCmd glowObj)
    {
        if (Instance != null && Instance._registeredGlowableObjects.Contains(glowObj))
        {
            Instance._registeredGlowableObjects.Remove(glowObj);
        }
        updated_since_last_render = true;
    }

    void RebuildCommandBuffer()
    {
        // The buffer is refilled every frame, so without this Clear the commands would pile up and
        // each object would be drawn again on every frame.
        _commandBuffer.Clear();

        // Screen-sized target with a 24-bit depth buffer and 2 MSAA samples; clearing depth as
        // well as color makes glow meshes depth-test only against each other.
        _commandBuffer.GetTemporaryRT(PrePassRenderTexPid, Screen.width, Screen.height, 24, FilterMode.Bilinear, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default, 2);
        _commandBuffer.SetRenderTarget(PrePassRenderTexPid); // Rendertarget to be drawn to
        _commandBuffer.ClearRenderTarget(true, true, Color.clear); //Clear rendertarget //NOTE: true is what sets cleardepth to true!

        for (int i = 0; i < _registeredGlowableObjects.Count; i++)
        {
            GlowObjectCmd currentObj = _registeredGlowableObjects[i];
            // The color is recorded into the buffer just before this object's draws, so each
            // object's submeshes use its own CurrentColor as it was at rebuild time.
            _commandBuffer.SetGlobalColor(GlowColorPid, currentObj.CurrentColor); //Set Glow color to current color of the object

            foreach (var meshAndSubMeshCount in currentObj.SubMeshCountDict)
            {
                // The renderer check skips destroyed and disabled renderers but leaves them in the
                // dictionary.
                if (meshAndSubMeshCount.Key && meshAndSubMeshCount.Key.enabled)
                {
                    // One DrawRenderer per submesh index, from 0 up to the count stored in the
                    // dictionary.
                    for (int j = 0; j < meshAndSubMeshCount.Value; j++)
                    {
                        _commandBuffer.DrawRenderer(meshAndSubMeshCount.Key, _glowMat, j);
                    }
                }
            }
        }

        // blur the source texture
        _commandBuffer.GetTemporaryRT(BlurPassRenderTexPid, Screen.width, Screen.height, 24, FilterMode.Bilinear);
        _commandBuffer.GetTemporaryRT(TempRenderTexPid, Screen.width, Screen.height, 24, FilterMode.Bilinear);
        _commandBuffer.Blit(PrePassRenderTexPid, BlurPassRenderTexPid);
        // BlurSize is turned into UV units per axis: 1.01 at a width of 1920 gives about 0.00053,
        // roughly one pixel.
        var blurSize = new Vector2(BlurSize / Screen.width, BlurSize / Screen.height);
        _commandBuffer.SetGlobalVector(BlurSizePid, blurSize);
        // Horizontal pass goes into the temp texture and the vertical pass writes back, so the
        // finished blur ends up in _GlowBlurredTex.
        _commandBuffer.Blit(BlurPassRenderTexPid, TempRenderTexPid, _blurMaterial, 0); //Pass 0 (Horizontal blur)
        _commandBuffer.Blit(TempRenderTexPid, BlurPassRenderTexPid, _blurMaterial, 1); //Pass 1 (Vertical blur)

        _commandBuffer.ReleaseTemporaryRT(PrePassRenderTexPid);
        _commandBuffer.ReleaseTemporaryRT(BlurPassRenderTexPid);
        _commandBuffer.ReleaseTemporaryRT(TempRenderTexPid);
    }

    void OnPreRender() //updates command buffer rectangle size based on screen size.
    {
        // Rebuilding here picks up changes to screen size and to the registered list before each
        // render.
        RebuildCommandBuffer();
    }

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        // The value comes from the singleton rather than this component, so when there are several
        // controllers, all of them use the first one's Intensity.
        _compositeMat.SetFloat(IntensityPid, Instance.Intensity);
        Graphics.Blit(src, dst, _compositeMat, 0);
    }
    #endregion
}
