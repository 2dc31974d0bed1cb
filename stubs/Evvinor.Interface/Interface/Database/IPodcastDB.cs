// Stand-in for the Evvinor host's podcast database: its four tables, and local media files added as episodes.
using System.Collections.Generic;
using System.Data;

namespace Evvinor.Interface.Database
{
    public interface IPodcastDB
    {
        DataTable GroupsTable { get; }

        DataTable ChannelsTable { get; }

        DataTable PostsTable { get; }

        DataTable MediasTable { get; }

        bool AddItem(string filePath);

        bool AddItem(IEnumerable<string> filePaths);
    }
}
