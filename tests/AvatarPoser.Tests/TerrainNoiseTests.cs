using AvatarPoser;
using Xunit;

// One Game lives at a time and Game1 keeps its state in statics, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AvatarPoser.Tests
{
    public class TerrainNoiseTests
    {
        static double[] Sample(int seed)
        {
            TerrainNoise noise = new TerrainNoise(seed);
            double[] values = new double[64];
            for (int i = 0; i < values.Length; i++)
                values[i] = noise.PerlinNoise3D(i * 0.37, i * 0.71, i * 0.13);
            return values;
        }

        // Job 9: the same seed gives the same world, another seed another one.
        [Fact]
        public void SameSeedGivesSameNoiseAndAnotherSeedOther()
        {
            double[] first = Sample(648468234);
            double[] other = Sample(12345);
            double[] again = Sample(648468234);

            Assert.Equal(first, again);
            Assert.NotEqual(first, other);
        }
    }
}
