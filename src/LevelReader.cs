/*
 * Loads level layouts as JSON text assets under Resources/Level, parses them with LitJson into
 * JsonLevelManager objects and caches them by level number.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using jalriNor.Devs;
using Assets.Scripts.LevelEditor;

public class LevelReader
{
	public static readonly string JSON_PATH	= Application.dataPath + "/Resources/Level";
	private Dictionary<int, JsonLevelManager> cache;
	
	public LevelReader()
	{
		cache = new Dictionary<int, JsonLevelManager>();
	}
	
	//Methods
	public JsonLevelManager getLevel(int no)
	{
		JsonLevelManager ret;
		// On a miss TryGetValue leaves ret null, which triggers loading.
		cache.TryGetValue(no, out ret);
		
		if (ret == null)
		{
			string jsonString = ReadJson(no.ToString());
			
			if (jsonString != null)
			{
				ret = JsonMapper.ToObject<JsonLevelManager>(jsonString);
				// Only successful parses are cached; a missing level is retried on every call.
				cache.Add(no, ret);
			}
		}
		
		if (ret == null)
		{
			jalriNor.Devs.Logger.D("level no. " + no + " is null");
		}
			
		return ret;
    }
	
	public string ReadJson(string fileName)
    {
		// Resource paths are relative to a Resources folder and omit the extension, so level 7
		// loads Level/7.
		TextAsset textAsset = Resources.Load("Level/" + fileName,typeof(TextAsset)) as TextAsset;
		if (textAsset == null) {
			return null;
		}
        return textAsset.text;
    }

    public string ReadJson(string path,string fileName)
    {
		TextAsset textAsset = Resources.Load("Level/" + fileName) as TextAsset;
		if (textAsset == null) {
			return null;
		}
        return textAsset.text;
    }
}
