namespace BraraTia.SoundFoundation.Codecs
{
    /// <summary>
    /// Base of the encoders: turns wave streams into one CodecOutput per encoded channel or stream.
    /// </summary>
    internal abstract class BraraTiaWaveEncoder
    {
        public abstract CodecOutput[] Run(params WaveStream[] waveStreams);
    }
}
