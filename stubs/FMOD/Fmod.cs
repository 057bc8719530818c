// Stand-in for the FMOD low-level namespace (FMOD Studio 1.10 C# wrapper): result codes and 3D vectors.
namespace FMOD
{
    /// <summary>
    /// Only three of FMOD's codes; past OK, their numbers differ from FMOD's.
    /// </summary>
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
        ERR_INVALID_PARAM,
    }

    public struct VECTOR
    {
        public float x;
        public float y;
        public float z;
    }

    public struct ATTRIBUTES_3D
    {
        public VECTOR position;
        public VECTOR forward;
        public VECTOR up;
    }
}
