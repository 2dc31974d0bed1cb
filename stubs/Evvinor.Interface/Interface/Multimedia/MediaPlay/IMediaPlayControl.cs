// Stand-in for the Evvinor host's control of one medium: its source, play, pause, stop and their events.
using System;

namespace Evvinor.Interface.Multimedia.MediaPlay
{
    public interface IMediaPlayControl
    {
        event Action<IMediaPlayControl> Played;

        event Action<IMediaPlayControl> Paused;

        event Action<IMediaPlayControl> Stopped;

        string Source { get; set; }

        void Play();

        void Pause();

        void Stop();
    }
}
