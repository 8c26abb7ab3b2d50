/*
 * Adds a spriteRenderer property that looks up the SpriteRenderer on first use and caches it.
 */
using UnityEngine;

public class UIIcon : UIComponent {
  
  private SpriteRenderer _spriteRenderer;
  public SpriteRenderer spriteRenderer{
    get{
      if(_spriteRenderer == null){
        _spriteRenderer = GetComponent<SpriteRenderer>();
      }
      return _spriteRenderer;
    }
  }
}
