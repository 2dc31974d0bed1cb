/*
 * Base for every command payload shown. Each subclass sets CommandName in its constructor so a
 * receiver can switch on it. Result, ResultString and TemporaryArgument are shared slots, and
 * ResultCalled lets a sender subscribe for a reply.
 */
#region Namespace
using System;

using Evvinor.Plugin.Podcast.ViewModel;
#endregion

namespace Evvinor.Plugin.Podcast.Commands
{
	public class PodcastCommandArgs
    {
        private event Action<PodcastCommandArgs> _ResultCalled;
        public event Action<PodcastCommandArgs> ResultCalled
        {
            add { _ResultCalled += value; }
            remove { _ResultCalled -= value; }
        }
        /// <summary>
        /// Runs any subscribed handlers synchronously, in subscription order, passing the given
        /// args, which need not be this instance. The null check skips the call when nobody has
        /// subscribed.
        /// </summary>
        public void CallResult(PodcastCommandArgs args)
        {
            if (_ResultCalled != null)
            { 
                _ResultCalled(args); 
            }
        }
        public PodcastCommandName CommandName
        {
            get;
            set;
        }
        public CommandResult Result { get; set; }//커맨드 실행후 결과받을것
        public string ResultString{ get; set; }//커맨드 실행후 결과받을것에 대한 스트링값.
        public object TemporaryArgument { get; set; }// 커맨드 실행을 위한 임시 값.
    }
}
