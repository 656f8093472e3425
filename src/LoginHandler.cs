/*
 * Listens to the shared LoginManager's login, register, auto-login and logout events and routes
 * each to SetLoggedUser, passing the user's subscription flag, or to SetNotLogged.
 */
using UnityEngine;
using ElvitroModule;

public class LoginHandler : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        // Subscribes only if a LoginManager exists when Start runs; no later retry is made.
        SuscribeToLogInManager();
    }

    public void LogOut()
    {
        LoginManager.instance.LogOut();
    }

    void OnLoginWithClub(User user, string code)
    {
        SetLoggedUser(user, user.hasActiveSubscription);
    }

    void OnAutoLogIn(User user)
    {
        Debug.Log("I ENTERED AUTOLOGIN " );
        SetLoggedUser(user, user.hasActiveSubscription);
    }

    void OnLogOut()
    {
        SetNotLogged();
    }

    void OnZENVOBEXLogInSuccess(User user, string code)
    {
        SetLoggedUser(user, user.hasActiveSubscription);
    }

    void OnZENVOBEXRegisterSuccess(User user, string code)
    {
        SetLoggedUser(user, user.hasActiveSubscription);
    }

    /// <summary>
    /// Every caller passes User.hasActiveSubscription as the premium flag.
    /// </summary>
    void SetLoggedUser(User user, bool isPremium)
    {

    }

    void SetNotLogged()
    {
 
    }

    void SuscribeToLogInManager()
    {
        if (LoginManager.instance != null)
        {
            LoginManager.instance.OnZENVOBEXLogInSuccess += OnZENVOBEXLogInSuccess;
            LoginManager.instance.OnZENVOBEXRegisterSuccess += OnZENVOBEXRegisterSuccess;
            LoginManager.instance.OnAutoLogIn += OnAutoLogIn;
            LoginManager.instance.OnLogOut += OnLogOut;
        }
    }

    /// <summary>
    /// Removes the same four handlers added in SuscribeToLogInManager, so the manager, which is
    /// kept across scene loads, holds no reference to this destroyed object.
    /// </summary>
    void OnDestroy()
    {
        if (LoginManager.instance != null)
        {
            LoginManager.instance.OnZENVOBEXLogInSuccess -= OnZENVOBEXLogInSuccess;
            LoginManager.instance.OnZENVOBEXRegisterSuccess -= OnZENVOBEXRegisterSuccess;
            LoginManager.instance.OnAutoLogIn -= OnAutoLogIn;
            LoginManager.instance.OnLogOut -= OnLogOut;
        }
    }

}
