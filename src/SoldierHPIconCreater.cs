/*
 * Lays out soldier HP icons as a grid under this object. Icons are grouped by soldier ID in the
 * order given to soldierIDSet and sorted by HP within each group every frame. cereatSoldierIcon
 * builds an icon from sprite sheets loaded in Start, files it in the list for its ID, and lays out
 * every icon again. deleteSoldierIcon, also reached through each icon's destroy delegate, removes
 * an icon and lays out again. Icon size, column count and cell size all depend on the total icon
 * count, so one addition or removal can resize and move every icon. soldierIDSet must run before
 * any icon is created.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoldierHPIconCreater : UIContent
{
	private enum SoldierHPIconSize
	{
		s,
		m,
		l,
		
	}

	/// <summary>
	/// getSoldierSprites casts 0–3 to this enum and uses ToString as part of each sprite key, so
	/// member order and spelling decide which sprites are loaded and in what order.
	/// </summary>
	private enum SoldierHPIconType
	{
		green,
		yellow,
		orange,
		red,
		
	}
	
	
	
	
	private SpriteSheet soldierHpSpriteSheet_S;
	private SpriteSheet soldierHpSpriteSheet_M;
	private SpriteSheet soldierHpSpriteSheet_L;
	private SpriteSheet soldierHpSpriteSheet_XS;
	
	private Transform soldierHpItem;
	public List<int> soldierIDList = new List<int>();
	private List<List<SoldierHPIcon>> soldierHPIconsList = new List<List<SoldierHPIcon>>();
	
	/// <summary>
	/// Only ever increases. It names each new icon and sets its starting position before layout.
	/// </summary>
	private int iconID;
	
	public Vector3 margin;
	
	public Vector3 padding;
	
	private float iconWidth_xs = 0.12f;
	private float iconWidth_s = 0.22f;
	private float iconWidth_m = 0.3f;
	private float iconWidth_l = 0.46f;
	
	private float iconHeight_xs = 0.12f;
	private float iconHeight_s = 0.22f;
	private float iconHeight_m = 0.3f;
	private float iconHeight_l = 0.46f;
	
	
	
	
	
	// Use this for initialization
	void Start ()
	{
		soldierHpSpriteSheet_S = new SpriteSheet("Soldier/PVPSoldierHP/SoldierHpIcon_s");
		
		soldierHpSpriteSheet_M = new SpriteSheet("Soldier/PVPSoldierHP/SoldierHpIcon_m");
		
		soldierHpSpriteSheet_L = new SpriteSheet("Soldier/PVPSoldierHP/SoldierHpIcon_l");
		
		soldierHpSpriteSheet_XS = new SpriteSheet("Soldier/PVPSoldierHP/SoldierHpIcon_xs");
		
		soldierHpItem = Resources.Load<Transform>("PVP/SoldierHPIcon");
		
	}
	
	void Update ()
	{
		for(int i = 0; i<soldierHPIconsList.Count; i++)
		{
			// Ascending HP, so the lowest-HP icon comes first in each group.
			soldierHPIconsList[i].Sort((SoldierHPIcon x,SoldierHPIcon y) => { return x.soldierHp.CompareTo(y.soldierHp); });		
		}
		
		resetIconPostion();
		
		
	}
	
	
	public void soldierIconDeleteDeleget(GameObject iconObject)
	{
		
		SoldierHPIcon icon =iconObject.GetComponent<SoldierHPIcon>();
		deleteSoldierIcon(icon);
		
	}
	
	public void soldierIDSet(List<int> list)
	{
		
		soldierIDList.AddRange(list);
		for(int i = 0;i<soldierIDList.Count;i++)
		{
			// One empty list per ID, matched to soldierIDList by index.
			soldierHPIconsList.Add(new List<SoldierHPIcon>());
		}
		
			 
	}
	
	
	
	public SoldierHPIcon cereatSoldierIcon(int soldierID, float soldierHP)
	{
		
		// This position is temporary, because resetIconPostion below recomputes it from the icon's
		// grouped index.
		Vector3 _pos = getIconPostion(iconID);
			
			
		Transform icon = Instantiate(soldierHpItem, _pos,Quaternion.identity);
			
		
		SoldierHPIcon soldierIcon = icon.GetComponent<SoldierHPIcon>();
		
		icon.name = "Icon_"+iconID;
			
		soldierIcon.setSoldierHPIcons(getSoldierSprites(soldierID));	
			
		
		soldierIcon.soldierID = soldierID;
		
		soldierIcon.setHP(soldierHP);
		
		
		soldierIcon.destroyDelegate = soldierIconDeleteDeleget;
			
		soldierIcon.hide();
			
		setIconSize(soldierIcon);
		
		soldierIcon.setSoldierIcon();
		
		
	
		soldierIcon.show();
			
					
		soldierIcon.transform.parent = gameObject.transform;
			
		// FindIndex returns -1 for an ID not passed to soldierIDSet, and indexing the list with -1
		// throws.
		int _listIndex = soldierIDList.FindIndex(a => a==soldierID);
			
		List<SoldierHPIcon> list = soldierHPIconsList[_listIndex];
			
		list.Add(soldierIcon);
		
		resetIconPostion();			
		iconID++;	
		
		return soldierIcon;
	}
	
	private List<Sprite> getSoldierSprites(int soldierID)
	{
		List<Sprite> list = new List<Sprite>();
		
		// IDs 1019–1024 use the sprites of 19–24. Every other ID is used as is.
		soldierID = (soldierID == 1019 || soldierID == 1020 || soldierID == 1021 || 
						soldierID == 1022 || soldierID == 1023  || soldierID == 1024)? soldierID - 1000 : soldierID;

		
		// Yields 16 sprites, grouped by color (green, yellow, orange, red) and, within each color,
		// sizes xs, s, m, l. For example, soldier 5 gives "05_green_xs", "05_green_s" …
		// "05_red_l", since "00" pads to two digits.
		for(int i =0 ; i <4; i++)
		{
			string num = soldierID.ToString("00");
				SoldierHPIconType type = (SoldierHPIconType)i;
			list.Add(soldierHpSpriteSheet_XS.get(num+"_"+type.ToString()+"_xs"));
			
				
			list.Add(soldierHpSpriteSheet_S.get(num+"_"+type.ToString()+"_s"));
				
			list.Add(soldierHpSpriteSheet_M.get(num+"_"+type.ToString()+"_m"));
				
			list.Add(soldierHpSpriteSheet_L.get(num+"_"+type.ToString()+"_l"));
			
		}

		return list;
	}

	
	public void deleteSoldierIcon(SoldierHPIcon icon)
	{
			
		int _listIndex = soldierIDList.FindIndex(a => a==icon.soldierID);
			
		List<SoldierHPIcon> list = soldierHPIconsList[_listIndex];
			
		list.Remove(icon);
		
		resetIconPostion();
	}
	
	void resetIconPostion()
	{
		
		
		for (int i = 0 ; i < soldierHPIconsList.Count ; i++)
		{
			
			List<SoldierHPIcon> list = soldierHPIconsList[i];
			
			for(int j = 0 ; j < list.Count ; j++)
			{
				
				setIconPostion(list[j]);
			
			}
		}
		
	}
	
	void setIconPostion(SoldierHPIcon icon)
	{
		setIconSize(icon);
		
		// The position is local, so the grid is relative to this object.
		icon.transform.localPosition = getIconPostion(getSoldiersIndex(icon));		
		
	}
	
	void setIconSize(SoldierHPIcon icon)
	{
		int totalSoldierNumber = getTotalSoldiersNumber();
		
		// Uses the same thresholds as getIconPostion: 3, 2, 1 and 0 pair with the l, m, s and xs
		// cell sizes.
		if(totalSoldierNumber <=5)
		{
			icon.iconSize = 3;
			
		}
		else if (totalSoldierNumber >5 && totalSoldierNumber <=14)
		{
			icon.iconSize = 2;
		}
		else if (totalSoldierNumber >14 && totalSoldierNumber <=30)
		{
			icon.iconSize = 1;
		}
		else
		{
			icon.iconSize = 0;
		}	
		
		
		
	}
	
	Vector3 getIconPostion(int soldierIndex)
	{
		
		int totalSoldierNumber = getTotalSoldiersNumber();

		
		int columm;
		float width;
		float height;
		
		if(totalSoldierNumber <=5)
		{
			
			columm = 5;
			width = iconWidth_l;
			height = iconHeight_l;
			
		}
		else if (totalSoldierNumber >5 && totalSoldierNumber <=14)
		{
			
			columm = 7;
			width = iconWidth_m;
			height = iconHeight_m;
			
		}
		else if (totalSoldierNumber >14 && totalSoldierNumber <=30)
		{
			
			columm = 10;
			width = iconWidth_s;
			height = iconHeight_s;
			
		}
		else
		{
			columm = 18;
			width = iconWidth_xs;
			height = iconHeight_xs;
		}
		
		
		// With 8 icons the grid has 7 columns of width 0.3. Index 8 gives c=1 and r=1, so x = 0.15
		// + 0.3 + padding.x and y = -(0.15 + 0.3 + margin.y). Rows grow downward.
		int c = soldierIndex%(columm);
		int r = soldierIndex / (columm);
		
		
		return new Vector3(width/2 +(width + padding.x) * c, -(height/2 +  (height + margin.y) * r), 0);
		
	}
	
	int getSoldiersIndex(SoldierHPIcon icon)
	{
		int _listIndex = soldierIDList.FindIndex(a => a== icon.soldierID);
			
		List<SoldierHPIcon> list = soldierHPIconsList[_listIndex];
		
		int _soldierIndex = list.FindIndex(a=> a == icon);
		
		// An icon's grid index is the count of icons in all earlier groups plus its place in its
		// own group.
		return getSoldiersNumberBeforeIconList(_listIndex) + _soldierIndex;
	}
	
	
	
	private int getSoldiersNumberBeforeIconList(int listIndex)
	{
		int _count = 0;
		
		for (int i = 0; i < listIndex;i++)
		{
			_count += soldierHPIconsList[i].Count;
		}
		
		
		return _count ;
	}
	
	
	
	
	private int getTotalSoldiersNumber()
	{
		
		int _soldierNumber = 0;
		
		for(int i =0; i < soldierHPIconsList.Count; i++)
		{
			_soldierNumber += soldierHPIconsList[i].Count;
		}	

		
		return _soldierNumber;
		
	}

}
