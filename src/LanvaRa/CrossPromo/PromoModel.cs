using System.Collections.Generic;
using UnityEngine;

namespace LanvaRa.CrossPromo
{
	public class PromoModel
	{
		private readonly string _id;
		private readonly long _priority;
		private readonly Dictionary<string, string> _titles;
		private readonly Dictionary<string, string> _descriptions;
		private readonly Dictionary<string, string> _storeUrls;
		private readonly string _imageUrl;
		private Sprite _icon;
		private readonly Dictionary<string, string> _okTexts;
		private readonly Dictionary<string, string> _cancelTexts;

		public PromoModel(string id, long priority, Dictionary<string, string> titles, Dictionary<string, string> descriptions, Dictionary<string, string> storeUrls, string imageUrl, Dictionary<string, string> okTexts, Dictionary<string, string> cancelTexts)
		{
			_id = id;
			_priority = priority;
			_titles = titles;
			_descriptions = descriptions;
			_storeUrls = storeUrls;
			_imageUrl = imageUrl;
			_okTexts = okTexts;
			_cancelTexts = cancelTexts;
		}

		public string Id => _id;
		
		public long Priority => _priority;

		public string Title => GetLocalizedValue(_titles);

		public string Description => GetLocalizedValue(_descriptions);

		public string StoreUrl => _storeUrls[GetPlatformName()];

		public string ImageUrl => _imageUrl;

		public Sprite Icon { get => _icon; set => _icon = value; }

		public string OkText => GetLocalizedValue(_okTexts);
		
		public string CancelText => GetLocalizedValue(_cancelTexts);

		private static string GetLocalizedValue(Dictionary<string, string> values)
		{
			return values.ContainsKey(Application.systemLanguage.ToString()) ? values[Application.systemLanguage.ToString()] : values["English"];
		}

		private static string GetPlatformName()
		{
#if UNITY_ANDROID
			return "Android";
#else
			return "IOS";
#endif
		}
	}
}
