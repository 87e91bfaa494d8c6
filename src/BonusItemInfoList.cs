using System;
using System.Globalization;
using System.Threading;
using LitJson;
using UnityEngine;

//this is used to load in JSON data with information about bonus items, icons, descriptions etc
//the structure is identical to the JSON file so that data can be easily extracted
[Serializable]
public class BonusItemInfoList
{
	public BonusItemInfo[] mItems; //array of info structs

	static string mResourceName; //name of resource that was loaded

	static BonusItemInfoList _instance = null; //singleton instance

	//static function to create singleton instance and verify if the new database has been loaded.
	public static BonusItemInfoList CreateFromResource(string resourceName)
	{
		// Only the first successful load is kept. A failed load, or one that throws, leaves
		// _instance null, so a later call tries again.
		if (_instance == null)
		{
			BonusItemInfoList list = new BonusItemInfoList();
			//load from the specified resource file
			if (list.LoadFromResource(resourceName))
			{
				_instance = list;
				BonusItemInfoList.mResourceName = resourceName;
			}
		}
		// report if someone has asked to load a different resource
		if (BonusItemInfoList.mResourceName != resourceName)
		{
			// A different name still gets the list loaded first; it is only logged.
			Debug.Log(
				"Warning: Trying to load database of resource name: " + resourceName + ", but already loaded: " +
				BonusItemInfoList.mResourceName);
		}
		// Null if the load failed.
		return _instance;
	}

	public bool LoadFromResource(string resourceName)
	{
		Debug.Log("loading from resource");
		JsonData json;

		var loadedText = Resources.Load(resourceName) as TextAsset;
		// Forces the invariant culture on the current thread so decimals parse with '.' on any
		// device locale. The setting stays on the thread after this call.
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Debug.Log("LitJson.JsonMapper.ToObject() " + resourceName + ".  Separator[" +
		          CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "]\n");
		// The top level must be an array of objects, read by index below.
		json = JsonMapper.ToObject(loadedText.text);


		//if errors then return
		if (json == null)
			return false;
		//no symbols specified
		if (json.Count <= 0)
			return false;
		//there are a number of items in the database, make an array big enough to hold these
		mItems = new BonusItemInfo[json.Count];

		//itterate through all entries in JSON file and populate list
		for (int i = 0; i < json.Count; i++)
		{
			//create space for item
			mItems[i] = new BonusItemInfo();

			json[i].Read("uuid", ref mItems[i].mUuid);
			json[i].Read("parentuuid", ref mItems[i].mParentUuid);
			json[i].Read("name", ref mItems[i].mName);
			json[i].Read("minlevel", ref mItems[i].mMinLevel);
			json[i].Read("icon", ref mItems[i].mIcon);
			json[i].Read("description", ref mItems[i].mDescription);
			json[i].Read("price", ref mItems[i].mPrice);
			json[i].Read("type", ref mItems[i].mType);
		}
		return true;
	}

	//method to get the number of items the database holds
	public int GetNumItems()
	{
		if (mItems == null)
			return 0;
		//return the length of the items array
		return mItems.Length;
	}

	//method to get the reference to an item in the library based on id
	public BonusItemInfo GetItem(int id)
	{
		//return a reference to the actual item
		return mItems[id];
	}

	//find this item given it's UUID.  Items that are sideways IAP packs may have a type = IAP, but parentuuid set so that
	//the actual item can be referenced.
	public BonusItemInfo FindItemByUuid(int uuid)
	{
		// Linear scan where the first matching uuid wins. Returns null when none matches.
		for (var i = 0; i < mItems.Length; i++)
		{ if (mItems[i].mUuid == uuid) return mItems[i]; }

		return null;
	}
}
