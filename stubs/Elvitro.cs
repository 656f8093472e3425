// Stand-in for the ZENVOBEX account service client (namespace ElvitroModule), a sign-in service
// that can't be had here. It is not the real one: accounts live in memory for the run, answers
// come at once (synchronously), and failures carry the codes that PanelLogin's error maps know.
// No subscription can be bought here: hasActiveSubscription is false unless a test sets it.
using System;
using System.Collections.Generic;

namespace ElvitroModule
{
	public class User
	{
		public string email;
		public string password;
		public string nickName;
		public string profilePicturePath;
		public string thumbnailPicturePath;
		public string ipAddress;
		public bool hasActiveSubscription;

		/// <summary>Reads what ConvertUserToJson writes; missing fields stay empty.</summary>
		public static User CreateUserFromJson(JSONObject json)
		{
			User user = new User();
			user.email = Field(json, "email");
			user.nickName = Field(json, "nickName");
			user.profilePicturePath = Field(json, "profilePicturePath");
			user.thumbnailPicturePath = Field(json, "thumbnailPicturePath");
			user.ipAddress = Field(json, "ipAddress");
			user.hasActiveSubscription = json["hasActiveSubscription"] != null && json["hasActiveSubscription"].ToBool();
			return user;
		}

		/// <summary>The account without its password (the game keeps it in PlayerPrefs).</summary>
		public JSONObject ConvertUserToJson()
		{
			JSONObject json = new JSONObject();
			json.AddField("email", email);
			json.AddField("nickName", nickName);
			json.AddField("profilePicturePath", profilePicturePath);
			json.AddField("thumbnailPicturePath", thumbnailPicturePath);
			json.AddField("ipAddress", ipAddress);
			json.AddField("hasActiveSubscription", hasActiveSubscription);
			return json;
		}

		internal User Copy()
		{
			return (User)MemberwiseClone();
		}

		private static string Field(JSONObject json, string name)
		{
			return json[name] == null ? null : json[name].ToStringUnquoted();
		}
	}

	public class UserServices
	{
		public event Action<User, string> onAuthSuccessfull;
		public event Action<string> onAuthFail;
		public event Action<User, string> onCreateSuccessfull;
		public event Action<string> onCreateFail;
		public event Action<string> onResetPasswordSuccess;
		public event Action<string> onResetPasswordFail;

		private readonly Dictionary<string, User> accounts = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Registers the account: "400" without an e-mail, "409" when it is taken.</summary>
		public void CreateUser(User user)
		{
			if (user == null || string.IsNullOrEmpty(user.email))
			{
				if (onCreateFail != null) onCreateFail("400");
			}
			else if (accounts.ContainsKey(user.email))
			{
				if (onCreateFail != null) onCreateFail("409");
			}
			else
			{
				User account = user.Copy();
				account.hasActiveSubscription = false;
				accounts[account.email] = account;
				if (onCreateSuccessfull != null) onCreateSuccessfull(account.Copy(), "201");
			}
		}

		/// <summary>Signs in a registered e-mail with its password, else fails "401".</summary>
		public void Auth(string email, string password)
		{
			User account;
			if (email != null && accounts.TryGetValue(email, out account) && account.password == password)
			{
				if (onAuthSuccessfull != null) onAuthSuccessfull(account.Copy(), "200");
			}
			else if (onAuthFail != null)
			{
				onAuthFail("401");
			}
		}

		/// <summary>Signs in with a social account, creating the account on its first log-in.</summary>
		public void AuthFacebook(string fbId, string accessToken, string email, string name)
		{
			User account;
			if (!accounts.TryGetValue(email, out account))
			{
				account = new User();
				account.email = email;
				account.nickName = name;
				account.profilePicturePath = "https://graph.facebook.com/" + fbId + "/picture?width=80&height=80";
				account.thumbnailPicturePath = account.profilePicturePath;
				accounts[email] = account;
			}
			if (onAuthSuccessfull != null) onAuthSuccessfull(account.Copy(), "200");
		}

		/// <summary>"Sends" the reset mail to a registered e-mail, else fails "300".</summary>
		public void ResetPassword(string email)
		{
			if (email != null && accounts.ContainsKey(email))
			{
				if (onResetPasswordSuccess != null) onResetPasswordSuccess("Reset mail sent to " + email);
			}
			else if (onResetPasswordFail != null)
			{
				onResetPasswordFail("300");
			}
		}

		/// <summary>For tests only: gives or takes a registered account's subscription.</summary>
		public void SetActiveSubscription(string email, bool active)
		{
			accounts[email].hasActiveSubscription = active;
		}

		/// <summary>For tests only: forgets every account and every subscriber (call it before the LoginManager wakes).</summary>
		public void Reset()
		{
			accounts.Clear();
			onAuthSuccessfull = null;
			onAuthFail = null;
			onCreateSuccessfull = null;
			onCreateFail = null;
			onResetPasswordSuccess = null;
			onResetPasswordFail = null;
		}
	}

	public static class ElvitroManager
	{
		public static readonly UserServices userServices = new UserServices();
	}
}
