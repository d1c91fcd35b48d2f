/*
 * Describes a promotion: whether it is ready to display, its type, prefab, name and indication
 * tags, plus callback-based loading of its texture and data.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public interface IPromotionData
	{
		bool isReadyToDisplay { get; }

		string promotionType { get; }

		string prefabName { get; }

		string promotionName { get; }

		string[] visualIndicationTags { get; }

		void loadPromotionTexture(Action<Texture2D> onLoad, Action onLoadFailed);

		/// <summary>
		/// Parses a JSON object for a placement; on success the callback gets the promotion and a
		/// string, and onFailure takes no arguments.
		/// </summary>
		void loadData(JSONObject data, string placement, Action<IPromotionData, string> onSuccess, Action onFailure);
	}
}
