using System.IO;

namespace ContentBuilder
{
    /// <summary>
    /// Silent sounds: 16-bit PCM, mono, 22050 Hz.
    /// </summary>
    static class Sounds
    {
        const int Rate = 22050;

        public static void Save(string path, float seconds)
        {
            int samples = (int)(Rate * seconds);
            XnbFile xnb = new XnbFile();
            xnb.WriteObject(XnbFile.SoundEffectReader, w =>
            {
                // WAVEFORMATEX: PCM, channels, rate, bytes per second, block align, bits, extra.
                w.Write(18);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(Rate);
                w.Write(Rate * 2);
                w.Write((short)2);
                w.Write((short)16);
                w.Write((short)0);
                w.Write(samples * 2);
                w.Write(new byte[samples * 2]);
                // Loop start and length (samples), duration (milliseconds).
                w.Write(0);
                w.Write(samples);
                w.Write((int)(seconds * 1000));
            });
            xnb.Save(path);
        }
    }
}
