// Stands in for BEPUphysics's Material: bounciness and friction of an entity or the terrain.
// Pairs use the larger bounciness and the average friction.
namespace BEPUphysics.Materials
{
    public class Material
    {
        public float Bounciness { get; set; }
        public float StaticFriction { get; set; } = 0.8f;
        public float KineticFriction { get; set; } = 0.6f;
    }
}
