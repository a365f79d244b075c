namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// An audio setup bound to one context (an actor, a screen) that plays through its own pool
    /// of channels. AudioService updates it every frame and cleans it up once it reports
    /// ReadyForCleanup.
    /// </summary>
    public interface IAudioImpl
    {
        ChanneledAudio ChanneledAudio { get; }
        bool ReadyForCleanup { get; }

        void Init(ChanneledAudio channeledAudio, object context);
        void Update();
        void OnCleanup();
    }
}
