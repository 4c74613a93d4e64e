// Stand-in for the WavUtility script: turns an AudioClip into a real 16-bit PCM WAV file image.
using System;
using System.IO;
using UnityEngine;

public static class WavUtility
{
    /// <summary>A 44-byte RIFF/WAVE header, then the clip's samples as little-endian Int16.</summary>
    public static byte[] FromAudioClip(AudioClip clip)
    {
        if (clip == null) throw new ArgumentNullException("clip");
        int channels = clip.channels;
        float[] samples = new float[clip.samples * channels];
        clip.GetData(samples, 0);

        int dataSize = samples.Length * 2;
        using (MemoryStream stream = new MemoryStream(44 + dataSize))
        using (BinaryWriter w = new BinaryWriter(stream))
        {
            w.Write(new[] { 'R', 'I', 'F', 'F' });
            w.Write(36 + dataSize);
            w.Write(new[] { 'W', 'A', 'V', 'E' });
            w.Write(new[] { 'f', 'm', 't', ' ' });
            w.Write(16);                                // fmt chunk size
            w.Write((short)1);                          // PCM
            w.Write((short)channels);
            w.Write(clip.frequency);                    // sample rate
            w.Write(clip.frequency * channels * 2);     // byte rate
            w.Write((short)(channels * 2));             // block align
            w.Write((short)16);                         // bits per sample
            w.Write(new[] { 'd', 'a', 't', 'a' });
            w.Write(dataSize);
            foreach (float s in samples)
            {
                float c = s > 1f ? 1f : (s < -1f ? -1f : s);
                w.Write((short)(c * short.MaxValue));
            }
            w.Flush();
            return stream.ToArray();
        }
    }
}
