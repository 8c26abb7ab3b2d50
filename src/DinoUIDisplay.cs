/*
 * Previews one dinosaur skin in a framed panel beside a small reference figure, sized to fit. When
 * the skin changes, setDino has updateInfo destroy the old model and start createDino. createDino
 * loads the model asynchronously, then scales and centres it and picks one of three backgrounds.
 * The model's visibility and clipping follow show, hide and setCutoff, even when the model arrives
 * after those calls. Update drives the skeleton animation by hand while the panel is visible.
 */
using UnityEngine;
using System.Collections;

public class DinoUIDisplay : UIIcon
{
	private DatabaseManager dbManager;
	private NPCatlasManager dinoAtlasManager;

	private Transform dino;
	private SkeletonFixedAnimation sAnim;

	public UIIcon littleman;
	
	public Transform bgLarge;
	public Transform bgNormal;
	public Transform bgWater;

	// setting
	private int curSkin;
	private int dinoStaticID;
	public const float defaultDinoScale = 0.035f;

	private Vector4 _cutoffArea;
	private int buildVersion;


	#region initialize

	public void initialize()
	{
		dbManager = DatabaseManager.getRuntime();
		dinoAtlasManager = dbManager.GetComponent<NPCatlasManager>();

		width = bgNormal.GetComponent<UIComponent>().width;
		height = bgNormal.GetComponent<UIComponent>().height;
		littleman.transform.localPosition = new Vector3(-width / 3, 0, -0.1f);

		hide();
	}
	#endregion

	#region Update
	void Update () {
		if(dino != null && !isHiding()) {		
			sAnim.Update(Time.deltaTime);
		}
	}
	#endregion

	#region setDino

	public void setDino(int dinoStaticID, int curSkin)
	{
		// Only a skin change rebuilds the model; a call with the same skin, even with another
		// dinoStaticID, changes nothing. Since curSkin starts at 0, a first call with skin 0
		// builds nothing.
		if(this.curSkin != curSkin) {
			this.curSkin = curSkin;
			this.dinoStaticID = dinoStaticID;
			updateInfo();
		}
	}
	#endregion

	#region updateInfo

	private void updateInfo()
	{
		// destroy existing dino
		if(dino != null) {
			Destroy(dino.gameObject);
			dino = null;
		}
		
		// create new dino
		buildVersion++;
		StartCoroutine("createDino");
	}

