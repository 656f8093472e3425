/*
 * Drives the account panel. User requests to log in, register, reset a password or log out go to
 * the LoginManager singleton. The panel reacts to that manager's result events by switching
 * sub-panels and showing localized error or confirmation text. The same events update the name,
 * avatar, VIP badge and stored premium flags. Sub-panels are picked by the SubPanel enum's integer
 * value, so the panels list must follow the enum order. Handlers are attached in OnEnable and
 * removed in OnDisable, so results that arrive while the panel is inactive are not handled here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElvitroModule;

public class PanelLogin:PanelBase {
    // Enum section

    private enum SubPanel
    {
        Login,
        Register,
        CloseSession,
        RecoverPass,
        Error
    }

    private enum ErrorEventType
    {
        Login,
        Register,
        Generic
    }
    /// <summary>
    /// Indexed by SubPanel value: 0 Login, 1 Register, 2 CloseSession, 3 RecoverPass, 4 Error;
    /// index 0 is also the sub-panel shown again when another one closes.
    /// </summary>
    public List <GameObject> panels;

    #region Reference's variables section
    // UI References
    public InputField login_EmailInputField, login_PasswordInputField, register_EmailInputField, register_PasswordInputField,register_RePasswordInputField, restore_RestorePassweordEmail;
    /// <summary>
    /// Filled by OpenErrorPanel; the Error sub-panel shows success messages as well as failures.
    /// </summary>
    public Text resultTitle, resultMessage;
	public GameObject wrongPasswordField, LogOutBtn, LogInBtn;
	public Text playerName;
	public Image playerAvatar;
    public Sprite img_defaultAvatar;    
	public GameObject vip;
    #endregion
    #region Private variables section
    private bool loggedWithFacebook;
	/// <summary>
	/// Each table maps a server status code to a localization key; handleErrorCode picks the table
	/// from the event type.
	/// </summary>
	private Dictionary<string, string> loginErrorMsg, registerErrorMsg, genericErrorMsg;
    #endregion
    #region Built-in methods section
    // Start is called before the first frame update
    public override void Start() {
        InitializeErrorCodesMap();
        // A session that LoginManager already holds is applied straight away, without waiting for
        // an auto-login event.
        if (LoginManager.instance.currentLoggedUser != null) {
            OnAutoLogIn(LoginManager.instance.currentLoggedUser);
        }
    }

    public void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps the handlers from stacking when
        // the panel is hidden and shown again; both methods must list the same events.
        SuscribeToLogInManager();
        InitializeErrorCodesMap();
    }

    public void OnDisable() {
        UnsuscribeToLogInManager();
    }
    #endregion

    #region Panel's Actions
    public void OpenLoginPanel() {       
       // Clearing first means that text typed in an earlier attempt is not shown again when the
       // login form reopens.
       CleanInputFields();
       OpenPanel(SubPanel.Login);
    }

    public void OpenErrorPanel(string errorTitle, string errorMsg) {
        resultTitle.text = errorTitle;
        resultMessage.text = errorMsg;
        // Every sub-panel but Error is deactivated, so the message replaces whatever form was
        // open.
        OpenPanel(SubPanel.Error);
    }
    #endregion

    #region Events section
    public void SuscribeToLogInManager() {
        if (LoginManager.instance != null) {
            // Facebook results only change the avatar or show an error; they do not set the logged
            // user here.
            LoginManager.instance.OnFacebookLogInSuccess += OnFacebookLogInSuccess;
            LoginManager.instance.OnFacebookLogInFailed += OnFacebookLogInFailed;

            LoginManager.instance.OnZENVOBEXLogInSuccess += OnZENVOBEXLogInSuccess;
            LoginManager.instance.OnZENVOBEXLogInFailed += OnZENVOBEXLogInFailed;

            LoginManager.instance.OnZENVOBEXRegisterSuccess += OnZENVOBEXRegisterSuccess;
            LoginManager.instance.OnZENVOBEXRegisterFailed += OnZENVOBEXRegisterFailed;

            LoginManager.instance.OnZENVOBEXResetPasswordSuccess += OnZENVOBEXResetPasswordSuccess;
            LoginManager.instance.OnZENVOBEXResetPasswordFailed += OnZENVOBEXResetPasswordFailed;

            LoginManager.instance.OnAutoLogIn += OnAutoLogIn;
            LoginManager.instance.OnLogOut += OnLogOut;                     
        }
    }

    public void UnsuscribeToLogInManager() {
        if (LoginManager.instance != null) {
            LoginManager.instance.OnFacebookLogInSuccess -= OnFacebookLogInSuccess;
            LoginManager.instance.OnFacebookLogInFailed -= OnFacebookLogInFailed;

            LoginManager.instance.OnZENVOBEXLogInSuccess -= OnZENVOBEXLogInSuccess;
            LoginManager.instance.OnZENVOBEXLogInFailed -= OnZENVOBEXLogInFailed;

            LoginManager.instance.OnZENVOBEXRegisterSuccess -= OnZENVOBEXRegisterSuccess;
            LoginManager.instance.OnZENVOBEXRegisterFailed -= OnZENVOBEXRegisterFailed;

            LoginManager.instance.OnZENVOBEXResetPasswordSuccess -= OnZENVOBEXResetPasswordSuccess;
            LoginManager.instance.OnZENVOBEXResetPasswordFailed -= OnZENVOBEXResetPasswordFailed;

            LoginManager.instance.OnAutoLogIn -= OnAutoLogIn;
            LoginManager.instance.OnLogOut -= OnLogOut;
        }
    }
    
    private void OnLoginWithClub(ElvitroModule.User user, string code) {
        SetLoggedUser(user, user.hasActiveSubscription);
    }

    public void RegisterUserOnZENVOBEX() {
        string email = register_EmailInputField.text;
        string password = register_PasswordInputField.text;
        string rePassword = register_RePasswordInputField.text;
        // Registration is sent only when both password fields match and are non-empty; the email
        // goes as typed. Example: "abc" and "abd" show the mismatch hint and send nothing.
        if (password == rePassword && !string.IsNullOrEmpty(password)) {
            LoginManager.instance.RegisterZENVOBEXUser(email, password);            
        } else {
            wrongPasswordField.gameObject.SetActive(true);
        }
    }

    public void Logout() {
        LoginManager.instance.LogOut();        
    }

    public void RestorePassword() {
        string email = restore_RestorePassweordEmail.text;
        // An empty email is ignored with no message shown.
        if (!string.IsNullOrEmpty(email)) {
            LoginManager.instance.RestorePassword(email);            
        }
    }

    public void LogInWithEmail() {
        // Both fields must be non-empty; otherwise nothing happens and no hint is shown.
        if(!string.IsNullOrEmpty(login_EmailInputField.text) && !string.IsNullOrEmpty(login_PasswordInputField.text)) {
            LoginManager.instance.LogInZENVOBEX(login_EmailInputField.text, login_PasswordInputField.text);            
        }
    }

    public void LogInWithFB() {        
		LoginManager.instance.LogInFB();
	}
    
    // Menu
    public void OpenRegisterPanel() {
       OpenPanel(SubPanel.Register);
    }

    public void OpenCloseSessionPanel() {
       OpenPanel(SubPanel.CloseSession);
    }

    public void OpenPassRecoveryPanel() {
       OpenPanel(SubPanel.RecoverPass);           
    }
    
    //Close
    public void ClosePanel(int panel) {
       // The int from a UI button is cast to SubPanel, so it must follow the enum order; closing
       // any sub-panel above 0 brings Login back.
       ClosePanel((SubPanel)panel);
       // Closing Login (0) hides the whole panel, returning to the menu beneath it.
       if(panel == 0) { // back to menu
           this.gameObject.SetActive(false);
       }
    }

    public void OpenZenvobexWeb() {
        string web = "http://www.cardstudio.example";
        Application.OpenURL(web);
    }

    public void OpenTermsAndConditions() {
        string web = "http://www.cardstudio.example/terminosycondiciones";
        Application.OpenURL(web);
    }

    public void OpenPrivacyPolitics() {
        string web = "http://www.cardstudio.example/privacidad";
        Application.OpenURL(web);
    }
    #endregion

    #region Utils funtions section
    private void InitializeErrorCodesMap() {
        // New dictionaries are built on each call, so running it from both OnEnable and Start does
        // not raise duplicate-key errors from Add.
        loginErrorMsg = new Dictionary<string, string>();
        registerErrorMsg = new Dictionary<string, string>();
        genericErrorMsg = new Dictionary<string, string>();

        //login error codes
        loginErrorMsg.Add("401","logIn_txt_error_s_401");
        loginErrorMsg.Add("403","logIn_txt_error_s_403");
        loginErrorMsg.Add("406","logIn_txt_error_s_406");
        loginErrorMsg.Add("409","logIn_txt_error_s_409");
        loginErrorMsg.Add("500","logIn_txt_error_s_500");
        loginErrorMsg.Add("503","logIn_txt_error_s_503");

        //register error codes
        registerErrorMsg.Add("400", "logIn_txt_error_r_400");
        registerErrorMsg.Add("409","logIn_txt_error_r_409");
        registerErrorMsg.Add("500","logIn_txt_error_r_500");

        genericErrorMsg.Add("300","logIn_txt_error_g_300");        
        genericErrorMsg.Add("510","logIn_txt_error_g_510");
    }

    private string handleErrorCode(string errorCode, PanelLogin.ErrorEventType errorType) {

        if (errorType == ErrorEventType.Login) {
            foreach(var code in loginErrorMsg) {
                // An entry matches when the incoming error text contains the code, or when the key
                // text contains the error, so raw server messages and bare codes both resolve.
                // Example: a login error text holding "403" yields logIn_txt_error_s_403. The
                // first entry enumerated that matches wins.
                if (errorCode.Contains(code.Key) || code.Value.Contains(errorCode)) {
                    return code.Value;
                }
            }
        } else if(errorType == ErrorEventType.Register) {
            foreach (var code in registerErrorMsg) {
                if (errorCode.Contains(code.Key) || code.Value.Contains(errorCode)) {
                    return code.Value;
                }
            }
        } else if(errorType == ErrorEventType.Generic) {
            foreach (var code in genericErrorMsg) {
                if (errorCode.Contains(code.Key) || code.Value.Contains(errorCode)) {
                    return code.Value;
                }
            }
        }
        // Returned when nothing matches; callers pass it to GetLocalizedValue like any other key.
        return "Unknow Error";
    }

    private void CleanInputFields() {
        login_EmailInputField.text = string.Empty;
        login_PasswordInputField.text = string.Empty;
        register_EmailInputField.text = string.Empty;
        register_PasswordInputField.text = string.Empty;
        register_RePasswordInputField.text = string.Empty;
    }

    private void OpenPanel(SubPanel subPanel) {
        for (int i = 0; i < panels.Count; i++) {
            // Only the child whose list index equals the enum value stays active. Example:
            // Register (1) leaves only panels[1] visible.
            panels[i].SetActive(((int)subPanel == i));
        }
    }

    // Open panel
    private void OpenPanel(int subPanel) {
        for (int i = 0; i < panels.Count; i++) {
            panels[i].SetActive((subPanel == i));
        }
    }

    //Close panel
    private void ClosePanel(SubPanel subPanel) {
        // Closing any sub-panel other than Login falls back to Login, so only closing Login leaves
        // no sub-panel active.
        panels[(int)subPanel].SetActive(false);
        if((int)subPanel > 0) {            
            panels[0].SetActive(true);
        }
    }

    private void SetNotLogged() {
        LogOutBtn.SetActive(false);
        LogInBtn.SetActive(true);
        if (playerName != null) {
            playerName.text = string.Empty;
        }
        if (playerAvatar != null) {            
            playerAvatar.sprite = img_defaultAvatar;
        }
        // The session is also cleared in LoginManager, so a later Start does not restore it.
        LoginManager.instance.currentLoggedUser = null;
        // Premium is reset to false and the ad-removal key is removed, then saved at once so the
        // logged-out state persists after a restart.
        PlayerPrefs.SetString("PremiumUser", "false");
		PlayerPrefs.DeleteKey("removeAds");
        PlayerPrefs.Save();
    }

    private void SetLoggedUser(ElvitroModule.User user, bool isPremium) {
        LoginManager.instance.currentLoggedUser = user;
        LogInBtn.SetActive(false);
        LogOutBtn.SetActive(true);
        if (playerName != null) {	        
            playerName.text = user.nickName;
        }
        if (playerAvatar != null) {
            ImageDownloader.GetImageByUrl(user.profilePicturePath, playerAvatar);
        }
        // Every caller here passes the user's active-subscription flag as isPremium.
        PlayerPrefs.SetString("PremiumUser", (isPremium ? "true" : "false"));
        PlayerPrefs.Save();
        // The whole panel is hidden after login; the register-success handler turns it back on
        // right after so its message stays visible.
        this.gameObject.SetActive(false);
        
    }

    private void OnLogOut() {
        SetNotLogged();
		// The VIP badge is hidden on logout, since SetNotLogged does not touch it.
		vip.SetActive(false);
    }

    private void OnAutoLogIn(ElvitroModule.User user) {		
        // Serves both the manager's auto-login event and Start's restore of an existing session,
        // setting the VIP state after the user is applied.
        SetLoggedUser(user, user.hasActiveSubscription);
		isVip(user);        
    }

    private void OnZENVOBEXResetPasswordFailed(string error) {
        // Reset failures are looked up in the generic table (codes 300 and 510), not in the login
        // or register tables.
        OpenErrorPanel(Singleton<LocalizationManager>.Instance.GetLocalizedValue("logIn_title_error"), Singleton<LocalizationManager>.Instance.GetLocalizedValue(handleErrorCode(error, ErrorEventType.Generic)));
    }

    private void OnZENVOBEXResetPasswordSuccess(string message) {
        OpenErrorPanel(Singleton<LocalizationManager>.Instance.GetLocalizedValue("Congratulations"), Singleton<LocalizationManager>.Instance.GetLocalizedValue("MailSended"));
    }

    private void OnZENVOBEXRegisterFailed(string error) {
        OpenErrorPanel(Singleton<LocalizationManager>.Instance.GetLocalizedValue("logIn_title_error"), Singleton<LocalizationManager>.Instance.GetLocalizedValue(handleErrorCode(error, ErrorEventType.Register)));
    }

    private void OnZENVOBEXRegisterSuccess(User user, string code) {
        // The last-step message is shown first; SetLoggedUser then hides this panel, so it is
        // re-enabled to keep the message on screen.
        OpenErrorPanel(Singleton<LocalizationManager>.Instance.GetLocalizedValue("last_register_step_title"), Singleton<LocalizationManager>.Instance.GetLocalizedValue("last_register_step_text"));
        SetLoggedUser(user, user.hasActiveSubscription);
        this.gameObject.SetActive(true);
    }

    private void OnZENVOBEXLogInFailed(string error) {
        OpenErrorPanel(Singleton<LocalizationManager>.Instance.GetLocalizedValue("logIn_title_error"), Singleton<LocalizationManager>.Instance.GetLocalizedValue(handleErrorCode(error, ErrorEventType.Login)));
    }

    private void OnZENVOBEXLogInSuccess(User user, string code) {
        // Closing Login does not open any other sub-panel, and SetLoggedUser then hides the panel.
        ClosePanel(SubPanel.Login);
        SetLoggedUser(user, user.hasActiveSubscription);
		isVip(user);        
    }
    
    private void OnFacebookLogInFailed() {
        // Facebook failures carry no code, so they always show the register-500 message key.
        OpenErrorPanel(Singleton<LocalizationManager>.Instance.GetLocalizedValue("logIn_title_error"), Singleton<LocalizationManager>.Instance.GetLocalizedValue("logIn_txt_error_r_500"));
    }

    private void OnFacebookLogInSuccess(string name, string fbId ) {        
        // The avatar is requested as an 80 by 80 picture for the given id.
        string urlImage = "https://graph.facebook.com/"+fbId+"/picture?width=80&height=80";
		ImageDownloader.GetImageByUrl(urlImage, playerAvatar);
        loggedWithFacebook = true;
    }

    private void isVip(ElvitroModule.User user){
		// An active subscription shows the badge and stores the ad-removal and premium flags;
		// otherwise both flags are cleared and the badge is hidden.
		if (user.hasActiveSubscription) {
			if(vip != null){
				vip.SetActive(true);
				PlayerPrefs.SetString("removeAds", "removeAds");
				PlayerPrefs.SetString ("PremiumUser", "true");
			}
		} else {
			vip.SetActive(false);
			PlayerPrefs.DeleteKey("removeAds");
			PlayerPrefs.SetString ("PremiumUser", "false");
		}
	}
    #endregion
}
