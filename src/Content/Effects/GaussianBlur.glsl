// GaussianBlur: the blur pass of the XNA "Bloom Postprocess" sample, run once horizontally
// and once vertically. Each pixel is the sum of 15 samples of the texture at SampleOffsets,
// weighted by SampleWeights. Drawn through SpriteBatch (its vertex shader, texture slot 0).
//
// technique GaussianBlur
// pass Pass1
//
// param float SampleWeights[15]
// param float2 SampleOffsets[15]
// param texture Texture
//
// sampler TextureSampler Texture 0

//-- pixel
varying vec4 vTexCoord0;

void main()
{
    vec4 c = vec4(0.0);
    for (int i = 0; i < 15; i++)
    {
        c += texture2D(TextureSampler, vTexCoord0.xy + SampleOffsets(i)) * SampleWeights(i);
    }
    gl_FragColor = c;
}
