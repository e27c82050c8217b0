using UnityEngine;
using QuaroRio.Application.Misc;

namespace QuaroRio.Application.Entities
{
    /// <summary>
    /// Particle decoration meant to take the current hue from the control colour.
    /// </summary>
    public class PlateDecoration4 : Element
    {
        public ParticleSystem main;
        public ParticleSystem child;
        public PlateDecoration4() { }

        protected override void UpdateColor()
        {
            ParticleSystem.MainModule particle = main.main;
            // Hue is replaced while saturation and lightness of each particle start colour are
            // kept, and the colours are written back to the particle modules.
            ColorHSL c0 = ColorHSL.FromColor(particle.startColor.colorMin);
            ColorHSL c1 = ColorHSL.FromColor(particle.startColor.colorMax);
            ColorHSL color = ColorHSL.FromColor(controller.control.GetColor());
            c0.h = color.h;
            c1.h = color.h;
            particle.startColor = new ParticleSystem.MinMaxGradient(ColorHSL.ToColor(c0), ColorHSL.ToColor(c1));

            particle = child.main;
            ColorHSL c2 = ColorHSL.FromColor(particle.startColor.color);
            c2.h = color.h;
            particle.startColor = ColorHSL.ToColor(c2);
        }
    }
}
