/*
 * Adds a bloom glow to a camera image. Shader pass 1 fills a quarter-size texture from the source.
 * Pass 2 then blurs it horizontally and vertically, twice over with extraBlur. Finally pass 0
 * draws the source with that texture bound as _Bloom. The two textures and the material are made
 * in Awake and released in OnDestroy.
 */
using UnityEngine;

namespace QuaroRio.Post
{
    [ExecuteInEditMode]
    public class Bloom : MonoBehaviour
    {
        [Header("Post processing settings")]
        [Range(0, 50)] public float intensity;
        [Range(0, 50)] public float threshhold;
        [Range(0, 50)] public float blur;
        public bool extraBlur;

        protected Material material;
        protected RenderTexture renderTexture1;
        protected RenderTexture renderTexture2;

        protected void Awake()
        {
            // Integer division, e.g. 1920x1080 gives 480x270; the size is fixed in Awake, so later
            // resolution changes keep the old size.
            renderTexture1 = new RenderTexture(Screen.width / 4, Screen.height / 4, 0);
            renderTexture2 = new RenderTexture(Screen.width / 4, Screen.height / 4, 0);
            // DontSave keeps these textures out of scene saving, since ExecuteInEditMode also runs
            // this component in the editor.
            renderTexture1.hideFlags = HideFlags.DontSave;
            renderTexture2.hideFlags = HideFlags.DontSave;

            material = new Material(Shader.Find("QuaroRio/PostProcessing/Bloom"));
        }
        protected void OnDestroy()
        {
            DestroyImmediate(renderTexture1);
            DestroyImmediate(renderTexture2);
            DestroyImmediate(material);
        }
        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (intensity == 0)
            {
                Graphics.Blit(source, destination);
                return;
            }
            
            // The w component scales intensity by threshold, e.g. threshold 0.5 and intensity 2
            // give w = 2 / 0.5 = 4.
            material.SetVector("_Parameter", new Vector4(0.0f, 0.0f, threshhold, intensity/(1.0f- threshhold)));

            float step_x = 1.0f / (source.width * 1.0f); 
            float step_y = 1.0f / (source.height * 1.0f);
            material.SetVector("_OffsetsA", new Vector4(1.5f * step_x, 1.5f * step_y, -1.5f * step_x, 1.5f * step_y));
            material.SetVector("_OffsetsB", new Vector4(-1.5f * step_x, -1.5f * step_y, 1.5f * step_x, -1.5f * step_y));
            Graphics.Blit(source, renderTexture2, material, 1);

            // Offsets are in source texels; multiplying by 4 matches the quarter-size texture, so
            // blur 1 steps about one texel of the small texture.
            step_x *= 4.0f * blur;
            step_y *= 4.0f * blur;
            material.SetVector("_OffsetsA", new Vector4(1.5f * step_x, 0.0f, -1.5f * step_x, 0.0f));
            material.SetVector("_OffsetsB", new Vector4(0.5f * step_x, 0.0f, -0.5f * step_x, 0.0f));
            // The blits alternate renderTexture2 → renderTexture1 → renderTexture2, so the result
            // always ends in renderTexture2, the texture bound as _Bloom below.
            Graphics.Blit(renderTexture2, renderTexture1, material, 2);
            material.SetVector("_OffsetsA", new Vector4(0.0f, 1.5f * step_y, 0.0f, -1.5f * step_y));
            material.SetVector("_OffsetsB", new Vector4(0.0f, 0.5f * step_y, 0.0f, -0.5f * step_y));
            Graphics.Blit(renderTexture1, renderTexture2, material, 2);
            if (extraBlur == true)
            {
                material.SetVector("_OffsetsA", new Vector4(1.5f * step_x, 0.0f, -1.5f * step_x, 0.0f));
                material.SetVector("_OffsetsB", new Vector4(0.5f * step_x, 0.0f, -0.5f * step_x, 0.0f));
                Graphics.Blit(renderTexture2, renderTexture1, material, 2);
                material.SetVector("_OffsetsA", new Vector4(0.0f, 1.5f * step_y, 0.0f, -1.5f * step_y));
                material.SetVector("_OffsetsB", new Vector4(0.0f, 0.5f * step_y, 0.0f, -0.5f * step_y));
                Graphics.Blit(renderTexture1, renderTexture2, material, 2);
            }

            material.SetTexture("_Bloom", renderTexture2);
            Graphics.Blit(source, destination, material, 0);
        }
    }
}
