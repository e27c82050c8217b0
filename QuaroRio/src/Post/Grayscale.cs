/*
 * Blends the camera image toward grey by an intensity between 0 and 1; at 0 the shader is skipped
 * and the image is copied unchanged.
 */
using UnityEngine;
using DG.Tweening;

namespace QuaroRio.Post
{
    [ExecuteInEditMode]
    public class Grayscale : MonoBehaviour
    {
        [Header("Post processing settings")]
        [Range(0, 1)] public float intensity;

        protected Material material;

        protected void Awake()
        {
            material = new Material(Shader.Find("QuaroRio/PostProcessing/Grayscale"));
        }
        protected void OnDestroy()
        {
            DestroyImmediate(material);
        }
        protected void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (intensity == 0)
            {
                Graphics.Blit(source, destination);
                return;
            }

            material.SetFloat("intensity", intensity);
            Graphics.Blit(source, destination, material);
        }

        /// <summary>
        /// Tweens the field from its current value to the target over time seconds with DOTween,
        /// narrowing both doubles to float; the parameter shadows the field, hence this.intensity.
        /// </summary>
        public void Animate(double time, double intensity)
        {
            DOTween.To(x=> this.intensity = x, this.intensity, (float)intensity, (float)time);
        }
    }
}
