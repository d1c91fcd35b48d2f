// Stand-in of TextMesh Pro's layout results (TMP_TextInfo and its per-line TMP_LineInfo).
namespace TMPro
{
    public class TMP_TextInfo
    {
        public TMP_LineInfo[] lineInfo = new TMP_LineInfo[0];
    }

    public struct TMP_LineInfo
    {
        /// <summary>Width of the line in local units.</summary>
        public float length;
    }
}
