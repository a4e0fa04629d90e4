// Stand-in for TextMeshPro's TMP_FontAsset (TMPro): a font asset referred to by name.
namespace TMPro
{
    public class TMP_FontAsset : UnityEngine.ScriptableObject
    {
    }
}
