/*
 * Villager wraps the Spine character for one People record. initialize clears old accessories and
 * has PeopleAtlasManager build the skin. Copies made for UI use a clipping rectangle set through a
 * material property block and passed on to each accessory. Accessories are keyed by name and
 * loaded from Resources, with a " (Cutoff)" variant for UI copies. VillagerAccessory is the base
 * for them, with virtual hooks that do nothing by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class Villager : MonoBehaviour {

  /// <summary>
  /// This field hides the inherited Object.name, so setting it leaves the GameObject's name
  /// unchanged.
  /// </summary>
  public string name;
  public SLGpeople slgPeople;
  public SkeletonAnimation sAnim;
  public bool isForUI { get; private set; }
  public People data;

  public Dictionary<string, VillagerAccessory> accessories = new Dictionary<string, VillagerAccessory>();

  /// <summary>
  /// This large rectangle acts as "no clipping".
  /// </summary>
  private Vector4 cutoffArea = new Vector4(-1000, -1000, 2000, 2000);

  public void initialize(People data, int country, bool isForUI) {
    this.data = data;
    this.isForUI = isForUI;

    name = data.nickname;
    sAnim = GetComponent<SkeletonAnimation>();

    // Calling initialize again first removes accessories from the previous setup.
    foreach (VillagerAccessory accessory in accessories.Values) {
      accessory.destroy();
    }
    accessories.Clear();

    PeopleAtlasManager paManager = DatabaseManager.getRuntime().gameObject.GetComponent<PeopleAtlasManager>();
    paManager.prepareAvatarSkin(this, country, isForUI);

    if (isForUI) setCutoff(true, cutoffArea);
  }

  public void setAlpha(float a) {
    sAnim.skeleton.A = a;
    foreach (VillagerAccessory accessory in accessories.Values) {
      accessory.setAlpha(a);
    }
  }

  public void setCutoff(bool _cutoff, Vector4 _cutoffArea) {
    // Has no effect on non-UI villagers. When _cutoff is false the default rectangle is applied,
    // but the given area is still stored.
    if (!isForUI) return;
    cutoffArea = _cutoffArea;
    MaterialPropertyBlock mpb = new MaterialPropertyBlock();
    mpb.SetVector("_ClippingArea", _cutoff ? _cutoffArea : new Vector4(-1000, -1000, 2000, 2000));
    GetComponent<Renderer>().SetPropertyBlock(mpb);
    foreach (VillagerAccessory accessory in accessories.Values) {
      accessory.setCutoff(_cutoff, _cutoffArea);
    }
  }

  public void attachAccessory(string name) {
    // Duplicate names are ignored, and a missing prefab only logs a warning.
    if (accessories.ContainsKey(name)) return;
    Transform obj = Resources.Load<Transform>("People/" + name + (isForUI ? " (Cutoff)" : string.Empty));
    if (obj == null) {
      Debug.LogWarning("Villager: accessory " + name + " not found");
      return;
    }
    var accessory = Instantiate(obj).GetComponent<VillagerAccessory>();
    accessories.Add(name, accessory);
    accessory.initialize(this);
  }

  public void detachAccessory(string name) {
    if (!accessories.ContainsKey(name)) return;
    accessories[name].destroy();
    accessories.Remove(name);
  }

  public string attachRandomBackpack() {
    // Unity's integer Range excludes its maximum, so the name is Backpack_01 or Backpack_02. It is
    // returned so the caller can detach that backpack later.
    string name = string.Format("Backpack_{0}", UnityEngine.Random.Range(1, 3).ToString("00"));
    attachAccessory(name);
    return name;
  }
}

/// <summary>
/// BoneFollower is added automatically; targetBone is set in the inspector, and subclasses override
/// the hooks that Villager calls.
/// </summary>
[RequireComponent(typeof(BoneFollower))]
public class VillagerAccessory : MonoBehaviour {
  public string targetBone {
    get { return _targetBone; }
  }
  [SerializeField] private string _targetBone;
  
  public virtual void initialize(Villager v) { }
  public virtual void setAlpha(float f) { }
  public virtual void setCutoff(bool _cutoff, Vector4 _cutoffArea) { }
  public virtual void destroy() { }
}
