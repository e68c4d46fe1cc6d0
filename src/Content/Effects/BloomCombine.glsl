// BloomCombine: the last pass of the XNA "Bloom Postprocess" sample. It adds the blurred
// bloom (the texture SpriteBatch draws, slot 0) onto the original scene (BaseTexture, slot 1),
// each with its own intensity and saturation, darkening the base where the bloom is bright so
// that nothing burns out.
//
// technique BloomCombine
// pass Pass1
//
// param float BloomIntensity
// param float BaseIntensity
// param float BloomSaturation
// param float BaseSaturation
// param texture Texture
// param texture BaseTexture
//
// sampler BloomSampler Texture 0
// sampler BaseSampler BaseTexture 1

//-- pixel
varying vec4 vTexCoord0;

// Moves a colour towards or away from its grey value.
vec4 AdjustSaturation(vec4 color, float saturation)
{
    float grey = dot(color.rgb, vec3(0.3, 0.59, 0.11));
    return mix(vec4(grey), color, saturation);
}

void main()
{
    vec4 bloom = texture2D(BloomSampler, vTexCoord0.xy);
    vec4 base = texture2D(BaseSampler, vTexCoord0.xy);

    bloom = AdjustSaturation(bloom, BloomSaturation) * BloomIntensity;
    base = AdjustSaturation(base, BaseSaturation) * BaseIntensity;

    base *= (1.0 - clamp(bloom, 0.0, 1.0));

    gl_FragColor = base + bloom;
}
