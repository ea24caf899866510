using UnityEngine;

public static class AudioClipUtils
{
    /// <summary>
    /// Copies the first channel of originalClip into 0-based targetChannel of a new clip with
    /// amountOfChannels; the other channels stay silent. Returns null if reading or writing samples
    /// fails.
    /// </summary>
    public static AudioClip CreateSpeakerSpecificClip(this AudioClip originalClip, int amountOfChannels, int targetChannel)
    {
        AudioClip newClip = AudioClip.Create(originalClip.name, originalClip.samples, amountOfChannels, originalClip.frequency, false);
        float[] data = new float[originalClip.samples * amountOfChannels];
        float[] oldData = new float[originalClip.samples * originalClip.channels];

        if(originalClip.GetData(oldData, 0) == false) { return null; }

        int oldDataIndex = 0;

        // E.g. stereo source, 4 outputs, target 2: data[2]=oldData[0], data[6]=oldData[2].
        for(int i = targetChannel; i < data.Length; i += amountOfChannels)
        {
            data[i] = oldData[oldDataIndex];
            oldDataIndex += originalClip.channels;
        }

        if(newClip.SetData(data, 0) == false) { return null; }

        return newClip;
    }
}
