// Stand-in for the Evvinor host's shared player: plays nothing, but keeps what it would play and its state, and raises the events of its play, pause, stop, next and previous.
using System;
using System.Windows;
using System.Windows.Controls;
using Evvinor.Interface.Framework;
using Evvinor.Interface.MainUI;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.MediaData;
using Evvinor.Interface.Multimedia.MediaPlay;

namespace Evvinor.Host
{
    public class Player : IPlayerControl
    {
        private readonly IFileFormatManager fileFormatManager;
        private string source;
        private FrameworkElement videoScreenView;

        public Player(IFileFormatManager fileFormatManager)
        {
            this.fileFormatManager = fileFormatManager;
            Volume = 0.5;
            CurrentPlayState = PlayStates.Stopped;
        }

        public event Action<IMediaPlayControl> Played;

        public event Action<IMediaPlayControl> Paused;

        public event Action<IMediaPlayControl> Stopped;

        // This player has no play button and plays nothing to its end, so neither event is ever raised.
        public event Action<IMediaPlayControl> Ended { add { } remove { } }

        public event Action<IPlayListControl, string> NextItemPlayed;

        public event Action<IPlayListControl, string> PrevItemPlayed;

        public event Action PlayButtonClicked { add { } remove { } }

        public string Source
        {
            get { return source; }
            set
            {
                source = value;
                MediaType = string.IsNullOrEmpty(value) ? EMediaType.NONE : fileFormatManager.RetrieveFileMediaType(value);
            }
        }

        public PlaylistProviderBase PlayListProvider { get; set; }

        public PlayStates CurrentPlayState { get; private set; }

        public bool IsPlaying
        {
            get { return CurrentPlayState == PlayStates.Playing; }
        }

        public EMediaType MediaType { get; private set; }

        public PluginBase OwnerPlugin { get; set; }

        public string DisplayMessageMain { get; set; }

        public bool IsMute { get; set; }

        public double Volume { get; set; }

        // The host's video screen; it is never shown, as this player plays nothing.
        public FrameworkElement VideoScreenView
        {
            get
            {
                if (videoScreenView == null)
                {
                    videoScreenView = new Border { Visibility = Visibility.Collapsed };
                }
                return videoScreenView;
            }
        }

        public void Play()
        {
            if (string.IsNullOrEmpty(Source) && PlayListProvider != null)
            {
                Source = PlayListProvider.Current;
            }
            if (string.IsNullOrEmpty(Source))
            {
                return;
            }
            CurrentPlayState = PlayStates.Playing;
            Played?.Invoke(this);
        }

        public void Pause()
        {
            if (CurrentPlayState != PlayStates.Playing)
            {
                return;
            }
            CurrentPlayState = PlayStates.Paused;
            Paused?.Invoke(this);
        }

        public void Stop()
        {
            if (CurrentPlayState == PlayStates.Stopped)
            {
                return;
            }
            CurrentPlayState = PlayStates.Stopped;
            Stopped?.Invoke(this);
        }

        public void Close()
        {
            Stop();
        }

        public void PlayAt(int index)
        {
            if (PlayListProvider == null || index < 0 || index > PlayListProvider.LastIndex)
            {
                return;
            }
            PlayListProvider.CurrentIndex = index;
            Source = PlayListProvider.Current;
            Play();
        }

        public void PlayNext()
        {
            if (PlayListProvider == null || PlayListProvider.CurrentIndex >= PlayListProvider.LastIndex)
            {
                return;
            }
            PlayAt(PlayListProvider.CurrentIndex + 1);
            NextItemPlayed?.Invoke(this, Source);
        }

        public void PlayPrev()
        {
            if (PlayListProvider == null || PlayListProvider.CurrentIndex <= 0)
            {
                return;
            }
            PlayAt(PlayListProvider.CurrentIndex - 1);
            PrevItemPlayed?.Invoke(this, Source);
        }

        public void ResetMediaPlayControl()
        {
            CurrentPlayState = PlayStates.Stopped;
            DisplayMessageMain = string.Empty;
        }
    }
}
