namespace Widow.Ads
{
	/// <summary>
	/// One entry of a placement's adNetworkPriority list: { "network": number, "priority": number }.
	/// A lower priority is tried first.
	/// </summary>
	public class AdNetworkPriority
	{
		protected static string NETWORK = "network";
		protected static string PRIORITY = "priority";

		public readonly AdNetworks adNetwork;
		public readonly int priority;

		public AdNetworkPriority(JSONObject json)
		{
			adNetwork = (AdNetworks)json[NETWORK].ToInt();
			priority = json[PRIORITY].ToInt();
		}
	}
}
