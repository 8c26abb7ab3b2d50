/*
 * Manages Unity asset bundles through AssetBundleManager. A lazily created, persistent component
 * indexes every bundle in the manifest by its first path segment. It then downloads, loads and
 * unloads bundles by category as scenes change. initialize must run first, because the preload,
 * scene and locale coroutines read the category index and the DatabaseManager it stores. Static
 * helpers build bundle and asset names from IDs and either load assets with retries or read them
 * from bundles already loaded, while dino instances are tracked per bundle so Update can unload
 * bundles whose instances are gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LitJson;
using AssetBundles;

public class AssetBundleResources : MonoBehaviour {

	private static AssetBundleResources _instance;
	
	/// <summary>
	/// Creates the singleton on the first call, on a new GameObject marked DontDestroyOnLoad so it
	/// survives scene changes. The static coroutine helpers start their coroutines on this
	/// instance.
	/// </summary>
	public static AssetBundleResources getRuntime() 
	{	
		if (_instance == null) 
		{
			GameObject obj = new GameObject("_AssetBundleResources");
			DontDestroyOnLoad (obj);
			_instance = obj.AddComponent<AssetBundleResources>();
		}
		return _instance;
	}
	
	private DatabaseManager dbManager;
	/// <summary>
	/// Bundle names grouped by category. After initialize, every Category value has a list,
	/// possibly empty, so lookups by category never miss.
	/// </summary>
	private Dictionary<Category, List<string>> allAssetBundleNames;
	/// <summary>
	/// Tracks which dino bundles still have live instances; see ResourceUsing.
	/// </summary>
	private ResourceUsing dinoResourceUsing;
	
	public IEnumerator initialize(DatabaseManager dbManager) 
	{
		// Bundles are fetched from the resource URL, under a folder named for the current
		// platform.
		AssetBundleManager.BaseDownloadingURL = DBCommandBase.resourceURL + "AssetBundle/" + Utility.GetPlatformName () + "/";
		this.dbManager = dbManager;
		if (dinoResourceUsing == null) 
		{
			dinoResourceUsing = new ResourceUsing();
		}
		else 
		{
			// Previously tracked dino bundles are released, and every bundle is unloaded, before
			// the index is rebuilt.
			dinoResourceUsing.releaseAll();
		}
		AssetBundleManager.UnloadAllAssetBundles();
		
		// The manifest is loaded only when AssetBundleManager does not hold one yet.
		if (AssetBundleManager.AssetBundleManifestObject == null) {
			yield return StartCoroutine(loadAssetAsync(AssetBundleManager.Initialize));
		}
		AssetBundleManifest manifest = AssetBundleManager.AssetBundleManifestObject;
		allAssetBundleNames = new Dictionary<Category, List<string>>();
		// The enum values run from 0 to 7 without gaps, so casting each index yields every
		// Category.
		int enumCount = Enum.GetNames(typeof(Category)).Length;
		for (int i = 0; i < enumCount; i++) 
		{
			allAssetBundleNames.Add((Category)i, new List<string>());
		}
		if (manifest != null) 
		{
			string[] allNames = manifest.GetAllAssetBundles();
			for (int i = 0; i < allNames.Length; i++) 
			{
				// The category is the text before the first slash, so "dino/dinoskin_10770" gives
				// "dino". A name without a slash is used whole. A prefix that Enum.Parse rejects,
				// including one that differs only in case, lands in others.
				int idx = allNames[i].IndexOf("/");
				string categoryName; 
				if(idx == -1) 
				{
					categoryName = allNames[i];
				}
				else 
				{
					categoryName = allNames[i].Substring(0, idx);
				}
				Category category;
				try 
				{
					category = (Category)Enum.Parse(typeof(Category), categoryName);
				}
				catch(Exception) 
				{
					category = Category.others;
				}
				allAssetBundleNames[category].Add(allNames[i]);
			}
		}
	}
	

	/// <summary>
	/// True only if every name from getPreloadAssetBundleNames is on disk; an empty list gives
	/// true.
	/// </summary>
	public bool isAllPreloadAssetBundleAtDisk() 
	{
		string[] assetBundleNames = getPreloadAssetBundleNames();
		for (int i = 0; i < assetBundleNames.Length; i++) 
		{
			if (!AssetBundleManager.IsAssetBundleAtDisk(assetBundleNames[i])) 
			{
				return false;
			}
		}
		return true;
	}

	public string[] getPreloadAssetBundleNames() 
	{
		List<string> result = new List<string>();
		foreach (Category category in allAssetBundleNames.Keys) 
		{
			if (category != Category.dino) 
			{
				result.AddRange(allAssetBundleNames[category]);
			}
		}
		// While the tutorial stage lies strictly between 1000 and MissionCenter.tutorialEnded,
		// only the seven listed dino skins are preloaded; otherwise every dino bundle is. Bundles
		// of all other categories are always included.
		if (dbManager.missionCenter.getTutorialStage() > 1000 && dbManager.missionCenter.getTutorialStage() < MissionCenter.tutorialEnded)
        {
			// tutorial dino
            result.Add("dino/dinoskin_10770");
            result.Add("dino/dinoskin_10780");
            result.Add("dino/dinoskin_10460");
            result.Add("dino/dinoskin_19960");
            result.Add("dino/dinoskin_19970");
            result.Add("dino/dinoskin_19980");
            result.Add("dino/dinoskin_19990");
        }
        else
        {
            result.AddRange(allAssetBundleNames[Category.dino]);
        }
        return result.ToArray();
	}

	/// <summary>
	/// Reports (bundle number, total, overall fraction) for each bundle. With 4 bundles the second
	/// spans 0.25 to 0.5, so download progress 0.5 reports 0.375. A bundle already on disk jumps
	/// straight to its end value, and a downloaded bundle is unloaded again right after loading.
	/// </summary>
	public IEnumerator preloadAssetBundles(Action<int, int, float> loadingProgress) 
	{
		string[] initLoadBundleNames = getPreloadAssetBundleNames();
		for (int i = 0; i < initLoadBundleNames.Length; i++) 
		{
			float from = (float)i/(float)initLoadBundleNames.Length;
			float to = (float)(i + 1) / (float)initLoadBundleNames.Length;
			if(!AssetBundleManager.IsAssetBundleAtDisk(initLoadBundleNames[i])) 
			{
				yield return StartCoroutine(loadAssetBundle(initLoadBundleNames[i], (p) => {
					loadingProgress(i + 1, initLoadBundleNames.Length, Mathf.Lerp(from, to, p));
				}));
				AssetBundleManager.UnloadAssetBundle(initLoadBundleNames[i]);
			}
			else 
			{
				loadingProgress(i+1, initLoadBundleNames.Length, to);
			}
		}
	}

	/// <summary>
	/// Runs between scenes and always unloads background bundles first. Unloads for the previous
	/// scene happen before loads for the next, so going from PVPTest to PVPTest unloads the ability
	/// and soldier bundles and then loads them again.
	/// </summary>
	public IEnumerator resourcesControllOnLoadingScene(string prvScene, string nxtScene) 
	{
		for (int i = 0; i < allAssetBundleNames[Category.background].Count; i++)
		{
			AssetBundleManager.UnloadAssetBundle(allAssetBundleNames[Category.background][i]);
		}
		if (nxtScene == "PVPTest") 
		{
			TribalInfoObject tribal;
			// In replay mode, the backed-up tribe supplies the dino whose bundle is kept.
			if (dbManager.pvpSetInfoObject.pvpMode == PvpModeSet.replay) 
			{
				tribal = dbManager.tribeInfoBackup;
			}
			else 
			{
				tribal = dbManager.tribeInfo;
			}
			List<string> exceptions = new List<string>();
			// Only the first dino's skin bundle is spared. Skin 7 is formatted as "007", which
			// gives "dino/dinoskin_007".
			exceptions.Add(dinoAssetBundleName((tribal.dinos[0].curSkin).ToString("000")));
			dinoResourceUsing.releaseAll(exceptions);
		}
		if (prvScene == "PVPTest") 
		{
			for (int i = 0; i < allAssetBundleNames[Category.ability].Count; i++)
			{
				AssetBundleManager.UnloadAssetBundle(allAssetBundleNames[Category.ability][i]);
			}
			for (int i = 0; i < allAssetBundleNames[Category.soldier].Count; i++)
			{
				AssetBundleManager.UnloadAssetBundle(allAssetBundleNames[Category.soldier][i]);
			}
		}

		if (nxtScene == "DVD") 
		{
			TribalInfoObject tribalInfo = dbManager.tribeInfo;
			List<string> exceptions = new List<string>();
			exceptions.Add(dinoAssetBundleName((tribalInfo.dinos[0].curSkin).ToString("000")));
			// DVD keeps the first dino skin of both the player and the enemy.
			exceptions.Add (dinoAssetBundleName (dbManager.enemyTribeInfo.dinos [0].curSkin.ToString ("000")));
			dinoResourceUsing.releaseAll(exceptions);
			for (int i = 0; i < allAssetBundleNames[Category.ability].Count; i++)
			{
				yield return StartCoroutine(loadAssetBundle(allAssetBundleNames[Category.ability][i]));
			}
		}

		if (prvScene == "DVD" && nxtScene != "DVD") 
		{
			for (int i = 0; i < allAssetBundleNames[Category.ability].Count; i++)
			{
				AssetBundleManager.UnloadAssetBundle(allAssetBundleNames[Category.ability][i]);
			}
		}

		if (nxtScene == "SLG") 
		{
			for (int i = 0; i < allAssetBundleNames[Category.soldier].Count; i++)
			{
				yield return StartCoroutine(loadAssetBundle(allAssetBundleNames[Category.soldier][i]));
			}
		}

		if (nxtScene == "PVE") 
		{
			for (int i = 0; i < allAssetBundleNames[Category.soldier].Count; i++)
			{
				yield return StartCoroutine(loadAssetBundle(allAssetBundleNames[Category.soldier][i]));
			}
		}

		if (nxtScene == "PVPTest") 
		{
			for (int i = 0; i < allAssetBundleNames[Category.soldier].Count; i++)
			{
				yield return StartCoroutine(loadAssetBundle(allAssetBundleNames[Category.soldier][i]));
			}
			for (int i = 0; i < allAssetBundleNames[Category.ability].Count; i++)
			{
				yield return StartCoroutine(loadAssetBundle(allAssetBundleNames[Category.ability][i]));
			}
		}
	}
	
	/// <summary>
	/// Reads three text assets from the bundle for the lowercased locale and passes them to
	/// getLocaleData in that order, then unloads the bundle. The same request variable is reused,
	/// each time set by a successful load.
	/// </summary>
	public IEnumerator loadLocaleData() 
	{
		string localeBundleName = "locale/" + dbManager.locale.ToLower();
		AssetBundleLoadAssetOperation request = null;
		yield return StartCoroutine(loadAssetAsync(()=>AssetBundleManager.LoadAssetAsync(localeBundleName, "Locale_STR", typeof(TextAsset)), (r)=> {request = r;}));
		string Locale_STR = request.GetAsset<TextAsset>().text;
		yield return StartCoroutine(loadAssetAsync(()=>AssetBundleManager.LoadAssetAsync(localeBundleName, "NPClines", typeof(TextAsset)), (r)=> {request = r;}));
		string NPClines = request.GetAsset<TextAsset>().text;
		yield return StartCoroutine(loadAssetAsync(()=>AssetBundleManager.LoadAssetAsync(localeBundleName, "Cutscenes", typeof(TextAsset)), (r)=> {request = r;}));
		string Cutscenes = request.GetAsset<TextAsset>().text;
		dbManager.getLocaleData(Locale_STR, NPClines, Cutscenes);
		AssetBundleManager.UnloadAssetBundle(localeBundleName);
	}
	
	public static IEnumerator createBackground(int backgroundID, Vector3 origin, Action<Background> setBackground) 
	{
		// ID 5 gives the asset "Background_05" in the bundle "background/background_05". The
		// bundle name is lowercased, but the asset name keeps its case.
		string assetName = "Background_" + backgroundID.ToString("00");
		string assetBundleName = ("background/" + assetName).ToLower();
		AssetBundleLoadAssetOperation request = null;
		yield return getRuntime().StartCoroutine(loadAssetAsync(()=>AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject)), (r)=> {request = r;}));
		var backgroundObj = request.GetAsset<GameObject>();
		setBackground (GameObject.Instantiate (backgroundObj, origin, Quaternion.identity).GetComponent<Background> ());
	}
	
	public static IEnumerator loadAudioBGM(Action<AudioClip[]> setAudioClips) 
	{
		AssetBundleLoadAssetOperation request = null;
		yield return getRuntime().StartCoroutine(loadAssetAsync(()=>AssetBundleManager.LoadAllAssetsAsync("audio/bgm", typeof(AudioClip)), (r)=> {request = r;}));
		setAudioClips(request.GetAllAssets<AudioClip>());
	}

	/// <summary>
	/// Reads only from an ability bundle that is already loaded, which
	/// resourcesControllOnLoadingScene does when entering DVD or PVPTest. Returns null otherwise,
	/// or when the asset is missing.
	/// </summary>
	public static Transform getAbilityPrefab(string abilityAssetName) 
	{
		var loadedObj = AssetBundleManager.GetLoadedAsset<GameObject>(getAbilityBundleName(abilityAssetName),  abilityAssetName);
		if (loadedObj == null) 
		{
            return null;
		}
		return loadedObj.transform;
	}

	/// <summary>
	/// Builds the bundle name from the first two underscore-separated parts, lowercased, so
	/// "Fire_Ball_Big" gives "ability/fire_ball". The asset name needs at least two parts.
	/// </summary>
	public static string getAbilityBundleName(string abilityAssetName) 
	{
		char[] splitSeparate = {'_'};
		string[] separated = abilityAssetName.Split(splitSeparate);
		string name = "ability/";
		for (int i = 0; i < 2; i++) 
		{
			if (i != 0) 
			{
				name += "_";
			}
			name += separated[i].Substring(0, separated[i].Length).ToLower();
		}
		return name;
	}

	public static IEnumerator loadDinoPrefab(string dinoSkinID, Action<GameObject> setDinoPrefab) 
	{
		string assetName = "DinoSkin_" + dinoSkinID;
		string assetBundleName = dinoAssetBundleName(dinoSkinID);

		AssetBundleLoadAssetOperation request = null;
		yield return getRuntime().StartCoroutine(loadAssetAsync(()=>AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject)), (r)=> {request = r;}));
		setDinoPrefab(request.GetAsset<GameObject>());
	}

	/// <summary>
	/// Loads the prefab, instantiates it and registers the instance against its bundle. The bundle
	/// stays loaded until the instance is destroyed and Update releases it.
	/// </summary>
	public static IEnumerator createDinoObject(string dinoSkinID, Vector3 position, Quaternion rotation, Action<GameObject> setDinoObj) 
	{
		string assetBundleName = dinoAssetBundleName(dinoSkinID);
		GameObject prefab = null;
		yield return getRuntime().StartCoroutine(loadDinoPrefab(dinoSkinID, (obj)=> {prefab = obj;}));
		var dinoObj = GameObject.Instantiate(prefab, position, rotation);
		getRuntime().dinoResourceUsing.addUsing(assetBundleName, dinoObj);
		setDinoObj(dinoObj);
	}
	
	/// <summary>
	/// Unlike loadDinoPrefab, this loads nothing; it reads from a dino bundle that must already be
	/// loaded.
	/// </summary>
	public static Material loadDinoCutoffMaterial(string dinoSkinID) 
	{
		string materialName = "dino_" + dinoSkinID + "_Material (Cutoff)";
		string assetBundleName = dinoAssetBundleName(dinoSkinID);
		return AssetBundleManager.GetLoadedAsset<Material>(assetBundleName, materialName);
	}
	
	private static string dinoAssetBundleName(string dinoSkinID) 
	{
		return "dino/dinoskin_" + dinoSkinID;
	}
	
	/// <summary>
	/// All soldiers share the bundle soldier/soldier_all, which is loaded on entering SLG, PVE or
	/// PVPTest. Until then, these lookups return null.
	/// </summary>
	public static Transform getSoldierPrefab(string soldierID) 
	{
		string assetName = "Soldier_" + soldierID;
		string assetBundleName = "soldier/soldier_all";
		var loadedObj = AssetBundleManager.GetLoadedAsset<GameObject>(assetBundleName, assetName);
		if (loadedObj == null) 
		{
            return null;
		}
		return loadedObj.transform;
	}

	public static Transform getSoldierUIPrefab(string soldierID) 
	{
		string assetName = "Soldier_" + soldierID + "_UI";
		string assetBundleName = "soldier/soldier_all";
		var loadedObj = AssetBundleManager.GetLoadedAsset<GameObject>(assetBundleName, assetName);

		if (loadedObj == null) 
		{
            return null;
		}
		return loadedObj.transform;
	}

	public static Material loadSoldierDefaultMaterial(string soldierID) 
	{
		string materialName = soldierID + "_Material (Default)";
		string assetBundleName = "soldier/soldier_all";
		return AssetBundleManager.GetLoadedAsset<Material>(assetBundleName,  materialName);
	}

	public static Material loadSoldierCutoffMaterial(string soldierID) 
	{
		string materialName = soldierID + "_Material (Cutoff)";
		string assetBundleName = "soldier/soldier_all";
		return AssetBundleManager.GetLoadedAsset<Material>(assetBundleName,  materialName);
	}

	/// <summary>
	/// The pvpbuff text is parsed as JSON. The "buff" and "dvdBuff" values are each passed on only
	/// when the root is an object that holds that key.
	/// </summary>
	public IEnumerator loadPvpBuffData ()
	{
		string bundleName = "data/pvpbuff";
		AssetBundleLoadAssetOperation request = null;
		yield return StartCoroutine(loadAssetAsync(()=>AssetBundleManager.LoadAssetAsync(bundleName, "pvpbuff", typeof(TextAsset)), (r)=> {request = r;}));

		var data = JsonMapper.ToObject(request.GetAsset<TextAsset>().text);

		if (data.IsObject && data.Contains("buff"))
			dbManager.parsePVPBuffData(data["buff"]);

		if (data.IsObject && data.Contains("dvdBuff"))
			dbManager.parseDVDBuffData(data["dvdBuff"]);

		yield return null;
	}
	
	/// <summary>
	/// Every frame, dino bundles whose instances have all been destroyed are unloaded, but only
	/// while more than 10 bundles are tracked.
	/// </summary>
	void Update () 
	{
		if (dinoResourceUsing != null)
			dinoResourceUsing.releaseAllUnused (10);
	}
	
	/// <summary>
	/// Adds the element only when it is absent, so addRange keeps the list free of duplicates.
	/// </summary>
	private void add(List<int> list, int element) 
	{
		if (!list.Contains(element)) 
		{
			list.Add(element);
		}
	}
	
	private void addRange(List<int> list, int[] elements) 
	{
		for (int i = 0; i < elements.Length; i++) 
		{
			add(list, elements[i]);
		}
	}

    /// <summary>
    /// Makes up to four attempts: the first plus three retries. After the fourth error, the error
    /// dialog runs and the coroutine ends.
    /// </summary>
    private static IEnumerator loadAssetBundle(string bundleName, Action<float> progress = null) 
	{
		int retryCount = 3;
		while (true) 
		{
			string error = string.Empty;
			yield return getRuntime().StartCoroutine(AssetBundleManager.LoadAssetBundleToDiskAndMemory(
										bundleName, 
										progress, 
                                        (e)=> {error = e;}));
			if (!string.IsNullOrEmpty (error)) 
			{
				if (retryCount <= 0) 
				{
					yield return getRuntime().StartCoroutine(errorHandler(error));
					break;
				}
				retryCount--;
			}
			else 
			{
				break;	
			}
		}
	}
	
	/// <summary>
	/// Uses the same retry count as loadAssetBundle. setAsset is called only on success. When the
	/// factory returns null, or the last retry fails, it is not called, so the caller's request
	/// variable keeps its old value.
	/// </summary>
	private static IEnumerator loadAssetAsync(Func<AssetBundleLoadAssetOperation> loadAssetAsync, 
	                                          Action<AssetBundleLoadAssetOperation> setAsset = null) 
	{
		int retryCount = 3;
		while (true) 
		{
			var request = loadAssetAsync();
			if (request == null) 
			{
				yield break;
			}
			yield return request;
            string error = request.getErrorMessage();

			if (!string.IsNullOrEmpty (error)) 
			{
				if (retryCount <= 0) 
				{
					yield return getRuntime().StartCoroutine(errorHandler(error));
					yield break;
				}
				retryCount--;
			}
			else 
			{
				if (setAsset != null) 
				{
					setAsset(request);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Shows a localized system error with the error text appended after a &lt;p&gt; marker, waits
	/// for confirmation, then reboots through DatabaseManager.
	/// </summary>
	private static IEnumerator errorHandler(string error) 
	{
		if (!string.IsNullOrEmpty (error)) 
		{
			var message = DatabaseManager.getRuntime().localeString("connection", "systemError");
			message += "<p>" + error;
			
			yield return getRuntime().StartCoroutine(SystemDialog.confirmDialog(message, string.Empty));
			DatabaseManager.reboot();
		}
	}

	/// <summary>
	/// Names match the first path segment of bundle names; others collects every name that matches
	/// none of them.
	/// </summary>
	private enum Category 
	{
		locale, background, audio, ability, dino, soldier, data, others
	}
	
	/// <summary>
	/// Maps a dino bundle name to the objects using it, so a bundle can be unloaded once none are
	/// left.
	/// </summary>
	private class ResourceUsing 
	{
		// assetBundleName, referencing objects
		private Dictionary<string, List<UnityEngine.Object>> referenceTable = new Dictionary<string, List<UnityEngine.Object>>();

		/// <summary>
		/// Adding the same object twice records it twice.
		/// </summary>
		public void addUsing(string bundleName, UnityEngine.Object refObj) 
		{
			List<UnityEngine.Object> refObjs;
			if (referenceTable.ContainsKey(bundleName)) 
			{
				refObjs = referenceTable[bundleName];
			}
			else 
			{
				refObjs = new List<UnityEngine.Object>();
				referenceTable.Add(bundleName, refObjs);
			}
			refObjs.Add(refObj);
		}

		/// <summary>
		/// Forgets all entries without unloading any bundle.
		/// </summary>
		public void clear() 
		{
			referenceTable.Clear();
		}
		public void releaseAllUnused(int keepCount) 
		{
			List<string> removeNames = null;
			foreach (string bundleName in referenceTable.Keys) 
			{
				var refObjs = referenceTable[bundleName];
				for (int i = 0; i < refObjs.Count; i++) 
				{
					// Unity's == treats destroyed objects as null, so this drops destroyed
					// instances. The i-- keeps the index on the item that shifted down.
					if (refObjs[i] == null) 
					{
						refObjs.RemoveAt(i);
						i--;
					}
				}
				// The table count is read before any removal. With 12 entries, 5 of them empty,
				// all 5 are unloaded and 7 remain. With 10 or fewer entries nothing is unloaded,
				// though dead references are still pruned.
				if (refObjs.Count <= 0 && referenceTable.Count > keepCount) 
				{
					AssetBundleManager.UnloadAssetBundle(bundleName);
					if (removeNames == null) 
					{
						removeNames = new List<string>();
					}
					removeNames.Add(bundleName);
				}
				
			}
			// Removal waits until after the loop, because a Dictionary cannot change while its
			// keys are being enumerated.
			if (removeNames != null) 
			{
				for (int i = 0; i < removeNames.Count; i++) 
				{
					referenceTable.Remove(removeNames[i]);
				}
			}
		}
		/// <summary>
		/// Unloads and forgets every tracked bundle that is not in exceptions. Excepted entries
		/// stay tracked along with their instances.
		/// </summary>
		public void releaseAll(List<string> exceptions = null) 
		{
			List<string> removeNames = new List<string>();
			
			foreach (string bundleName in referenceTable.Keys) 
			{
				if (exceptions == null || !exceptions.Contains(bundleName)) 
				{
					AssetBundleManager.UnloadAssetBundle(bundleName);
					removeNames.Add(bundleName);
				}
			}
			
			foreach (string name in removeNames) 
			{
				referenceTable.Remove (name);
			}
		}
	}
}
