/*
 * Wraps the Facebook SDK calls that the menus and the game make. CallFBInit initializes the SDK
 * and then logs in; LoginCallback saves the login state, shows the user's name in the menu and
 * raises SpaceRushEventManager.RaiseLoggedIn. The menu-facing calls look up MenuManager when they
 * run, so their results reach the menu only while the menu scene is loaded. Responses are read as
 * text lines whose fields are split on '|'. Posts, requests and feeds send only their errors to
 * the debug log.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Facebook;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

/// <summary>
/// Persistent singleton between the game and Facebook: login, the user's name and picture, the
/// friends' high scores, requests and feed posts. The menu parts are filled only while the menu
/// scene is loaded.
/// </summary>
public class FacebookIntegration : MonoBehaviour
{
    private static FacebookIntegration instance;

    // What CallFBFeed posts; InGameMenu.ShareScore fills them.
    public string FeedLinkCaption;
    public string FeedPicture;
    public string FeedLinkName;
    public string FeedLink;

    /// <summary>
    /// A missing instance gets a bare GameObject. Its Awake runs inside AddComponent while instance
    /// is still null, so that new object is kept across scene loads too.
    /// </summary>
    public static FacebookIntegration Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("FacebookIntegration");
                instance = go.AddComponent<FacebookIntegration>();
            }

            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Debug.LogWarning("A singleton already exists! Destroying new one.");
            Destroy(gameObject);
        }
    }

    // The MenuManager of the loaded menu scene, or null in the other scenes.
    private MenuManager Menu()
    {
        return FindObjectOfType<MenuManager>();
    }

    public void CallFBInit()
    {
        // Login is passed as the init callback, so it starts only after FB.Init has finished.
        FB.Init(() => FB.Login("public_profile,user_friends,publish_actions", LoginCallback));
    }

    void LoginCallback(FBResult result)
    {
        MenuManager menu = Menu();

        // The flag is written on success and on failure, so a failed login clears an earlier saved
        // login.
        PlayerPrefs.SetBool(HashIDs.LoggedInToFacebook, FB.IsLoggedIn);

        if (FB.IsLoggedIn)
        {
            if (menu != null)
                FB.API("/me", HttpMethod.GET, me => menu.fBUserName.text = me.Text.Split('|')[1]);

            SpaceRushEventManager.RaiseLoggedIn();
        }
        else if (menu != null)
        {
            menu.AddPopupMessage("Facebook login failed!", 3.0f);
        }
        else
        {
            // Outside the menu scene, the failure popup goes to the in-game menu instead.
            InGameMenu.Instance.AddPopupMessage("Facebook login failed!", 3.0f);
        }
    }

    public void CallLoadPicture()
    {
        MenuManager menu = Menu();

        FB.API("/me/picture", HttpMethod.GET, result =>
            {
                // The menu is captured before the request. Unity's null check also catches a menu
                // that was destroyed before the response arrived.
                if (result.Error == null && menu != null)
                    menu.fBUserProfilePicture.texture = result.Texture;
            });
    }

    /// <summary>
    /// Fills the menu's list with every score line, best first, and shows the Facebook panel,
    /// where the list lays out one row each.
    /// </summary>
    public void CallHighScore()
    {
        MenuManager menu = Menu();

        FB.API("/app/scores", HttpMethod.GET, result =>
            {
                if (result.Error != null)
                {
                    menu.AddPopupMessage("Facebook: " + result.Error, 3.0f);
                    return;
                }

                ScrollableList list = menu.scrollableList;
                // Empty lines are dropped, and each line splits into id, name and score. Rows are
                // ordered by score parsed as a long. For example, "a|Ann|50" and "b|Bo|120" give
                // Bo rank 1 and Ann rank 2.
                string[][] people = result.Text.Split('\n').Where(line => line != "").Select(line => line.Split('|'))
                    .OrderByDescending(person => long.Parse(person[2])).ToArray();

                list.friendId = people.Select(person => person[0]).ToList();
                list.friendName = people.Select(person => person[1]).ToList();
                list.friendScore = people.Select(person => person[2]).ToList();
                list.friendRank = people.Select((person, i) => "" + (i + 1)).ToList();
                list.friendProfilePicture = new List<Texture>();
                // One picture request is made per row, and each texture is appended when its
                // response arrives.
                foreach (string[] person in people)
                    FB.API("/" + person[0] + "/picture", HttpMethod.GET, picture => list.friendProfilePicture.Add(picture.Texture));
                list.itemCount = people.Length;

                menu.facebookPanel.SetActive(true);
            });
    }

    /// <summary>Posts the score of user ("me": the logged-in user).</summary>
    public void SetHighScore(string user, string score)
    {
        // The score is sent in the query string of the POST.
        FB.API("/" + user + "/scores?score=" + score, HttpMethod.POST, Log);
    }

    public void AppRequestChallengeFriends(string friendId)
    {
        FB.AppRequest("I dare you to beat my score in Space Rush!", new string[] { friendId }, "Challenge", Log);
    }

    public void CallAppRequestAsFriendSelector()
    {
        // No recipients are given, only the message and title.
        FB.AppRequest("Come and play Space Rush with me!", null, "Invite friends", Log);
    }

    public void CallFBFeed()
    {
        FB.Feed(FeedLink, FeedLinkName, FeedLinkCaption, FeedPicture, Log);
    }

    public void CallFBLogout()
    {
        FB.Logout();
        // The saved flag is cleared without waiting for any logout result.
        PlayerPrefs.SetBool(HashIDs.LoggedInToFacebook, false);
    }

    void Log(FBResult result)
    {
        // Successful results are not logged.
        if (result.Error != null)
            Debug.Log("Facebook error: " + result.Error);
    }
}
