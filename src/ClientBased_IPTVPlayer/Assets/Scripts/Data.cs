/*
 * Plain serializable records for accounts, server categories, series, EPG and recent watches. They
 * have no logic and keep their data in public fields. DataHandler writes these fields to JSON and
 * reads them back, and EPGDATA and programme also carry XML mapping attributes. The field names
 * are the keys the serializers match on, so renaming a field stops the saved or received data from
 * filling it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

// The player's data, named as the Xtream API's JSON keys where it comes from it.
[Serializable]
public class USERDATA
{
    public UserInfo user_info;
    public ServerInfo server_info;
}

[Serializable]
public class UserInfo
{
    /// <summary>
    /// All of these are kept as strings, including exp_date. Only auth is numeric.
    /// </summary>
    public string username, password, nickName, status, exp_date, message;
    public int auth;
}

[Serializable]
public class ServerInfo
{
    public string url, port, server_protocol;
}

[Serializable]
public class ServerAPIDATA
{
    public List<Categories> categories_LiveStream, categories_Movie, categories_SeriesStream;
    public List<AvailableChannel_Stream> available_channels_SeriesStream;
}

[Serializable]
public class Categories
{
    public string category_id, category_name;
}

[Serializable]
public class AvailableChannel
{
    public int stream_id;
    public string name, container_extension;
}

[Serializable]
public class AvailableChannel_Stream
{
    public int series_id;
    public string name, cover, plot;
}

[Serializable]
public class Episode
{
    public string id, title, container_extension;
}

[Serializable]
public class SeriesInfo
{
    /// <summary>
    /// Each key maps to its own list of episodes.
    /// </summary>
    public Dictionary<string, List<Episode>> episodes;
}

[Serializable]
public class Movie_INFO
{
}

[Serializable]
public class CATCHUPDATA
{
}

[Serializable]
public class programme
{
    /// <summary>
    /// Only channel, start and stop are read from attributes of the programme element. title and
    /// desc come from child elements.
    /// </summary>
    [XmlAttribute]
    public string channel, start, stop;
    public string title, desc;
}

[Serializable, XmlRoot("tv")]
public class EPGDATA
{
    /// <summary>
    /// Starts as an empty list, so an EPGDATA with no programme elements has an empty list rather
    /// than null.
    /// </summary>
    [XmlElement("programme")]
    public List<programme> epgProgramme = new List<programme>();
}

[Serializable]
public class FAVDATA
{
    /// <summary>
    /// Both lists start empty, so a new FAVDATA can be added to without a null check.
    /// </summary>
    public List<RecentWatchMovies> RecentWatchMovies = new List<RecentWatchMovies>();
    public List<RecentWatchEpisode> RecentWatchEpisode = new List<RecentWatchEpisode>();
}

[Serializable]
public class RecentWatchMovies
{
    public int MovieStreamid;
    public float Movietime;
}

[Serializable]
public class RecentWatchEpisode
{
    public int SeriesStreamid;
    public float Seriestime;
}
