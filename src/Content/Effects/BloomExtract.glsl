// BloomExtract: the first pass of the XNA "Bloom Postprocess" sample. It keeps only the parts
// of the scene brighter than BloomThreshold. Drawn through SpriteBatch, which supplies the
// vertex shader and puts the drawn texture on slot 0.
//
// technique BloomExtract
// pass Pass1
//
// param float BloomThreshold
// param texture Texture
//
// sampler TextureSampler Texture 0

//-- pixel
// The texture coordinate from SpriteBatch's vertex shader.
varying vec4 vTexCoord0;

void main()
{
    vec4 c = texture2D(TextureSampler, vTexCoord0.xy);
    gl_FragColor = clamp((c - BloomThreshold) / (1.0 - BloomThreshold), 0.0, 1.0);
}
