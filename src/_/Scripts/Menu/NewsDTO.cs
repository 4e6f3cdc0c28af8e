using System;

[Serializable]
public class NewsDTO
{
    public string title;
    public string content;
    /// <summary>
    /// Path of the news image on the game server.
    /// </summary>
    public string image;

    public static NewsDTO CreateStaticNews(string title, string content)
    {
        return new NewsDTO
        {
            title = title,
            content = content
        };
    }
}
