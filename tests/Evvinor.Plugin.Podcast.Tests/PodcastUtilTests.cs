/*
 * Checks PodcastUtil's helpers. Feed dates given with a numeric offset or with a zone name convert
 * to the same instant. Byte counts are shown in B, KB, MB or GB. A URL-like title is turned into a
 * file name. An episode's file name takes a date suffix, plus a counter when a file of that name
 * already exists.
 */
using System;
using System.IO;
using Evvinor.Plugin.Podcast.Common;
using Xunit;

namespace Evvinor.Plugin.Podcast.Tests
{
    public class PodcastUtilTests
    {
        // A feed's date is read as the feed engine reads it and written back the way the DB helper stores it.
        private static string Stored(string rfcDate)
        {
            return PodcastUtil.GetGMTStringFromLocalDateTime(PodcastUtil.GetLocalDateTimeFromRFCString(rfcDate));
        }

        [Fact]
        public void FeedDatesGiveTheInstantOfTheirZone()
        {
            // 09:30 at +0530, less five and a half hours, is 04:00 GMT. 23:00 EST, five hours
            // behind GMT, is 04:00 the next day. 00:00 at -0400, plus four hours, is 04:00.
            Assert.Equal("Tue, 10 Jun 2003 04:00:00 GMT", Stored("Tue, 10 Jun 2003 09:30:00 +0530"));
            Assert.Equal("Tue, 10 Jun 2003 04:00:00 GMT", Stored("Mon, 09 Jun 2003 23:00:00 EST"));
            Assert.Equal("Tue, 10 Jun 2003 04:00:00 GMT", Stored("Tue, 10 Jun 2003 04:00:00 GMT"));
            Assert.Equal("Tue, 10 Jun 2003 04:00:00 GMT", Stored("Tue, 10 Jun 2003 00:00:00 -0400"));
        }

        [Fact]
        public void FileSizeIsShownInTheLargestUnitItExceeds()
        {
            Assert.Equal("500 B", PodcastUtil.GetFileSize(500));
            Assert.Equal("2 KB", PodcastUtil.GetFileSize(2048));
            // Units step by 1024, so 5 * 1024 * 1024 bytes is 5 MB. The L suffixes keep the GB
            // product, 3221225472, from overflowing int.
            Assert.Equal("5 MB", PodcastUtil.GetFileSize(5L * 1024 * 1024));
            Assert.Equal("3 GB", PodcastUtil.GetFileSize(3L * 1024 * 1024 * 1024));
        }

        [Fact]
        public void TitleBecomesAFileNameWithoutUnsafeCharacters()
        {
            // The scheme and its :// are dropped. Each of the characters : * ? " \ < > | / becomes
            // an underscore, and so do \r and \n, which is why the line break gives two.
            Assert.Equal("example.org_a_b_c_d_e_f_g_h_i_j__k",
                PodcastUtil.ConvertAvailableFileName("http://example.org/a:b*c?d\"e\\f<g>h|i/j\r\nk"));
        }

        [Fact]
        public void EpisodeFileNameCarriesTheDateAndANumberOnceTaken()
        {
            string folder;
            TestHost.Start(out folder);
            string title = Path.Combine(folder, "Episode 1");
            DateTime date = new DateTime(2026, 3, 7, 8, 0, 0, DateTimeKind.Local);

            string first = PodcastUtil.GetFileNameOfEpisode(title, date, ".mp3");
            // The date is added in parentheses as year_month_day, with two-digit month and day,
            // just before the extension.
            Assert.Equal(title + " (2026_03_07).mp3", first);
            File.WriteAllText(first, "");
            string second = PodcastUtil.GetFileNameOfEpisode(title, date, ".mp3");
            // Once that name exists on disk, a three-digit counter starting at _001 is added, and
            // it rises to _002 when _001 is taken as well.
            Assert.Equal(title + " (2026_03_07)_001.mp3", second);
            File.WriteAllText(second, "");
            Assert.Equal(title + " (2026_03_07)_002.mp3", PodcastUtil.GetFileNameOfEpisode(title, date, ".mp3"));
        }
    }
}
