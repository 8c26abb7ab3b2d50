using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dino zoo plot in the village, or the arena (which shows the attacking dino and, beside it,
/// the defending one). The dino is loaded from its skin's bundle and stands on the plot; tapping
/// the plot opens the house dialogs for it.
/// </summary>
public class Zoo : MonoBehaviour
{
	public enum Type
	{
		normal,
		arena
	}

	public Type type = Type.normal;
	public DinoZooInfoObject info;
	public Dino dino;
	/// <summary>The arena's defending dino; null on a normal plot.</summary>
	public Dino defendDino;
	public bool newConstructed;
	TribalManager tribalManager;
	DatabaseManager dbManager;
	bool collecting;

	public int id
	{
		get { return info != null ? info.id : -1; }
	}

	public int positionID
	{
		get { return info != null ? info.positionID : -1; }
	}

	public IEnumerator initialize(TribalManager tribalManager, DinoZooInfoObject info)
	{
		this.tribalManager = tribalManager;
		this.info = info;
		dbManager = DatabaseManager.getRuntime();

		UIEventListener listener = GetComponent<UIEventListener>();
		if (listener != null)
		{
			listener.OnTapDelegateList += openZooDlg;
			listener.OnPressEndDelegateList += openZooDlg;
		}

		if (info.dinoID >= 0)
			yield return StartCoroutine(createDino(info.dinoID));
		if (type == Type.arena && dbManager.tribeInfo.arenaDefenderDinoId >= 0)
		{
			DinoDynamicInfoObject defender = dbManager.tribeInfo.dinos.Find(x => x.id == dbManager.tribeInfo.arenaDefenderDinoId);
			if (defender != null)
				yield return StartCoroutine(spawn(defender, Vector3.right * 3f, x => defendDino = x));
		}
	}

	/// <summary>Places the tribe's dino with this id on the plot.</summary>
	public IEnumerator createDino(int dinoID)
	{
		DinoDynamicInfoObject dinoInfo = tribalManager.tribe.dinos.Find(x => x.id == dinoID);
		if (dinoInfo == null)
			yield break;
		info.dinoID = dinoID;
		yield return StartCoroutine(spawn(dinoInfo, Vector3.zero, x => dino = x));
	}

	IEnumerator spawn(DinoDynamicInfoObject dinoInfo, Vector3 offset, Action<Dino> setDino)
	{
		GameObject dinoObj = null;
		yield return StartCoroutine(AssetBundleResources.createDinoObject(dinoInfo.curSkin.ToString("00000"), transform.position + offset, Quaternion.identity, x => dinoObj = x));
		if (dinoObj == null)
			yield break;
		dinoObj.transform.parent = transform;
		Dino d = dinoObj.GetComponent<Dino>();
		d.updateDynamicData(dinoInfo);
		setDino(d);
	}

	/// <summary>Takes the dino off the plot.</summary>
	public void removeDino()
	{
		if (dino != null)
			Destroy(dino.gameObject);
		dino = null;
		if (info != null)
			info.dinoID = -1;
	}

	/// <summary>True while the zoo's yield is being collected.</summary>
	public bool isCollecting()
	{
		return collecting;
	}

	public void setCollecting(bool collecting)
	{
		this.collecting = collecting;
	}

	public void openZooDlg(GameObject go)
	{
		WindowManager.getRuntime().open("houseDialogs", this);
	}

	public void destroy()
	{
		removeDino();
		if (defendDino != null)
			Destroy(defendDino.gameObject);
		Destroy(gameObject);
	}
}
