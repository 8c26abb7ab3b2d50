/*
 * Lays out a horizontal mini-map row of house icons between two background end caps, with a dino
 * icon and a stretched middle strip behind them. One of the two init overloads resets the row.
 * Each creates one icon slot per position through setHouseNumber and then paints each house's
 * sprite and element tint into the slot whose houseID matches its position. resetIconPostion works
 * out every icon's x from the summed widths and spacing, with slot 0 at the right end.
 * setBackGroundImage stretches the strip between the caps. When focus is on, Update enlarges the
 * slot nearest the camera, and deletions mark icons whose removal callback triggers a new layout.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseMiniMapIconCreater : UIContent {
	public GameObject houseMinoMapIconPrefab;
	private SpriteSheet houseMiniMapIconSpriteSheet;

	private HouseMiniMapIcon dinoMiniMapIcon;
	private HouseMiniMapIcon bgMiniMapIcon_01;
	private HouseMiniMapIcon bgMiniMapIcon_02;

	//Spint要抓的物件
	public Transform backGroundPrefab;	
	//要設定的
	//Spint原本側邊的寬度
	private float backGroundSideSize;

	//Spint啟始位置會是BgMiniMapIcon_01.X加上自花互的一半
	private float bgMiniMapIcon_01_x;

	//Spint終點位置會是BgMiniMapIcon_02.X減掉自花互的一半
	private float bgMiniMapIcon_02_x;

	/// <summary>
	/// Slots in layout order, where index 0 is placed rightmost. Each houseID is set to its index
	/// when created, but removals shift indexes, so later lookups by position use houseID and not
	/// the index.
	/// </summary>
	private List<HouseMiniMapIcon> houseMiniMapIcons = new List<HouseMiniMapIcon>();

	/// <summary>
	/// Total row width: all icon widths plus pitch at both ends and pitchWithIcon between adjacent
	/// house slots. For example, caps of 0.5 each, a 0.3 dino and three 0.4 houses give
	/// 0.5+0.5+0.3+1.2+0.4+0.1 = 3.0.
	/// </summary>
	public float getMiniMapWidth{
		get{
			float totalWidth = 0f;
			totalWidth += (dinoMiniMapIcon == null)?0:dinoMiniMapIcon.width;
			totalWidth += (bgMiniMapIcon_01 == null)?0:bgMiniMapIcon_01.width;
			totalWidth += (bgMiniMapIcon_02 == null)?0:bgMiniMapIcon_02.width;
			for(int i = 0; i < houseMiniMapIcons.Count; i++){
				totalWidth += houseMiniMapIcons[i].width;
			}
			totalWidth += pitch*2;
			totalWidth += pitchWithIcon * (houseMiniMapIcons.Count-1);
			return totalWidth;
		}
	}
	//新增左右屁股輛側icon間距與icon與icon間距
	private float pitch = 0.2f;			//左右屁股輛側icon間距
	private float pitchWithIcon = 0.05f;	//icon與icon間距

	//相機位置
	private Transform cameraTransform;

	//房子位置
	private List<float> housePostionX = new List<float>();

	//最後一次的房子檢視ID
	private int lastFocusHouseID = -1;

	/// <summary>
	/// When true, Update re-checks the camera-nearest slot every frame; only the HouseManager
	/// overload can turn it on.
	/// </summary>
	private bool isShowFacusHouse = true;

	// Use this for initialization
	void Start () {
		// Loading in Start means the prefab must be assigned before the first init call creates
		// any icon.
		houseMinoMapIconPrefab = Resources.Load("PVP/HouseMiniMapIcon") as GameObject;
	}
	
	// Update is called once per frame
	void Update () {
		//為了要setBgMiniMapIcon初始化
		if(houseMiniMapIconSpriteSheet != null){
			// The sprite sheet is created only in setHouseNumber, so this skips frames before the
			// first init, when the caps and backGroundSideSize do not exist yet.
			setBackGroundImage();
		}
		if(isShowFacusHouse){
			// Not forced, so the scaling and relayout happen only when the nearest slot changes.
			setFocusHouse(getFocusHousID(),false);
		}
	}

	public void init(TribalInfoObject tribalInfo){
		// Turned off because this overload never sets cameraTransform or housePostionX, which the
		// focus step in Update reads.
		isShowFacusHouse = false;
		//刪除舊的
		if(houseMiniMapIcons.Count != 0){
			List<HouseMiniMapIcon> tmpHouseMiniMapIcons = new List<HouseMiniMapIcon>(houseMiniMapIcons);
			houseMiniMapIcons.Clear();
			// Doing i++ and i-- together keeps i at 0 while each pass removes the first element,
			// so the loop destroys every old icon until the copy is empty.
			for(int i = 0;i < tmpHouseMiniMapIcons.Count;i++,i--){
				HouseMiniMapIcon tmpHouse = tmpHouseMiniMapIcons[i];
				tmpHouseMiniMapIcons.Remove(tmpHouse);
				Destroy(tmpHouse.gameObject);
			}
		}

		//2.確定總共有多少個物件
		int itemTotal = 0;//房子
		for(int i = 0; i < tribalInfo.houses.Count; i++){
			HouseDynamicInfoObject house = tribalInfo.houses[i];
			// Door, empty and Rock-profit houses get no slot. One extra slot is then added, giving
			// IDs 0..itemTotal.
			if(house.type != (int)HouseType.door && house.type != (int)HouseType.empty && house.profitType != (int)HouseProfitType.Rock)
				itemTotal++;
		}
		//加入最右側圖
		setHouseNumber(itemTotal+1);

		for(int i = 0; i < tribalInfo.houses.Count; i++){
			HouseDynamicInfoObject house = tribalInfo.houses[i];
			if(house.type != (int)HouseType.door && house.type != (int)HouseType.empty && house.profitType != (int)HouseProfitType.Rock){
				setHouseIconTypeWithProstionID(house.type,house.positionID,Tower.getElement(house.defendedAreaPeopleSequence,tribalInfo));
			}
		}
		// Slot 0, the rightmost, is given the dino type.
		setHouseIconTypeWithProstionID((int)HouseType.dino,0,Element.none);
	}

	public void init(HouseManager hm, bool isShowFacusHouse = true){
		cameraTransform = GameObject.Find("CameraPivot").transform;
		this.isShowFacusHouse = isShowFacusHouse;
		// Starts at 1, so at least two slots are created even when every positionID is 0 or there
		// are no towers.
		int temp = 1;

		//刪除舊的
		if(houseMiniMapIcons.Count != 0){
			List<HouseMiniMapIcon> tmpHouseMiniMapIcons = new List<HouseMiniMapIcon>(houseMiniMapIcons);
			houseMiniMapIcons.Clear();
			for(int i = 0;i < tmpHouseMiniMapIcons.Count;i++,i--){
				HouseMiniMapIcon tmpHouse = tmpHouseMiniMapIcons[i];
				tmpHouseMiniMapIcons.Remove(tmpHouse);
				Destroy(tmpHouse.gameObject);
			}
		}

		housePostionX.Clear();
		for(int i = 0; i < hm.towers.Count; i++){
			if(temp < hm.towers[i].positionID){
				temp = hm.towers[i].positionID;
			}
			housePostionX.Add(hm.towers[i].transform.position.x);
		}

		//將房子位置依位置排序大到小
		housePostionX.Sort(delegate(float x,float y) {
			// Sorted largest x first, so the i-th entry lines up with slot i, which the layout
			// places i-th from the right.
			return -x.CompareTo(y);
		});

		// One slot per ID from 0 through the highest positionID.
		setHouseNumber(temp+1);

		for(int i = 0; i < hm.towers.Count; i++){
			setHouseIconTypeWithProstionID(hm.towers[i].type,hm.towers[i].positionID,hm.towers[i].element);
		}

		// Forced, because the new slots start unscaled even if the nearest ID equals
		// lastFocusHouseID.
		if(this.isShowFacusHouse){
			setFocusHouse(getFocusHousID(),true);
		}
	}
	
	private void setHouseNumber(int houseNumber){
		// Replaced on every call, while the caps and dino are created only once and kept across
		// re-inits.
		houseMiniMapIconSpriteSheet = new SpriteSheet("Houses/PVPHouseMiniMap/PVPHouseMiniMap");
		//一開始沒有bg時，重新創立bg
		if(bgMiniMapIcon_01 == null){
			bgMiniMapIcon_01 = creatIcon("Mini_Map_BG_03");
			bgMiniMapIcon_02 = creatIcon("Mini_Map_BG_01");
			dinoMiniMapIcon = creatIcon("MiniMap_Dino");

			//bg的長度改為由Spint原本的美術設定
			backGroundSideSize = backGroundPrefab.GetComponent<SpriteRenderer>().bounds.size.x;
		}
		
		// New slots are appended after any remaining ones; both init overloads clear the list
		// first.
		creatHouseEmptyWithHouseNumber(houseNumber);
		
		resetIconPostion(true);
	}
	
	private void creatHouseEmptyWithHouseNumber(int houseNumber){
		//創立影響大小的底圖
		for(int i = 0; i < houseNumber; i++){
			creatHouseIcon(i);
		}
	}
	private string getHouseIconName(int houseType){
		string tmpStr = string.Empty;
		switch((HouseType)houseType){
		case HouseType.voodooTower:
			tmpStr = "MiniMap_House";
			break;
		case HouseType.arrowTower:
			tmpStr = "MiniMap_ArrowTower";
			break;
		case HouseType.eggTower:
			tmpStr = "MiniMap_EggTower";
			break;
		case HouseType.wall:
			tmpStr = "MiniMap_Wall";
			break;
		case HouseType.space:
			tmpStr = "MiniMap_Empty";
			break;
		case HouseType.totem:
			tmpStr = "MiniMap_Totem";
			break;
		}
		return tmpStr;
	}
	public void setHouseIconTypeWithProstionID(int houseType,int prostionID,Element element){
		// Positions without a slot are ignored.
		HouseMiniMapIcon icon = getHouseIconWithProstionID(prostionID);
		if(icon == null){
			return;
		}
		// Fire is tinted red, wood green and water cyan; any other element stays white.
		Color tempColor = new Color(1f,1f,1f);
		switch(element){
		case Element.fire:
			tempColor = Color.red;
			break;
		case Element.wood:
			tempColor = Color.green;
			break;
		case Element.water:
			tempColor = Color.cyan;
			break;
		case Element.none:
		default:
			break;
		}
		icon.setHouseIcon(houseMiniMapIconSpriteSheet.get(getHouseIconName(houseType)),tempColor);
		icon.hoseType = (HouseType)houseType;
	}

	private HouseMiniMapIcon getHouseIconWithProstionID(int prostionID){
		//用prostionID尋找需要被改變的房子
		return houseMiniMapIcons.Find((x)=>(x.houseID == prostionID));
	}

	//增加生成房子
	private void creatHouseIcon(int houseID){
		// Every slot starts as an empty space until setHouseIconTypeWithProstionID repaints it.
		HouseMiniMapIcon icon = creatIcon(getHouseIconName((int)HouseType.space));
		icon.houseID = houseID;
		houseMiniMapIcons.Add(icon);
		icon.hoseType = HouseType.space;
	}

	//底圖與房子共用的創立Icon
	private HouseMiniMapIcon creatIcon(string nameIcon){
		// Placed 0.001 toward the camera so that icons draw in front of this object.
		GameObject hosueIcon = Instantiate(houseMinoMapIconPrefab,new Vector3(this.transform.position.x,this.transform.position.y,this.transform.position.z-0.001f),Quaternion.identity);
		HouseMiniMapIcon houseMiniMap = hosueIcon.GetComponent<HouseMiniMapIcon>();
		houseMiniMap.setHouseIcon(houseMiniMapIconSpriteSheet.get(nameIcon),new Color(1f,1f,1f));
		hosueIcon.transform.parent = this.transform;
		return houseMiniMap;
	}

	//重新安排房子與Isp棉位置
	//在有改變MiniMap寬度時step_1:先設定自動位置與Isp Bg位置
	//則除了step_1還需step_2:設定物件真正依Pos
	//在目標列表中的房子也要移動時(在將房子放到目標列表中,去掉房子)step_3:物件改為Pos
	//在改變時讓其他物件也依照自已各自的規則跑動
	private void resetIconPostion(bool changeMinMapWidth = false){

		//step_1
		if(changeMinMapWidth){
			float miniMapWidth = getMiniMapWidth;
			// Centres the row on zero. With the numbers above, (3.0-1.0)/2 = 1.0, so bg_01 sits at
			// -1.25 (spanning -1.5..-1.0) and bg_02 at 1.25 (spanning 1.0..1.5).
			bgMiniMapIcon_01_x = (miniMapWidth-(bgMiniMapIcon_01.width+bgMiniMapIcon_02.width))/2f*-1f - (bgMiniMapIcon_01.width)/2;
			bgMiniMapIcon_02_x = (miniMapWidth-(bgMiniMapIcon_01.width+bgMiniMapIcon_02.width))/2f+(bgMiniMapIcon_02.width)/2;
			setIconPoint(bgMiniMapIcon_01,changeMinMapWidth);
			setIconPoint(bgMiniMapIcon_02,changeMinMapWidth);
		}

		// The dino and the houses are always recomputed. The caps keep their last x unless the
		// width changed.
		setIconPoint(dinoMiniMapIcon,changeMinMapWidth);
		
		for(int i = 0; i < houseMiniMapIcons.Count; i++){
			setIconPoint(houseMiniMapIcons[i],changeMinMapWidth);
		}

		setBackGroundImage();
	}
	private void setIconPoint(HouseMiniMapIcon icon,bool changeMinMapWidth){
		//不可更動Bound.size,Bound.center,與SizeCount
		//更動iconPostion.y
		//設定自動位置
		float thisTargetPostionX;
		//底圖
		if (icon == bgMiniMapIcon_01) {
			thisTargetPostionX = bgMiniMapIcon_01_x;
		}else if(icon == bgMiniMapIcon_02){
			thisTargetPostionX = bgMiniMapIcon_02_x;
		}else if(icon == dinoMiniMapIcon){
			thisTargetPostionX = bgMiniMapIcon_02_x 
					- bgMiniMapIcon_02.width/2 
					- (getIconsWidth(houseMiniMapIcons.Count-1) + pitchWithIcon*(houseMiniMapIcons.Count)
					+icon.width/2 + pitch);
		}else{
			// Slot k goes left from bg_02's inner edge by the widths of slots 0..k-1, k gaps,
			// pitch and half its own width. With the example, slot 0 = 1.0-0.4 = 0.6, slot 1 =
			// 0.15, slot 2 = -0.3, and the dino, counted after all three, -0.7.
			int thisHouseIndex = houseMiniMapIcons.FindIndex((a)=>(a == icon));
			thisTargetPostionX = bgMiniMapIcon_02_x 
				- bgMiniMapIcon_02.width/2 
					- (getIconsWidth(thisHouseIndex-1) + pitchWithIcon*(thisHouseIndex) 
				   +icon.width/2 + pitch);
		}
		//step_2:設定物件真正依Pos
		if (changeMinMapWidth) {
			// localPosition is snapped only when the width changed; targetX is written in every
			// case.
			icon.transform.localPosition = new Vector3 (thisTargetPostionX, icon.transform.localPosition.y, icon.transform.localPosition.z);
		}
		icon.targetX = thisTargetPostionX;
	}

	//取到Item的寬度(但只count到第幾個Item,0代表只算第0個Item的SpriteBound)
	private float getIconsWidth(int iconIndex){
		float postion = 0;
		// A negative index, as for slot 0, adds no widths.
		if(iconIndex < 0){
			return postion;
		}
		for(int i = 0;i <= iconIndex;i++){
			if(i > houseMiniMapIcons.Count){
				break;
			}
			postion += houseMiniMapIcons[i].width;
		}
		return postion;
	}

	//背景圖改變長度為Spint原始寬度x新、舊背景圖Linkm中向中點距離(ex:是我們算的1.1比例)=Spint目標長度
	//(Spint使用SlicedFilled讓原本設定的左右邊圖分割(Spint內Gamemanger需index 0與index 2有同向大小Bg,重新設BgColor))
	private void setBackGroundImage(){
		// Pins the strip's position to bg_01's inner edge and measures to bg_02's inner edge. With
		// edges -1.0 and 1.0 and a side size of 0.5, the x scale is 2.0/0.5 = 4.
		backGroundPrefab.localPosition = new Vector3(bgMiniMapIcon_01.transform.localPosition.x + bgMiniMapIcon_01.width/2 ,0);
		float backGroundDisSize = Mathf.Abs(backGroundPrefab.localPosition.x - (bgMiniMapIcon_02.transform.localPosition.x - bgMiniMapIcon_02.width/2 ));
		backGroundPrefab.localScale = new Vector3(backGroundDisSize/backGroundSideSize,1);
	}

	//銷毀Icon後的綁定方法
	public void houseIconDeleteDeleget(GameObject iconObject){
		HouseMiniMapIcon icon = iconObject.GetComponent<HouseMiniMapIcon>();
		// Called back after an icon is destroyed. The layout runs without a width change, so the
		// caps keep their x.
		houseMiniMapIcons.Remove(icon);

		resetIconPostion();
	}
	//銷毀Icon

	public void deleteHouseIconWithProstionID(int prostionID){
		HouseMiniMapIcon icon = getHouseIconWithProstionID(prostionID);
		if(icon == null){
			return;
		}
		// Besides the target, the run of consecutive space slots on each side is marked, stopping
		// at the first real house. For types [arrow, space, target, space, wall], indexes 1, 2 and
		// 3 are marked.
		icon.deleteSelf = true;
		int houseIconIndex = houseMiniMapIcons.FindIndex((a)=>(a == icon));
		//把被刪除房子右方的空房子刪除
		for(int i = houseIconIndex+1;i < houseMiniMapIcons.Count && i >= 0;i++){
			if(houseMiniMapIcons[i].hoseType != HouseType.space){
				break;
			}
			houseMiniMapIcons[i].deleteSelf = true;
		}
		//把被刪除房子左方的空房子刪除
		for(int i = houseIconIndex-1;i >= 0;i--){
			//當遇到房子時結束
			if(houseMiniMapIcons[i].hoseType != HouseType.space){
				break;
			}
			houseMiniMapIcons[i].deleteSelf = true;
		}
	}

	//以下的功能是照訂製的規則放大MiniMapIcon

	//設定要檢視的房子為houseProstion
	//strongFocus為強制執行，而不是用lastFocusHouseID記錄判斷
	private void setFocusHouse(int houseProstion,bool strongFocus){
		// houseProstion is compared with list indexes, not houseIDs. A value of -1 leaves every
		// slot at normal size.
		if(!strongFocus && lastFocusHouseID == houseProstion){
			//當沒強制要求與上次使用已聚焦
			return;
		}
		lastFocusHouseID = houseProstion;
		for(int i = 0;i < houseMiniMapIcons.Count;i++){
			if(houseProstion == i){
				// The focused slot is enlarged 1.4 times, raised 0.05 and moved to z -0.002 so it
				// sits in front of the others at -0.001.
				houseMiniMapIcons[i].transform.localScale = new Vector3(1.4f,1.4f,1);
				houseMiniMapIcons[i].transform.localPosition = new Vector3(houseMiniMapIcons[i].transform.localPosition.x,0.05f,-0.002f);
			}else{
				houseMiniMapIcons[i].transform.localScale = new Vector3(1f,1f,1);
				houseMiniMapIcons[i].transform.localPosition = new Vector3(houseMiniMapIcons[i].transform.localPosition.x,0,-0.001f);
			}
		}
		// Scaling changes the sizes, so the whole row is laid out again with caps and positions
		// snapped.
		resetIconPostion(true);
	}

	//取得在房子間中需聚焦的房子
	private int getFocusHousID(){
		//虛位
		int focusHouseId = -1;
		//找距離相機最近的
		float nearestDistance = 0f;
		// Picks the nearest x. An exact 0 ends the search, and nearestDistance 0 means nothing is
		// recorded yet. Ties keep the earlier, larger x. An empty list returns -1.
		for(int i = 0;i < housePostionX.Count;i++){
			// For example, with the camera at x 3 and positions [5, 2.5, 1], the distances are 2,
			// 0.5 and 2, so index 1 is returned.
			float distance = Mathf.Abs(housePostionX[i] - cameraTransform.position.x);
			if(distance == 0){
				focusHouseId = i;
				break;
			}else if(nearestDistance == 0){
				nearestDistance =  distance;
				focusHouseId = i;
			}else if(distance < nearestDistance){
				nearestDistance = distance;
				focusHouseId = i;
			}
		}
		return focusHouseId;
	}
}
