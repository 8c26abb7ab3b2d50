/*
 * Base for UI elements. It lazily caches the Renderer and Collider2D, takes a width and height box
 * from the sprite bounds, and pushes show, hide and rectangle cutoff state down a list of child
 * components recursively. addChild parents a component and copies this component's hidden and
 * cutoff state to it, while removeChild destroys it. Cutoff swaps in a material given a
 * _ClippingArea vector, and checkInsideCutoff tests a mouse position against the same rectangle.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class UIComponent : MonoBehaviour {

  /// <summary>
  /// notAttached records a failed lookup so GetComponent is not retried on every access.
  /// </summary>
  private enum ComponentStatus{
    notInitialized,
    notAttached,
  }

  public int id;

  public virtual Color color { get; set; }

  //mount component
  //-------------------------------------------------------

  private Renderer _renderer;
  private ComponentStatus _rendererStatus = ComponentStatus.notInitialized;
  /// <summary>
  /// new hides the inherited renderer member. The first access with no Renderer marks notAttached,
  /// so later accesses return null without another lookup.
  /// </summary>
  public new Renderer renderer{
    get{
      if (_renderer == null && _rendererStatus == ComponentStatus.notInitialized) {
        _renderer = GetComponent<Renderer>();
        if(_renderer == null){
          _rendererStatus = ComponentStatus.notAttached;
        }
      }
      return _renderer;
    }
  }

  private Collider2D _collider2D;
  private ComponentStatus _colliderStatus = ComponentStatus.notInitialized;
  public new Collider2D collider2D{
    get{
      if (_collider2D == null && _colliderStatus == ComponentStatus.notInitialized) {
        _collider2D = GetComponent<Collider2D>();
        if(_collider2D == null){
          _colliderStatus = ComponentStatus.notAttached;
        }
      }
      return _collider2D;
    }
  }



  //cut off by rectangle area
  //-------------------------------------------------------
  protected Vector4 cutoffArea;
  protected Material originalMaterial;
  public Material cutoffMaterial;





  //Draw box
  //-------------------------------------------------------
  public float width, height;
  public List<UIComponent> children = new List<UIComponent> ();
  public bool debugDraw;

  protected virtual void Awake () {
    cutoffArea = Vector4.zero;
    if (renderer != null) {
      // The starting material is kept so setCutoff(false) can restore it after the cutoff material
      // was swapped in.
      originalMaterial = renderer.material;
      renderer.sortingLayerID = 0;
      renderer.sortingOrder = 0;
    }
    //set draw box
    if (GetComponent<SpriteRenderer> () != null) {
      Bounds spBounds = (renderer as SpriteRenderer).bounds;
      // width and height come from the world-space sprite bounds, so they include the object's
      // scale.
      width = spBounds.max.x - spBounds.min.x;
      height = spBounds.max.y - spBounds.min.y;
    }
  }

  private void OnDrawGizmosSelected () {
    if (debugDraw) {
      float w = width, h = height;
      Gizmos.color = Color.green;
      // The box is drawn with the position as its top-left corner, extending right by width and
      // down by height.
      Gizmos.DrawLine (transform.position, transform.position + new Vector3 (w, 0, 0));
      Gizmos.DrawLine (transform.position + new Vector3 (w, 0, 0), transform.position + new Vector3 (w, -h, 0));
      Gizmos.DrawLine (transform.position + new Vector3 (w, -h, 0), transform.position + new Vector3 (0, -h, 0));
      Gizmos.DrawLine (transform.position + new Vector3 (0, -h, 0), transform.position);
    }
  }

  //hide/show
  //--------------------------------------------------------
  private bool _hide = true;
  /// <summary>
  /// True until show is first called.
  /// </summary>
  public bool isHiding () {
    return _hide;
  }

  public virtual void show () {
    // Children are shown before this component's own renderer and collider are enabled; hide
    // follows the same order.
    foreach (UIComponent child in children) {
      child.show ();
    }

    if (renderer != null) {
      renderer.enabled = true;
    }
    if (collider2D != null) {
      collider2D.enabled = true;
    }
    _hide = false;

  }

  public void showIf (bool shown) {
    if (shown) {
      show ();
    } else {
      hide ();
    }
  }

  public virtual void hide () {
    foreach (UIComponent child in children) {
      child.hide ();
    }

    if (renderer != null)
      renderer.enabled = false;
    if (collider2D != null)
      collider2D.enabled = false;
    _hide = true;

  }


  //--------------------------------------------------------
  public virtual void setCutoff (bool _cutoff, Vector4 _cutoffArea = new Vector4()) {
    foreach (UIComponent child in children) {
      child.setCutoff (_cutoff, _cutoffArea);
    }
    if (_cutoff) {
      this.cutoffArea = _cutoffArea;
      //if current has rendered component
      if (renderer != null) {
        this.renderer.material = cutoffMaterial;
        this.renderer.material.mainTexture = this.originalMaterial.mainTexture;
        this.renderer.material.SetVector ("_ClippingArea", _cutoffArea);
      }
    } else {
      cutoffArea = Vector4.zero;
      if (renderer != null) {
        this.renderer.material = originalMaterial;
      }
    }
  }
  public bool checkInsideCutoff (Vector3 mousePosition) {
    // Min edges are inclusive and max edges exclusive. With area (0,0,2,1), the point (1,0.5) is
    // inside and (2,0.5) is outside.
    if (cutoffArea == Vector4.zero)
      return true;
    Vector2 mouseWorldInCam = CameraControl.convertMousePositionToWorld (mousePosition, 0f);
    return  (mouseWorldInCam.x >= cutoffArea.x) && 
            (mouseWorldInCam.x < cutoffArea.z) && 
            (mouseWorldInCam.y >= cutoffArea.y) && 
            (mouseWorldInCam.y < cutoffArea.w);
  }

  //children methods (deprecate for uncheck)
  //-------------------------------------------------------
  public void addChild (UIComponent c) {
    children.Add (c);
    // The child is reparented first, then given this component's hidden state and cutoff, with
    // cutoff enabled only for a non-zero area.
    c.transform.parent = transform;
    if (isHiding ()) {
      c.hide ();
    } else {
      c.show ();
    }

    c.setCutoff (cutoffArea != Vector4.zero, cutoffArea);

  }

  public void removeChild (UIComponent c) {
    // Destroys the child only if it was in children.
    if (children.Remove (c))
      Destroy (c.gameObject);
  }

  public void removeAllChildern () {
    for (int i = children.Count - 1; i >= 0; --i) {
      removeChild (children[i]);
    }
    // removeChild already removes each entry, so Clear only matters for entries added to children
    // without this component's bookkeeping.
    children.Clear ();
  }


}
