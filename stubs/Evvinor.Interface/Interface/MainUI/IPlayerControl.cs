// Stand-in for the Evvinor host's shared player: what it plays, its state, sound, owner and the events a plug-in hooks.
using System;
using System.Windows;
using Evvinor.Interface.Framework;
using Evvinor.Interface.Multimedia;
using Evvinor.Interface.Multimedia.MediaPlay;

namespace Evvinor.Interface.MainUI
{
    public interface IPlayerControl : IMediaPlayControl, IPlayListControl
    {
        event Action<IMediaPlayControl> Ended;

        event Action<IPlayListControl, string> NextItemPlayed;

        event Action<IPlayListControl, string> PrevItemPlayed;

        event Action PlayButtonClicked;

        PlayStates CurrentPlayState { get; }

        bool IsPlaying { get; }

        EMediaType MediaType { get; }

        PluginBase OwnerPlugin { get; set; }

        string DisplayMessageMain { get; set; }

        bool IsMute { get; set; }

        double Volume { get; set; }

        FrameworkElement VideoScreenView { get; }

        void Close();

        void ResetMediaPlayControl();
    }
}
