/*
 * Bridges the Facebook SDK and ElvitroManager.userServices into one set of login events for the
 * UI. Facebook login runs LogInFB, SDK init, a read-permission login and then a Graph API profile
 * request whose answer is sent to userServices.AuthFacebook. Email login, registration and
 * password reset call userServices directly, and their results come back through the userServices
 * events subscribed in Awake to be raised again as this class's events. A successful email login
 * or registration stores the user as JSON in PlayerPrefs, which AutoLogIn reads at Start to raise
 * OnAutoLogIn.
 */
using System;
using UnityEngine;
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;
using ElvitroModule;

public class LoginManager : MonoBehaviour {
    public delegate void OnFacebookLogInSuccessDelegate(string name, string fbId);
    public event OnFacebookLogInSuccessDelegate OnFacebookLogInSuccess;

    public delegate void OnFacebookLogInFailedDelegate();
    public event OnFacebookLogInFailedDelegate OnFacebookLogInFailed;

    public delegate void OnZENVOBEXLogInSuccessDelegate(User user, string code);
    public event OnZENVOBEXLogInSuccessDelegate OnZENVOBEXLogInSuccess;

    public delegate void OnZENVOBEXLogInFailedDelegate(string error);
    public event OnZENVOBEXLogInFailedDelegate OnZENVOBEXLogInFailed;

    public delegate void OnZENVOBEXRegisterSuccessDelegate(User user, string code);
    public event OnZENVOBEXRegisterSuccessDelegate OnZENVOBEXRegisterSuccess;

    public delegate void OnZENVOBEXRegisterFailedDelegate(string error);
    public event OnZENVOBEXRegisterFailedDelegate OnZENVOBEXRegisterFailed;

    public delegate void OnZENVOBEXResetPasswordSuccessDelegate(string message);
    public event OnZENVOBEXResetPasswordSuccessDelegate OnZENVOBEXResetPasswordSuccess;

    public delegate void OnZENVOBEXResetPasswordFailedDelegate(string error);
    public event OnZENVOBEXResetPasswordFailedDelegate OnZENVOBEXResetPasswordFailed;

    public delegate void OnAutoLogInDelegate(User user);
    public event OnAutoLogInDelegate OnAutoLogIn;

    public delegate void OnLogOutDelegate();
    public event OnLogOutDelegate OnLogOut;

    public User currentLoggedUser;

    /// <summary>
    /// PlayerPrefs key holding the saved user's JSON; AutoLogIn checks for its presence and
    /// LogOutZENVOBEX removes it.
    /// </summary>
    public static readonly string USERDATAPREF_KEY = "UserDataPrefs";

    /// <summary>
    /// Set by FBLoginCallback or by the token refresh in AutoLogIn, and read by
    /// FBDataLoginCallBack, so it must be set before that profile request is made.
    /// </summary>
    string accessToken;
    const string siteUrl = "http://classicgames.example";

    static LoginManager _instance = null;

