/*
 * Serializable string-keyed dictionary types, one closed StringKeyDictionary subclass per value
 * type: string, AssetObject and TimeContentList.
 */
using System;
using WelviDor.Data.Asset;

namespace WelviDor
{
	[Serializable]
	public class StringDictionary : StringKeyDictionary<string> { }

	[Serializable]
	public class AssetDictionary : StringKeyDictionary<AssetObject> { }

	[Serializable]
	public class TimeContentDictionary : StringKeyDictionary<TimeContentList> { }
}
