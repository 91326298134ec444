/*
 * On Awake, copies each serialized entry's lightmap index and scale-offset onto its renderer, so
 * the renderers get those lightmap settings. Entries with a null renderer are skipped, and a null
 * or empty array does nothing.
 */
using UnityEngine;

public class PrefabLightmapData : MonoBehaviour
{
    [System.Serializable]
    struct RendererInfo
    {
        public Renderer renderer;
        public int lightmapIndex;
        public Vector4 lightmapOffsetScale;
    }

    [SerializeField]
    RendererInfo[] renderInfo;

    void Awake()
    {
        if (renderInfo == null || renderInfo.Length == 0)
            return;

        foreach (var i in renderInfo)
        {
            if (i.renderer == null)
                continue;

            i.renderer.lightmapIndex = i.lightmapIndex;
            i.renderer.lightmapScaleOffset = i.lightmapOffsetScale;
        }
    }

}
