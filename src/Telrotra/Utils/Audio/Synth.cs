/*
 * Fills interleaved sample buffers with a sine wave and keeps the phase across calls, so
 * consecutive buffers join seamlessly.
 */
using UnityEngine;
using System;

namespace Telrotra.Utils.Audio
{
    public class Synth
    {
        double outputSampleRate;
        double phase;
        public Synth()
        {
            outputSampleRate = AudioSettings.outputSampleRate;
        }

        public void Sine(ref float[] data, int channels, double frequency, double gain)
        {
            var sampleRate = outputSampleRate;
            // Radians per frame; for example, 440 Hz at 48000 Hz is about 0.0576.
            var increment = frequency * 2 * Math.PI / sampleRate;

            // Steps one frame at a time and writes only channel 0, plus channel 1 when stereo.
            for (int i = 0; i < data.Length; i += channels)
            {
                phase += increment;
                data[i] = (float)(gain * Math.Sin(phase));
                // copy to the second channel
                if (channels == 2)
                {
                    data[i + 1] = data[i];
                }
                if (phase > (Math.PI * 2))
                {
                    phase -= Math.PI * 2;
                }
            }
        }
    }
}
