// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in with no network. It answers
// "not logged in" unless a test's own call gives the device a signed-in account (SetUser). Like
// the SDK, Init calls back in a later frame, through PlayerLoop.QueueOnMainThread.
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
    }
}
