/*
 * Routes color to the SpriteRenderer when one is attached and otherwise to the base auto-property.
 */
using UnityEngine;

public class UIContent : UIComponent {

  public override Color color {
    get {
      SpriteRenderer sr = GetComponent<SpriteRenderer>();
      return (sr != null) ? sr.color : base.color;
    }
    set {
      SpriteRenderer sr = GetComponent<SpriteRenderer>();
      if(sr != null){
        sr.color = value;
      }else{
        base.color = value;
      }
    }
  }
}