	private IEnumerator createDino()
	{
		GameObject dinoObj = null;
		int version = buildVersion;
		// The skin id is padded to five digits, e.g. 7 becomes 00007.
		yield return StartCoroutine(AssetBundleResources.createDinoObject(curSkin.ToString("00000"), new Vector3 (20, -120, -9.5f), Quaternion.identity, obj => { dinoObj = obj; }));
		if(version != buildVersion) {
			if(dinoObj != null) {
				Destroy(dinoObj);
			}
			yield break;
		}
		Transform dinoTransform = dinoObj.transform;
		dinoTransform.parent = transform;
		int dinoType = dbManager.dinoSettings[dinoStaticID].dinoZooType;
		

		yield return null;
		if(version != buildVersion) {
			Destroy(dinoObj);
			yield break;
		}

		// hide hp bar
		dinoTransform.transform.Find("HPBar").GetComponent<HealthBar>().hide();

		// set center position
		sAnim = dinoTransform.GetComponent<SkeletonFixedAnimation>();
		sAnim.state.SetAnimation(0, "idle", true);

		Vector3 dinoOffset = getDinoCenter(dinoTransform.GetComponent<Dino>());
		Bounds size = dinoTransform.GetComponent<MeshFilter>().sharedMesh.bounds;
		float dinoWidth = size.size.x;
		// Models wider than 13 units at the default scale shrink to 0.0117; e.g. mesh width 400
		// gives 14 and is shrunk, while width 300 gives 10.5 and keeps 0.035.
		float scale = dinoWidth * defaultDinoScale > 13f ? 0.0117f : defaultDinoScale;
		dinoTransform.localScale = new Vector3(scale, scale, 1);
		// The centre offset is converted from the default scale to the chosen one and negated, so
		// the body centre lands on x = 0.
		dinoTransform.localPosition = new Vector3(dinoOffset.x / defaultDinoScale * scale * -1, 0, -0.05f);

		// The figure is scaled by the same ratio as the model, about 0.33 when shrunk, and for
		// dinoType 4 it is pushed back 2 on z.
		littleman.transform.localScale = new Vector3(scale / defaultDinoScale, scale / defaultDinoScale, 1);
		littleman.transform.localPosition = new Vector3(-width / 3 * scale / defaultDinoScale, 0, -0.1f +
		                                                (dinoType == 4 ? 2 : 0));

		// The chosen background sits at z 0 and the other two at z 2: water for dinoType 4, normal
		// at default scale, large when shrunk.
		if(dinoType == 4)
		{
			bgWater.localPosition = new Vector3(0,0,0);
			bgNormal.localPosition = new Vector3(0,0,2);
			bgLarge.localPosition = new Vector3(0,0,2);
		}
		else if(scale == defaultDinoScale) {
			bgWater.localPosition = new Vector3(0,0,2);
			bgNormal.localPosition = new Vector3(0,0,0);
			bgLarge.localPosition = new Vector3(0,0,2);
		}
		else {
			bgWater.localPosition = new Vector3(0,0,2);
			bgNormal.localPosition = new Vector3(0,0,2);
			bgLarge.localPosition = new Vector3(0,0,0);
		}
		dino = dinoTransform;
		// The coroutine may finish after show or hide, so the renderer takes the current hidden
		// state, and the cutoff area stored by setCutoff is applied now.
		dinoTransform.GetComponent<Renderer>().enabled = !isHiding();
		dinoAtlasManager.applyCutoffSkin("Dino_" + curSkin.ToString("00000"), sAnim);
		setDinoCutoff();

		if(dinoType == 3)
		{
			dino.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "idle_village", true);
		}
	}
	#endregion

	public override void show ()
	{
		if(dino != null) {
			dino.GetComponent<Renderer>().enabled = true;
		}
		base.show();
	}

	public override void hide ()
	{
		if(dino != null) {
			dino.GetComponent<Renderer>().enabled = false;
		}
		base.hide();
	}

	public override void setCutoff(bool _cutoff, Vector4 _cutoffArea)
	{
		this._cutoffArea = _cutoffArea;
		setDinoCutoff();
		base.setCutoff(_cutoff, _cutoffArea);
	}

	private void setDinoCutoff()
	{
		if(dino != null) {
			MaterialPropertyBlock block = new MaterialPropertyBlock();
			block.SetVector("_ClippingArea", _cutoffArea);
			dino.GetComponent<MeshRenderer>().SetPropertyBlock(block);
		}
	}

	public static Vector3 getDinoCenter(Dino dino)
	{
		//localPosition is position relative to the parent
		Transform t = dino.transform.Find("CenterPoint");
		Transform t2 = dino.transform.Find("torso");
		Transform t3 = dino.transform.Find("chest");
		Vector3 pos;
		// Prefers a CenterPoint child, then the midpoint of chest and torso, then torso alone. A
		// chest without a torso falls through to the mesh bounds, which give minus half the width
		// and plus half the height.
		if(t != null) {
			pos = t.localPosition;
		}
		else if(t3 != null && t2 != null) {
			pos = (t3.localPosition + t2.localPosition) * 0.5f;
		}
		else if(t3 == null && t2 != null) {
			pos = t2.localPosition;
		}
		else {
			Bounds size = dino.GetComponent<MeshFilter>().sharedMesh.bounds;
			pos = new Vector3(size.center.x - size.max.x, size.center.y - size.min.y);
		}
		
		pos.z = 0;
		// The result is in the parent's space, scaled by the model's current x scale.
		pos *= dino.transform.localScale.x;
		return pos;
	}
}
