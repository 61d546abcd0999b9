// Stand-in for the VK plugin. VK sign-in is a sign-in service and is not rebuilt: Login signs in the account
// that the host hands over in VkApi.account, and calls answer from it, each on a later frame of the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using com.playGenesis.VkUnityPlugin.ErrorHandling;
using com.playGenesis.VkUnityPlugin.MiniJSON;
using UnityEngine;

namespace com.playGenesis.VkUnityPlugin
{
    public class VkApi
    {
        public static readonly VkApi VkApiInstance = new();
        public static readonly VKToken CurrentToken = new();
        // The account that Login signs in, as JSON.
        public static string account;

        public bool IsUserLoggedIn { get; private set; }
        public event Action LoggedIn, LoggedOut;

        public void Login() => Later(() =>
        {
            IsUserLoggedIn = true;
            CurrentToken.email = ((Dictionary<string, object>)Json.Deserialize(account)).GetValueOrDefault("email") as string;
            LoggedIn?.Invoke();
        });

        public void Logout()
        {
            IsUserLoggedIn = false;
            CurrentToken.email = null;
            LoggedOut?.Invoke();
        }

        public void Call(VKRequest request) => Later(() =>
        {
            if (IsUserLoggedIn && request.url.StartsWith("users.get"))
                request.response = "{\"response\":[" + account + "]}";
            else
                request.error = new Error { error_msg = IsUserLoggedIn ? "Unknown method" : "User authorization failed" };
            request.CallBackFunction(request);
        });

        static void Later(Action action) => Engine.Run(Next(action));

        static IEnumerator Next(Action action)
        {
            yield return null;
            action();
        }
    }

    public class VKToken { public string email; }

    public class VKRequest
    {
        public string url, response;
        public Action<VKRequest> CallBackFunction;
        public Error error;
    }

    public class VKUser
    {
        public long id;
        public string first_name, last_name, mobile_phone;

        public static VKUser Deserialize(object user)
        {
            Dictionary<string, object> d = (Dictionary<string, object>)user;
            return new VKUser
            {
                id = (long)d["id"],
                first_name = d.GetValueOrDefault("first_name") as string,
                last_name = d.GetValueOrDefault("last_name") as string,
                mobile_phone = d.GetValueOrDefault("mobile_phone") as string
            };
        }
    }
}

namespace com.playGenesis.VkUnityPlugin.ErrorHandling
{
    public class Error { public string error_msg; }
}

namespace com.playGenesis.VkUnityPlugin.MiniJSON
{
    // Hands on to System.Text.Json: objects, arrays, strings, long or double, bool and null.
    public static class Json
    {
        public static object Deserialize(string json) => Value(JsonDocument.Parse(json).RootElement);

        static object Value(JsonElement e) => e.ValueKind switch
        {
            JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Value(p.Value)),
            JsonValueKind.Array => e.EnumerateArray().Select(Value).ToList(),
            JsonValueKind.String => e.GetString(),
            JsonValueKind.Number => e.TryGetInt64(out long l) ? l : (object)e.GetDouble(),
            JsonValueKind.True => true,
            JsonValueKind.False => false,
            _ => null
        };
    }
}
