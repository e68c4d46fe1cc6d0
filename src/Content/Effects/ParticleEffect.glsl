// ParticleEffect: the GPU particle animation of the XNA "Particles 3D" sample. Every particle
// is a quad of four ParticleVertex corners; the vertex shader moves, rotates, grows and fades
// it from its birth time, velocity and random values, and turns it to face the camera.
//
// technique Particles
// pass P0
//
// param float4x4 View
// param float4x4 Projection
// param float2 ViewportScale
// param float CurrentTime
// param float Duration
// param float DurationRandomness
// param float3 Gravity
// param float EndVelocity
// param float4 MinColor
// param float4 MaxColor
// param float2 RotateSpeed
// param float2 StartSize
// param float2 EndSize
// param texture Texture
//
// sampler TextureSampler Texture 0
//
// attribute inCorner POSITION0
// attribute inPosition POSITION1
// attribute inVelocity NORMAL0
// attribute inRandom COLOR0
// attribute inTime TEXCOORD0

//-- vertex
varying vec4 vColor;
varying vec2 vTexCoord;

// Where the particle is at this age: its velocity eases from the start speed to
// EndVelocity times it over the particle's life, and gravity pulls it along.
vec4 ComputeParticlePosition(vec3 position, vec3 velocity, float age, float normalizedAge)
{
    float startVelocity = length(velocity);
    float endVelocity = startVelocity * EndVelocity;
    float velocityIntegral = startVelocity * normalizedAge +
                             (endVelocity - startVelocity) * normalizedAge * normalizedAge / 2.0;
    if (startVelocity > 0.0)
        position += normalize(velocity) * velocityIntegral * Duration;
    position += Gravity * age * normalizedAge;
    return vec4(position, 1.0) * View * Projection;
}

// The size in screen space: from StartSize to EndSize, scaled by the projection.
float ComputeParticleSize(float randomValue, float normalizedAge)
{
    float startSize = mix(StartSize.x, StartSize.y, randomValue);
    float endSize = mix(EndSize.x, EndSize.y, randomValue);
    float size = mix(startSize, endSize, normalizedAge);
    return size * Projection[1][1];
}

// A colour between MinColor and MaxColor that fades in quickly and out slowly.
vec4 ComputeParticleColor(float randomValue, float normalizedAge)
{
    vec4 color = mix(MinColor, MaxColor, randomValue);
    color.a *= normalizedAge * (1.0 - normalizedAge) * (1.0 - normalizedAge) * 6.7;
    return color;
}

// The corner offset turned by the particle's rotation at this age.
vec2 RotateCorner(vec2 corner, float randomValue, float age)
{
    float rotateSpeed = mix(RotateSpeed.x, RotateSpeed.y, randomValue);
    float rotation = rotateSpeed * age;
    float c = cos(rotation);
    float s = sin(rotation);
    return vec2(corner.x * c + corner.y * s, -corner.x * s + corner.y * c);
}

void main()
{
    float age = CurrentTime - inTime.x;
    age *= 1.0 + inRandom.x * DurationRandomness;
    float normalizedAge = clamp(age / Duration, 0.0, 1.0);

    gl_Position = ComputeParticlePosition(inPosition.xyz, inVelocity.xyz, age, normalizedAge);
    float size = ComputeParticleSize(inRandom.y, normalizedAge);
    gl_Position.xy += RotateCorner(inCorner.xy, inRandom.z, age) * size * ViewportScale;

    vColor = ComputeParticleColor(inRandom.w, normalizedAge);
    vTexCoord = (inCorner.xy + 1.0) / 2.0;

    gl_Position.y = gl_Position.y * posFixup.y;
    gl_Position.xy += posFixup.zw * gl_Position.ww;
    gl_Position.z = gl_Position.z * 2.0 - gl_Position.w;
}

//-- pixel
varying vec4 vColor;
varying vec2 vTexCoord;

void main()
{
    gl_FragColor = texture2D(TextureSampler, vTexCoord) * vColor;
}
