using System;
using UnityEngine;

namespace Widow.DynamicValuesPlugin
{
	/// <summary>
	/// Remote values of the game. The values server can't be had, so Initialize reads them from
	/// the JSON file Resources/DynamicValues. Its "adMediator" object is the ad data that Ads reads.
	/// </summary>
	public class DynamicValues
	{
		public event Action onDynamicValuesInstanceCreated;
		public event Action onAdMediatorDataArrived;

		/// <summary>
		/// The ad data ("videoPlacements"), or null until Initialize has read it.
		/// </summary>
		public JSONObject AdMediatorData { get; private set; }

		/// <summary>
		/// Reads the file and raises onDynamicValuesInstanceCreated, then onAdMediatorDataArrived.
		/// Without the file nothing is raised.
		/// </summary>
		public void Initialize()
		{
			TextAsset file = Resources.Load("DynamicValues") as TextAsset;
			if (file == null)
			{
				Debug.LogError("DynamicValues - no DynamicValues file in Resources");
				return;
			}
			JSONObject values = new JSONObject(file.text);
			if (onDynamicValuesInstanceCreated != null)
				onDynamicValuesInstanceCreated();

			AdMediatorData = values["adMediator"];
			if (AdMediatorData != null && onAdMediatorDataArrived != null)
				onAdMediatorDataArrived();
		}
	}
}
