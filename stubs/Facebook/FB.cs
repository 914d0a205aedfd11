// Stand-in for the Facebook SDK for Unity (no network here): login as FACEBOOK_ACCOUNT; friends, scores, requests and feed posts in persistentDataPath/facebook.txt.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST
    }
}

/// <summary>What a call answers: Text (lines id|name|score), Texture for a picture, or Error.</summary>
public class FBResult
{
    public string Text = "";
    public string Error;
    public Texture2D Texture;
}

public delegate void FacebookDelegate(FBResult result);

public static class FB
{
    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";

    static FB()
    {
        Host.Resetting += () => { Logout(); IsInitialized = false; };
    }

    static string FriendsFile
    {
        get { return Path.Combine(Application.persistentDataPath, "facebook.txt"); }
    }

    public static void Init(Action onInitComplete)
    {
        IsInitialized = true;
        // The callback runs at once, before Init returns, and nothing is loaded; the Facebook SDK
        // calls it only after its own startup has finished.
        onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        string account = Environment.GetEnvironmentVariable("FACEBOOK_ACCOUNT");
        IsLoggedIn = !string.IsNullOrEmpty(account);
        UserId = IsLoggedIn ? account : "";
        callback(IsLoggedIn ? new FBResult { Text = UserId } : new FBResult { Error = "login failed: FACEBOOK_ACCOUNT is not set" });
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = "";
    }

    /// <summary>
    /// GET "/me" (the user's line), "/ID/picture" (Texture named after that person; "me" is the user),
    /// "/app/scores" (every line, the user's included); POST "/me/scores?score=N" (sets the user's score).
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback)
    {
        var result = new FBResult();
        List<string[]> people = People();
        string[] me = people.FirstOrDefault(p => p[0] == UserId) ?? new[] { UserId, UserId, "0" };
        if (!IsLoggedIn)
            result.Error = "not logged in";
        else if (query == "/me")
            result.Text = string.Join("|", me);
        else if (query == "/app/scores")
            result.Text = string.Join("\n", people.Select(p => string.Join("|", p)));
        else if (query.StartsWith("/me/scores?score=") && method == Facebook.HttpMethod.POST)
        {
            me[2] = long.Parse(query.Substring(17)).ToString();
            List<string> lines = File.Exists(FriendsFile) ? File.ReadAllLines(FriendsFile).ToList() : new List<string>();
            int own = lines.FindIndex(l => l.StartsWith(UserId + "|") && Parse(l) != null);
            if (own < 0)
                lines.Add(string.Join("|", me));
            else
                lines[own] = string.Join("|", me);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FriendsFile, lines);
            result.Text = "true";
        }
        else if (query.EndsWith("/picture"))
        {
            string id = query.Substring(1, query.Length - 9);
            string[] person = id == "me" ? me : people.FirstOrDefault(p => p[0] == id);
            if (person == null)
                result.Error = "no such person: " + id;
            else
                result.Texture = new Texture2D(50, 50) { name = person[1] };
        }
        else
            result.Error = "unknown query: " + query;
        callback(result);
    }

    /// <summary>A game request to the friends named by id; to null (the friend selector) sends it to every friend.</summary>
    public static void AppRequest(string message, string[] to, string title, FacebookDelegate callback)
    {
        if (to == null)
            to = People().Select(p => p[0]).Where(id => id != UserId).ToArray();
        Post("request", title + ": " + message + " to " + string.Join(", ", to), callback);
    }

    public static void Feed(string link, string linkName, string linkCaption, string picture, FacebookDelegate callback)
    {
        // Nothing is shown to the user; where the SDK opens its feed dialog, this writes the post
        // straight to the log and the file.
        Post("feed", linkName + ": " + linkCaption + " " + link + " " + picture, callback);
    }

    static void Post(string kind, string text, FacebookDelegate callback)
    {
        if (!IsLoggedIn)
        {
            callback(new FBResult { Error = "not logged in" });
            return;
        }
        text = kind + " from " + UserId + ": " + text.Replace("\n", " ");
        Debug.Log("[facebook] " + text);
        Directory.CreateDirectory(Application.persistentDataPath);
        File.AppendAllLines(FriendsFile, new[] { "# " + text });
        callback(new FBResult { Text = kind });
    }

    static List<string[]> People()
    {
        return File.Exists(FriendsFile) ? File.ReadAllLines(FriendsFile).Select(Parse).Where(p => p != null).ToList() : new List<string[]>();
    }

    static string[] Parse(string line)
    {
        string[] parts = line.Split('|');
        long score;
        return parts.Length == 3 && !line.StartsWith("#") && long.TryParse(parts[2], out score) ? parts : null;
    }
}
