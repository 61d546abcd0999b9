/*
 * Connects the game to VK login and submits contest results. On Start it seeds a stored submission
 * endpoint under "ConcursUrl", then fetches a remote text file whose body may replace that
 * endpoint. Login either starts the VK login flow with onLoggedIn subscribed, or, if already
 * logged in, goes straight to contest play or the sign-up panel. onLoggedIn swaps the event
 * subscriptions and requests the user's profile; OnGotUserInfo builds Me, raises GetUser and, only
 * when the login was started by Login, does the same routing. SentActionInfo posts the stored
 * player fields and the current score as a form and opens a success or error panel.
 */
using System.Collections.Generic;
using UnityEngine;
using com.playGenesis.VkUnityPlugin;
using com.playGenesis.VkUnityPlugin.ErrorHandling;
using com.playGenesis.VkUnityPlugin.MiniJSON;
using System.Collections;
using System.Text;
using UnityEngine.Networking;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

/// <summary>
/// Serializable holder for the logged-in player's profile; the constructor fills identity and
/// contact fields and leaves dish_name and avatar_icon unset.
/// </summary>
[System.Serializable]
public class VkUserForSpecial
{
    public string id;
    public string first_name;
    public string last_name;
    public string mobile_phone;
    public string email;
    public string dish_name;
    public Texture2D avatar_icon;

    public VkUserForSpecial(string id, string firstName, string lastName, string mobilePhone, string email)
    {
        this.id = id;
        this.email = email;
        this.first_name = firstName;
        this.last_name = lastName;
        this.mobile_phone = mobilePhone;
    }
}

public class VKcontroller : MonoBehaviour {

    /// <summary>
    /// Assigned only by the first instance's Awake; later instances leave it pointing at the first.
    /// </summary>
    public static VKcontroller Instance;
    
    public static string SignUpIsTrue = "SignUpIsTrue";

    public delegate void VkUserGet(VkUserForSpecial user);

    /// <summary>
    /// Raised from OnGotUserInfo with the new Me each time a profile arrives.
    /// </summary>
    public static event VkUserGet GetUser = null;

    public string CheckUrl = "https://updates.example/jumpiks/url.txt";

    public string AddUser_URL = String.Empty;

    public VkUserForSpecial Me;

    /// <summary>
    /// True from a Login call that started VK login until the next successful OnGotUserInfo, so
    /// only that response navigates.
    /// </summary>
    private bool _callFromButton;

    public bool IsInet = false;
    public bool IsRenderSet = false;

    public Texture2D tmpTex;