    public static LoginManager instance
    {
        get
        {
            // The first LoginManager found in the scene becomes the shared instance and is kept
            // across scene loads; later lookups reuse it.
            if (_instance == null)
            {
                _instance = GameObject.FindObjectOfType<LoginManager>();
                if (_instance != null && _instance.gameObject != null)
                {
                    DontDestroyOnLoad(_instance.gameObject);
                }
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Each LoginManager component subscribes here, not only the shared one; OnDestroy removes
        // the same handlers.
        SuscribeElvitroEvents();
    }

    void OnDestroy()
    {
        UnSuscribeElvitroEvents();
    }

    // Only the first manager, the one kept between scenes, logs the saved account in again.
    void Start()
    {
        if (instance == this)
        {
            AutoLogIn();
        }
    }
    #region Facebook Login

    // Logging in:
    public void LogInFB()
    {
        // FB.Init is called only when the SDK is not yet initialized; either way the login
        // continues in OnFBInitComplete.
        if (!FB.IsInitialized)
        {
            // Initialize the Facebook SDK
            FB.Init(OnFBInitComplete, OnHideUnity, null);
        }else
        {
            OnFBInitComplete();
        }

    }

    public void LogOutFB()
    {
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    private void OnFBInitComplete()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");

        // Requests only the public profile and email read permissions, with the result going to
        // FBLoginCallback.
        FB.LogInWithReadPermissions(permissions, FBLoginCallback);
    }

    void OnHideUnity(bool isGameShown)
    {
        Debug.Log("Is game showing? " + isGameShown);
    }

    void FBLoginCallback(ILoginResult result)
    {
        // An SDK error and a login that ends with the user not logged in both raise
        // OnFacebookLogInFailed; only a real login stores the token and asks for the profile.
        if (result.Error != null)
        {
            Debug.Log("Error Response:\n" + result.Error);
            if (OnFacebookLogInFailed != null) { OnFacebookLogInFailed(); }
        }
        else if (FB.IsLoggedIn == false)
        {
            // The player, for whatever reason, cancelled the login procedure
            Debug.Log("Login cancelled by Player");
            if (OnFacebookLogInFailed != null) { OnFacebookLogInFailed(); }
        }
        else
        {
            Debug.Log("Login was successful!");
            accessToken = result.AccessToken.TokenString;

            Debug.Log("Result Raw Result received");

            FB.API("me?fields=id,name,email,gender,locale", HttpMethod.GET, FBDataLoginCallBack);

        }
    }
    /// <summary>
    /// Obtiene toda la infromación relevante del usuario y se la pasa al manager.
    /// </summary>
    /// <param name="result"></param>
    void FBDataLoginCallBack(IGraphResult result)
    {
        // A Graph error or a response that is not a JSON object raises OnFacebookLogInFailed and
        // stops before AuthFacebook.
        IDictionary dict = Json.Deserialize(result.RawResult) as IDictionary;
        if (result.Error != null || dict == null)
        {
            if (OnFacebookLogInFailed != null) { OnFacebookLogInFailed(); }
            return;
        }
        string fbId = dict["id"].ToString();
        string name = dict["name"].ToString();
        string email = "null@no-reply.com"; //si pongo un valor que no es valido, salta la excepcion en el manager y no sigue con el login
        // MiniJSON gives a Dictionary, whose non-generic indexer returns null for a missing key,
        // so an account without email keeps the placeholder.
        if(dict["email"] != null)
        {
            email = dict["email"].ToString();
        }

        // Unpacking JSON dictionary
        foreach (KeyValuePair<string, object> kvp in result.ResultDictionary)
        {
            Debug.Log(kvp.Key + " : " + kvp.Value);
        }

        ElvitroManager.userServices.AuthFacebook(fbId, accessToken, email, name);

        // Raised right after AuthFacebook is called, without this method waiting for any
        // userServices result.
        if (OnFacebookLogInSuccess != null) { OnFacebookLogInSuccess(name, fbId); }

    }
    #endregion
    #region ZENVOBEXLogin

    public void LogInZENVOBEX(string email, string password)
    {
        ElvitroManager.userServices.Auth(email, password);
    }

    public void LogOutZENVOBEX()
    {
        // Only the saved user is removed and no call to userServices is made, so the next
        // AutoLogIn no longer finds a stored account.
        PlayerPrefs.DeleteKey(USERDATAPREF_KEY);
    }

    public void RegisterZENVOBEXUser(string email, string password)
    {
        User user = CreateUser(email, password);
        ElvitroManager.userServices.CreateUser(user);
    }

    User CreateUser(string email, string password)
    {
        User user = new User();
        user.email = email;
        user.password = password;
        user.profilePicturePath = "http://classicgames.example/images/usr-default.png";
        user.thumbnailPicturePath = "http://classicgames.example/images/usr-default.png";
        //Formular el apodo del email
        if (email.Contains("@"))
        {
            user.nickName = user.email.Substring(0, user.email.IndexOf('@'));
        }

        user.ipAddress = Network.player.externalIP;

        return user;
    }
    #endregion

    #region General Login

    public void LogOut()
    {
        // Signs out of both Facebook and the saved account, raises OnLogOut, and only then resets
        // the PremiumUser preference, so listeners still see the old value.
        LogOutFB();
        LogOutZENVOBEX();

        if (OnLogOut != null) { OnLogOut(); }

        PlayerPrefs.SetString("PremiumUser", "false");
    }

    public void RestorePassword(string email)
    {
        ElvitroManager.userServices.ResetPassword(email);
    }

    public void AutoLogIn()
    {
        // Auto-login is skipped entirely while offline, and this method has no retry.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }

        if (PlayerPrefs.HasKey(USERDATAPREF_KEY))
        {
            Debug.Log("AUTOLOGIN WITH ZENVOBEX");
            // A saved account wins over Facebook: the stored JSON is turned back into a User and
            // handed to OnAutoLogIn without calling userServices.
            OnZENVOBEXAutoLogIn(User.CreateUserFromJson(new JSONObject(PlayerPrefs.GetString(USERDATAPREF_KEY))));
        }else if (FB.IsLoggedIn)
        {
            // The Facebook path refreshes the token and reuses FBDataLoginCallBack, so it ends in
            // AuthFacebook and OnFacebookLogInSuccess rather than OnAutoLogIn; a null token stops
            // it silently.
            FB.Mobile.RefreshCurrentAccessToken((result) =>
            {
                if (result.AccessToken == null)
                {
                    return;
                }
                accessToken = result.AccessToken.TokenString;
                FB.API("me?fields=id,name,email", HttpMethod.GET, FBDataLoginCallBack);

            });
        }
    }

    void OnZENVOBEXAutoLogIn(User user)
    {
        if (OnAutoLogIn != null) { OnAutoLogIn(user); }
    }

    void LoginCallback(User user, string code)
    {
        // Saving the user here and in RegisterEmailCallback is what lets AutoLogIn restore the
        // session on a later start.
        PlayerPrefs.SetString(USERDATAPREF_KEY, user.ConvertUserToJson().ToString());
        if (OnZENVOBEXLogInSuccess != null) { OnZENVOBEXLogInSuccess(user, code); }
    }

    void LoginFailCallback(string error)
    {
        if (OnZENVOBEXLogInFailed != null) { OnZENVOBEXLogInFailed(error); }
    }

    void RegisterEmailCallback(User user, string code)
    {
        PlayerPrefs.SetString(USERDATAPREF_KEY, user.ConvertUserToJson().ToString());
        if (OnZENVOBEXRegisterSuccess != null) { OnZENVOBEXRegisterSuccess(user, code); }
    }

    void RegisterEmailFailCallback(string error)
    {
        if (OnZENVOBEXRegisterFailed != null) { OnZENVOBEXRegisterFailed(error); }
    }

    void ResetPasswordSuccessCallback(string message)
    {
        if (OnZENVOBEXResetPasswordSuccess != null) { OnZENVOBEXResetPasswordSuccess(message); }
    }

    void SendResetPassEmailFailCallback(string error)
    {
        if (OnZENVOBEXResetPasswordFailed != null) { OnZENVOBEXResetPasswordFailed(error); }
    }
    #endregion
    void SuscribeElvitroEvents()
    {
        // Must stay paired with UnSuscribeElvitroEvents; a handler added here but not removed
        // there would leave userServices referencing this destroyed object.
        ElvitroManager.userServices.onAuthSuccessfull += LoginCallback;
        ElvitroManager.userServices.onAuthFail += LoginFailCallback;
        ElvitroManager.userServices.onCreateSuccessfull += RegisterEmailCallback;
        ElvitroManager.userServices.onCreateFail += RegisterEmailFailCallback;
        ElvitroManager.userServices.onResetPasswordSuccess += ResetPasswordSuccessCallback;
        ElvitroManager.userServices.onResetPasswordFail += SendResetPassEmailFailCallback;
    }

    void UnSuscribeElvitroEvents()
    {
        ElvitroManager.userServices.onAuthSuccessfull -= LoginCallback;
        ElvitroManager.userServices.onAuthFail -= LoginFailCallback;
        ElvitroManager.userServices.onCreateSuccessfull -= RegisterEmailCallback;
        ElvitroManager.userServices.onCreateFail -= RegisterEmailFailCallback;
        ElvitroManager.userServices.onResetPasswordSuccess -= ResetPasswordSuccessCallback;
        ElvitroManager.userServices.onResetPasswordFail -= SendResetPassEmailFailCallback;
    }
    
}
