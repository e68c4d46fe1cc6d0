using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace AvatarPoser
{
    /// <summary>
    /// Class holds all the settings used to tweak the bloom effect brightness
    /// and color saturation. The Bloom class provides several ready-made sets
    /// of preset values, but you can get even more control over the blooming
    /// look by creating your own BloomSettings instance and specifying your own
    /// unique set of parameters.
    /// </summary>
	public class BloomSettings
	{
        // Name of the preset, for display to the user.
        public string Name;
        
        // Controls how bright a pixel needs to be before it will bloom.
        // Zero makes everything bloom equally, while higher values select
        // only brighter colors. Somewhere between 0.25 and 0.5 is good.
        public float BloomThreshold;


        // Controls how much blurring is applied to the bloom image.
        // The typical range is from 1 up to 10 or so.
        public float BlurAmount;


        // Controls the amount of the bloom and base images that
        // will be mixed into the final scene. Range 0 to 1.
        public float BloomIntensity;
        /// <summary>
        /// Base-image counterpart of BloomIntensity; the pause presets set it to 0, leaving only
        /// the bloom image in the final scene.
        /// </summary>
        public float BaseIntensity;


        // Independently control the color saturation of the bloom and
        // base images. Zero is totally desaturated, 1.0 leaves saturation
        // unchanged, while higher values increase the saturation level.
        public float BloomSaturation;
        /// <summary>
        /// Every preset keeps this at 1; only BloomSaturation varies, dropping to 0.3 for the pause
        /// presets.
        /// </summary>
        public float BaseSaturation;

        /// <summary>
        /// Parameters match the fields in declaration order, and the preset table passes them by
        /// position, so reordering parameters silently changes every preset.
        /// </summary>
        public BloomSettings(string name, float bloomThreshold, float blurAmount,
                             float bloomIntensity, float baseIntensity,
                             float bloomSaturation, float baseSaturation)
        {
            Name = name;
            BloomThreshold = bloomThreshold;
            BlurAmount = blurAmount;
            BloomIntensity = bloomIntensity;
            BaseIntensity = baseIntensity;
            BloomSaturation = bloomSaturation;
            BaseSaturation = baseSaturation;
        }

        // Table of preset bloom settings, used by the sample program.
        public static BloomSettings[] PresetSettings = 
        {
            new BloomSettings("sky1",    0.7f, 4, .5f, 1, 1f, 1),
            new BloomSettings("sky2",    0.5f, 3, .5f, 1, 1f, 1),
            new BloomSettings("sky3",    0.8f, 3, .7f, 1, 1f, 1),
            new BloomSettings("sky4",    0.8f, 4, .8f, 1, 1f, 1),
            new BloomSettings("sky5",    0.7f, 5,  1f, 1, 1f, 1),
            new BloomSettings("sky6",    0.6f, 4,  1, 1, 1f, 1f),
            new BloomSettings("sky7",    0.4f, 3,  1, 1, 1f, 1f),
            new BloomSettings("sky8",    0.7f, 4,1.2f, 1, 1f, 1f),
            new BloomSettings("sky9",    0.5f, 7,1.1f, 1, 1f, 1f),
            new BloomSettings("sky10",    0.4f, 7,1.4f, 1, 1f, 1f),
            new BloomSettings("sbs",     0.8f, 3,  1, 1, 1f, 1f),
            new BloomSettings("bepu",    0.7f, 8,.2f, 1, 1f, 1f),
            new BloomSettings("menu",    0.7f, 5,.8f, 1, 1f, 1f),
            new BloomSettings("pausefade",    0.7f, 10,1, 0, .3f, 1f),
            new BloomSettings("pausedest",    0.7f, 10,1, 0, .3f, 1f),
        };
	}
}