    public RenderTexture RenderingTexture;
    /////////////////////////////////////////////////////////////////////
    void OnDisable () {
		// отписываемся от ивентов
		VkApi.VkApiInstance.LoggedIn -= this.onLoggedIn;
        VkApi.VkApiInstance.LoggedOut -= VkApiInstanceOnLoggedOut;
	}

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // если уже залоггинен, то сразу переходим к определению пользователя
        if (VkApi.VkApiInstance.IsUserLoggedIn)
        {
            // Called directly here, this still subscribes to LoggedOut and requests the profile;
            // _callFromButton is false, so no panel opens.
            this.onLoggedIn();
        }
    }

    void Start()
    {
        // The default is written only when the key is absent, so an endpoint saved earlier by
        // CheckVersion survives restarts.
        if (!ObscuredPrefs.HasKey("ConcursUrl"))
        {
            ObscuredPrefs.SetString("ConcursUrl", "https://contest.example/api/new_result/add_new_result.php");
        }

        AddUser_URL = ObscuredPrefs.GetString("ConcursUrl");

        StartCoroutine(CheckVersion());
    }
    /////////////////////////////////////////////////////////////////////
    private IEnumerator CheckVersion()
    {
        // A random number from 1 to 499 is appended as a query, e.g. url.txt?237, so the request
        // URL varies between runs.
        CheckUrl = CheckUrl + "?" + UnityEngine.Random.Range(1, 500);

        WWW download = new WWW(CheckUrl);
        yield return download;

        // The endpoint is replaced only when the download succeeded, the body is an absolute https
        // URL with a host, and it differs from the stored one; any other body is ignored.
        if (download.error == null && IsHttpsUrl(download.text) && !download.text.Equals(ObscuredPrefs.GetString("ConcursUrl")))
        {
            ObscuredPrefs.SetString("ConcursUrl", download.text);
            AddUser_URL = ObscuredPrefs.GetString("ConcursUrl");
        }
    }
    private static bool IsHttpsUrl(string text)
    {
        Uri uri;
        return Uri.TryCreate(text, UriKind.Absolute, out uri)
            && uri.Scheme == Uri.UriSchemeHttps
            && !string.IsNullOrEmpty(uri.Host);
    }
    /////////////////////////////////////////////////////////////////////
    public bool IsLogged()
    {
        return VkApi.VkApiInstance.IsUserLoggedIn;
    }
    /////////////////////////////////////////////////////////////////////
    public void SentActionInfo()
    {
        Debug.Log("SentActionInfo");
        StartCoroutine(Sending_AddUser());
    }
    /////////////////////////////////////////////////////////////////////
    private IEnumerator Sending_AddUser()
    {
        Debug.Log("Uploading User Photo");
        WWWForm resultForm = new WWWForm();
        resultForm.AddField("auth_login", "YOUR_AUTH_LOGIN");
        resultForm.AddField("auth_password", "YOUR_AUTH_PASSWORD");
        // Player fields come from ObscuredPrefs rather than Me, so they must already be stored
        // under these keys; the name joins first and last name with a space.
        resultForm.AddField("vk_user_id", ObscuredPrefs.GetString("vk_user_id"));
        resultForm.AddField("user_name", ObscuredPrefs.GetString("user_name") + ' ' + ObscuredPrefs.GetString("user_Lastname"));
        resultForm.AddField("user_email", ObscuredPrefs.GetString("user_email"));
        resultForm.AddField("mobile_phone", ObscuredPrefs.GetString("user_phone"));
        resultForm.AddField("user_scores", GameManager.Instance.score.ToString());

        yield return new WaitForSeconds(0);

        // Posts to the stored ConcursUrl rather than the AddUser_URL field; after Start and
        // CheckVersion both hold the same value.
        using (UnityWebRequest request = UnityWebRequest.Post(ObscuredPrefs.GetString("ConcursUrl"), resultForm))
        {
            yield return request.SendWebRequest();

            print(request.responseCode);
            print("ResponseText: " + request.downloadHandler.text);

            // A network error, an HTTP error or any non-empty error string counts as failure.
            if (request.isNetworkError || request.isHttpError || (request.error != null && request.error != string.Empty))
            {
                GUIManager.Instance.OpenPanel(Windows.SendError, false);
            }
            else
            {
                print("Place in rating " + request.downloadHandler.text);
                GUIManager.Instance.OpenPanel(Windows.ConcursSendRecord, false);
                // The response body is treated as the player's rating place and passed to the
                // record panel.
                GUIManager.Instance.GetWindowObject(Windows.ConcursSendRecord).GetComponent<UI_ConcursSendRecord>().SetRecord(request.downloadHandler.text);
                // Marks the current contest stage as sent under a key such as "StageSend3" when
                // ConcursStage is 3.
                ObscuredPrefs.SetBool("StageSend" + GameManager.Instance.ConcursStage, true);
            }
        }
    }
    /////////////////////////////////////////////////////////////////////
    public void Login()
    {
        if (!VkApi.VkApiInstance.IsUserLoggedIn)
        {
            Debug.Log("NOT LOGGED IN");
            if (InternetChecker.internetConnectBool)
            {
                // Subscribing before Login puts the callback in place for completion; onLoggedIn
                // unsubscribes itself.
                VkApi.VkApiInstance.LoggedIn += this.onLoggedIn;
                VkApi.VkApiInstance.Login();
                _callFromButton = true;
            }
            else
            {
                GUIManager.Instance.OpenPanel(Windows.CheckWeb, false);
            }
        }
        else
        {
            Debug.Log("LOGGED IN");
            // UserComplete decides between starting contest play and showing the sign-up
            // confirmation together with the loading panel.
            if (ObscuredPrefs.GetBool("UserComplete"))
            {
                GameManager.Instance.SetConcursModeAndPlay(true);
            }
            else
            {
                GUIManager.Instance.OpenPanel(Windows.ConfirmSignUp, true);
                GUIManager.Instance.OpenPanel(Windows.Loading, false);
            }

        }
    }
    /////////////////////////////////////////////////////////////////////
    public void Logout()
    {
        if (VkApi.VkApiInstance.IsUserLoggedIn)
        {
            VkApi.VkApiInstance.Logout();
        }
    }
    /////////////////////////////////////////////////////////////////////
    private void onLoggedIn()
    {
        // отпишемся от вызова onLogIn метода
        try
        {
            // Swapping subscriptions keeps this handler from running again until logout re-adds
            // it; exceptions from the swap are swallowed.
            VkApi.VkApiInstance.LoggedIn -= this.onLoggedIn;
            VkApi.VkApiInstance.LoggedOut += VkApiInstanceOnLoggedOut;
        }
        catch (Exception)
        {
        }
        VKRequest r = new VKRequest();
        // указываем нужный метод API
        r.url = "users.get?fields=photo_200,contacts";
        r.CallBackFunction = OnGotUserInfo;

        VkApi.VkApiInstance.Call(r);

    }

    private void VkApiInstanceOnLoggedOut()
    {
        try
        {
            // Reverses the swap from onLoggedIn so the next login is handled again, then clears
            // Me.
            VkApi.VkApiInstance.LoggedIn += this.onLoggedIn;
            VkApi.VkApiInstance.LoggedOut -= VkApiInstanceOnLoggedOut;
        }
        catch (Exception)
        {
        }

        Me = null;
    }

    public void OnGotUserInfo(VKRequest r)
    {
        // On an API error only the message is logged, so Me, GetUser and _callFromButton are left
        // untouched.
        if (r.error != null)
        {
            Debug.Log(r.error.error_msg);
            return;
        }

        var serialized = Json.Deserialize(r.response) as Dictionary<string, object>;

        // Expects a "response" list with at least one entry; the first entry is taken as the
        // current user, while the email comes from the current token.
        List<System.Object> users = (List<System.Object>)(serialized["response"]);

        VKUser user = VKUser.Deserialize(users[0]);

        Me = new VkUserForSpecial(user.id.ToString(), user.first_name, user.last_name, user.mobile_phone, VkApi.CurrentToken.email);

        if (GetUser != null)
        {
            GetUser(Me);
        }

        if (_callFromButton)
        {
            // Cleared before routing so a later profile response does not navigate again.
            _callFromButton = false;

            if (ObscuredPrefs.GetBool("UserComplete"))
            {
                GameManager.Instance.SetConcursModeAndPlay(true);
            }
            else
            {
                GUIManager.Instance.OpenPanel(Windows.ConfirmSignUp, true);
                GUIManager.Instance.OpenPanel(Windows.Loading, false);
            }
        }

    }


}
