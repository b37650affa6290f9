// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in and profile pictures with no
// network. It answers "not logged in" and no picture unless a test's own call gives the device an
// account (SetUser). Like the SDK, Init and API call back in a later frame, through
// PlayerLoop.QueueOnMainThread.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    // The profile and friend list of a Facebook account.
    public class FacebookAccount
    {
        public string Id;
        public string FirstName;
        public string LastName;
        public string Gender;
        public string Birthday;
        public List<string> FriendIds = new List<string>();
        public Texture2D Picture;
    }

    public enum HttpMethod { GET }

    public delegate void FacebookDelegate<T>(T result);

    // The answer of a Graph API call: the picture's texture, or an error.
    public interface IGraphResult
    {
        string Error { get; }
        Texture2D Texture { get; }
    }

    public static class FB
    {
        static FacebookAccount account;

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        // The signed-in account, null while logged out.
        public static FacebookAccount CurrentUser { get { return IsLoggedIn ? account : null; } }

        // Test hook: the account on this device (null: none); signedIn is a session kept from an
        // earlier run, so the SDK is logged in as soon as it is initialised.
        public static void SetUser(FacebookAccount user, bool signedIn = false)
        {
            account = user;
            IsLoggedIn = user != null && signedIn;
        }

        public static void Init(Action onInitComplete)
        {
            PlayerLoop.QueueOnMainThread(() =>
            {
                IsInitialized = true;
                onInitComplete();
            });
        }

        public static void LogOut() { IsLoggedIn = false; }

        // Answers "/{id}/picture..." with the picture of the device's account when the id is its
        // own; any other query has no picture.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            Texture2D picture = null;
            if (account != null && query.StartsWith("/" + account.Id + "/picture"))
            {
                picture = account.Picture;
            }
            PlayerLoop.QueueOnMainThread(() => callback(new GraphResult(picture)));
        }

        class GraphResult : IGraphResult
        {
            public GraphResult(Texture2D texture)
            {
                Texture = texture;
                Error = texture == null ? "No picture" : null;
            }

            public string Error { get; private set; }
            public Texture2D Texture { get; private set; }
        }
    }
}
