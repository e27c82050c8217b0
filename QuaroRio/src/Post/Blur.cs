/*
 * Blurs the camera image by passing three Inspector values to a shader and blitting through it; a
 * radius of 0 skips the shader and copies the image unchanged.
 */
using UnityEngine;

namespace QuaroRio.Post
{
    [ExecuteInEditMode]
    public class Blur : MonoBehaviour
    {
        [Header("Post processing settings")]
        [Range(0.0f, 1.0f)] public float horizontalStep;
        [Range(0.0f, 1.0f)] public float verticalStep;
        [Range(0.0f, 1.0f)] public float radius;

        protected Material material;
        protected void Awake()
        {
            material = new Material(Shader.Find("QuaroRio/PostProcessing/Blur"));
        }
        protected void OnDestroy()
        {
            DestroyImmediate(material);
        }
        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (radius == 0)
            {
                Graphics.Blit(source, destination);
                return;
            }

            // These property names must match the ones the shader declares, or the values do not
            // reach it.
            material.SetFloat("horizontalStep", horizontalStep);
            material.SetFloat("verticalStep", verticalStep);
            material.SetFloat("radius", radius);
            
            Graphics.Blit(source, destination, material);
        }
    }
}
