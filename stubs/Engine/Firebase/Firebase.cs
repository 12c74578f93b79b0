// Stand-in for Firebase Auth and Messaging: anonymous sign-in gives a local user id at once (the
// main-thread continuation runs at once), a token event follows on the next frame for each token
// handler, and topic subscriptions are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase
{
    /// <summary>The scripts import this namespace; the classes they call live in Auth and Messaging.</summary>
    public static class FirebaseApp { }
}

namespace Firebase.Auth
{
    public class FirebaseUser
    {
        public string UserId { get; internal set; }
    }

    /// <summary>A finished task.</summary>
    public class SignInTask
    {
        public bool IsCanceled => false;
        public bool IsFaulted => false;
        public AggregateException Exception => null;
        public FirebaseUser Result { get; internal set; }
    }

    public class FirebaseAuth
    {
        public static FirebaseAuth DefaultInstance { get; } = new FirebaseAuth();

        public SignInTask SignInAnonymouslyAsync()
        {
            var id = PlayerPrefs.GetString("FIREBASE_LOCAL_UID", string.Empty);
            if (id.Length == 0) PlayerPrefs.SetString("FIREBASE_LOCAL_UID", id = "local-" + Guid.NewGuid().ToString("N").Substring(0, 12));
            return new SignInTask { Result = new FirebaseUser { UserId = id } };
        }
    }
}

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        /// <summary>The task is already finished, and the caller is on the main thread, so the continuation runs at once.</summary>
        public static void ContinueWithOnMainThread(this Firebase.Auth.SignInTask task, Action<Firebase.Auth.SignInTask> continuation) => continuation(task);
    }
}

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token { get; }
        public TokenReceivedEventArgs(string token) { Token = token; }
    }

    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; } = new Dictionary<string, string>();
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; }
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
    }

    public static class FirebaseMessaging
    {
        static EventHandler<TokenReceivedEventArgs> tokenHandlers;
        public static readonly HashSet<string> Subscribed = new HashSet<string>();

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenHandlers += value;
                Runtime.Post(() => value(null, new TokenReceivedEventArgs("token-" + PlayerPrefs.GetString("FIREBASE_LOCAL_UID", "none"))));
            }
            remove => tokenHandlers -= value;
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>A push message arriving from the server.</summary>
        public static void Deliver(string message)
        {
            var m = new FirebaseMessage();
            m.Data["message"] = message;
            MessageReceived?.Invoke(null, new MessageReceivedEventArgs(m));
        }

        public static void Subscribe(string topic) { Subscribed.Add(topic); Debug.Log("Firebase subscribed: " + topic); }
        public static void Unsubscribe(string topic) { Subscribed.Remove(topic); Debug.Log("Firebase unsubscribed: " + topic); }
    }
}
