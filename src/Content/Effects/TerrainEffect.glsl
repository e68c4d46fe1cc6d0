// TerrainEffect: the trees' hardware instancing effect (after the XNA "InstancedModel" sample):
// each instance's world matrix arrives as four rows in BLENDWEIGHT0-3 of a second vertex
// stream, and each vertex is textured, lit by one directional light plus ambient, and fogged
// by its distance from the camera.
//
// technique HardwareInstancing
// pass Pass1
//
// param float4x4 World
// param float4x4 View
// param float4x4 Projection
// param float3 CameraPosition
// param float FogEnabled
// param float4 FogColor
// param float FogStart
// param float FogEnd
// param float3 LightDirection
// param float3 AmbientLight
// param float3 DiffuseLight
// param texture Texture
//
// sampler TextureSampler Texture 0
//
// attribute inPosition POSITION0
// attribute inNormal NORMAL0
// attribute inTexCoord TEXCOORD0
// attribute inInstance0 BLENDWEIGHT0
// attribute inInstance1 BLENDWEIGHT1
// attribute inInstance2 BLENDWEIGHT2
// attribute inInstance3 BLENDWEIGHT3

//-- vertex
varying vec4 vColor;
varying vec2 vTexCoord;
varying float vFog;

void main()
{
    // The rows of the instance matrix become the columns of this mat4, so `instance * p` is
    // XNA's `p * instanceTransform`.
    mat4 instance = mat4(inInstance0, inInstance1, inInstance2, inInstance3);

    vec4 worldPosition = instance * (vec4(inPosition.xyz, 1.0) * World);
    gl_Position = worldPosition * View * Projection;

    vec3 worldNormal = normalize((instance * (vec4(inNormal.xyz, 0.0) * World)).xyz);
    float diffuseAmount = max(-dot(worldNormal, LightDirection), 0.0);
    vec3 lightingResult = clamp(diffuseAmount * DiffuseLight + AmbientLight, 0.0, 1.0);
    vColor = vec4(lightingResult, 1.0);

    vTexCoord = inTexCoord.xy;

    float cameraDistance = length(worldPosition.xyz - CameraPosition);
    vFog = clamp((cameraDistance - FogStart) / (FogEnd - FogStart), 0.0, 1.0) * FogEnabled;

    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}

//-- pixel
varying vec4 vColor;
varying vec2 vTexCoord;
varying float vFog;

void main()
{
    vec4 color = texture2D(TextureSampler, vTexCoord) * vColor;
    color.rgb = mix(color.rgb, FogColor.rgb, vFog);
    gl_FragColor = color;
}
