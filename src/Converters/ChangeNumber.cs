/*
 * Turns an integer count and the resource format string given as the converter parameter into
 * display text, using the plural resource when the count exceeds one; converting back is not
 * supported.
 */
using System;
using System.Windows.Data;
using Res = Evvinor.Locale.Resources.Res;

namespace Evvinor.Plugin.Podcast.Converters
{
    public class ChangeNumber : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int and the parameter a string, or these casts
            // throw.
            int num = (int)value;
            string topic = (string)parameter;

            // Counts of 0 or 1, and unmatched parameters, keep the given format.
            if (num > 1)
            {
                if (topic == Res.MNU_PodcastNumEpisod1)
                {
                    topic = Res.MNU_PodcastNumEpisod1_Multi;
                }
                else if (topic == Res.MNU_NewEpisodNum)
                {
                    topic = Res.MNU_NewEpisodNum_Multi;
                }
                else if (topic == Res.MNU_WaitingEpisodNum)
                {
                    topic = Res.MNU_WaitingEpisodNum_Multi;
                }
                else if (topic == Res.MNU_PodcastNum)
                {
                    topic = Res.MNU_PodcastNum_Multi;
                }
            }
            // For example, count 3 with MNU_PodcastNum is formatted through MNU_PodcastNum_Multi
            // with "3".
            return string.Format(topic, num.ToString());
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
