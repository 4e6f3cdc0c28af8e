/*
 * Talks to the game's web server through coroutines that the caller must run. It sends GET
 * requests for the version and for the news with their images, and POSTs course results and
 * statistics as JSON. GetVersion and GetNews report through onSuccess or onFailure and log a
 * warning on failure, while the POSTs only log. The private DTO classes mirror the JSON keys, and
 * each request is disposed by its using block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public static class GameServer
{
    /// <summary>
    /// The address of the game's web server, without a trailing slash.
    /// Read from the GAME_SERVER_URL environment variable when it is set.
    /// </summary>
    public static string Url = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://localhost:5080";

    /// <summary>
    /// JsonUtility maps public fields by name, so these field names must match the JSON keys. The
    /// news list is wrapped in an object because JsonUtility cannot parse a top-level array.
    /// </summary>
    [Serializable]
    private class NewsListDTO
    {
        public NewsDTO[] news;
    }

    [Serializable]
    private class CourseResultDTO
    {
        public string map;
        public string userId;
        public string playerName;
        public double time;
        public double penalty;
        public float maxSpeed;
        public bool disqualified;
        public int rank;
        public int points;
    }

    [Serializable]
    private class StatisticsDTO
    {
        public string platform;
        public string version;
    }

    public static IEnumerator GetVersion(Action<VersionDTO> onSuccess, Action onFailure)
    {
        using (UnityWebRequest request = UnityWebRequest.Get(Url + "/version"))
        {
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogWarning("GameServer: Could not get the latest version: " + request.error);
                onFailure?.Invoke();
                yield break;
            }

            // Keys missing from the reply leave the DTO fields at their defaults, so name stays
            // null.
            onSuccess?.Invoke(JsonUtility.FromJson<VersionDTO>(request.downloadHandler.text));
        }
    }

    /// <summary>
    /// Gets the news and then the image of each news, in the same order.
    /// </summary>
    public static IEnumerator GetNews(Action<NewsDTO[], List<Texture2D>> onSuccess, Action onFailure)
    {
        NewsDTO[] news;
        using (UnityWebRequest request = UnityWebRequest.Get(Url + "/news"))
        {
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogWarning("GameServer: Could not get the news: " + request.error);
                onFailure?.Invoke();
                yield break;
            }

            // The array is kept outside the using block, so this request is disposed before any
            // image is fetched.
            news = JsonUtility.FromJson<NewsListDTO>(request.downloadHandler.text).news;
        }

        List<Texture2D> images = new List<Texture2D>();
        // Images are fetched one at a time, so images[i] belongs to news[i]. One failed image
        // calls onFailure, drops the images already loaded, and onSuccess is not called.
        foreach (NewsDTO item in news)
        {
            // The image path is joined to Url with a slash, so image "img/a.png" is fetched from
            // Url + "/img/a.png".
            using (UnityWebRequest request = UnityWebRequestTexture.GetTexture(Url + "/" + item.image))
            {
                yield return request.SendWebRequest();

                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogWarning("GameServer: Could not get the news image " + item.image + ": " + request.error);
                    onFailure?.Invoke();
                    yield break;
                }

                images.Add(DownloadHandlerTexture.GetContent(request));
            }
        }

        onSuccess?.Invoke(news, images);
    }

    public static IEnumerator PostCourseResult(string mapUniqueName, PlayerResult result)
    {
        CourseResultDTO data = new CourseResultDTO
        {
            map = mapUniqueName,
            userId = result.UserID,
            playerName = result.PlayerName,
            time = result.Time,
            penalty = result.Penalty,
            maxSpeed = result.MaxSpeed,
            disqualified = result.Disqualified,
            rank = result.Rank,
            points = result.Points
        };

        // Failures are only logged inside Post, so the caller cannot tell whether the result
        // arrived.
        yield return Post("/results", JsonUtility.ToJson(data));
    }

    public static IEnumerator PostStatistics()
    {
        StatisticsDTO data = new StatisticsDTO
        {
            platform = Application.platform.ToString(),
            version = Application.version
        };

        yield return Post("/statistics", JsonUtility.ToJson(data));
    }

    private static IEnumerator Post(string path, string data)
    {
        using (UnityWebRequest request = UnityWebRequest.Post(Url + path, data))
        {
            request.SetRequestHeader("Content-Type", "application/json");
            // UnityWebRequest.Post with a string body form-encodes it, so the raw UTF-8 bytes
            // replace the upload handler and the JSON is sent unchanged.
            request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data));

            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                Debug.LogWarning("GameServer: Could not post to " + path + ": " + request.error);
                yield break;
            }

            Debug.Log("GameServer: Posted to " + path + ": " + data);
        }
    }
}
