/*
 * A popup bubble with text and a full-screen backdrop. initialize sets the label, stretches its
 * own collider over the screen, and binds tap, drag start and press end on the close button and
 * the backdrop to hide it, leaving it hidden. It also routes the bubble's six event lists to
 * UIEventListener's block handlers. open only shows it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIInfoBubble : UIIcon{
	public UIIcon bubble;
	public UIIcon quote;
	public TextMeshEx label;
	public UIButton closeBtn;

	public UIInfoBubble() : base(){}
	
	/// <summary>
	/// open does nothing but show, so the close bindings come only from this call.
	/// </summary>
	public void initialize (string text = ""){
		label.setText (text);

		// setup to full screen clicker
		UIEventListener.setToFullScreen (collider2D as BoxCollider2D);

		// bind close button
		UIEventListener ui = closeBtn.GetComponent <UIEventListener>();
		ui.OnTapDelegateList += close;
		ui.OnDragStartDelegateList += close;
		ui.OnPressEndDelegateList += close;
		
		// bind bubble behavior
		ui = bubble.GetComponent <UIEventListener>();
		ui.OnTouchStartDelegateList += UIEventListener.blockTouchStartEvent;
		ui.OnTapDelegateList += UIEventListener.blockTapEvent;
		ui.OnDragStartDelegateList += UIEventListener.blockDragEvent;
		ui.OnPressStartDelegateList += UIEventListener.blockPressStartEvent;
		ui.OnPressEndDelegateList += UIEventListener.blockPressEndEvent;
		ui.OnDeepPressDelegateList += UIEventListener.blockDeepPressEvent;
		
		// bind background to close
		ui = GetComponent <UIEventListener>();
		ui.OnTapDelegateList += close;
		ui.OnDragStartDelegateList += close;
		ui.OnPressEndDelegateList += close;
		
		hide();
	}
	
	public void open (GameObject go){
		show();
	}
	
	public void close (GameObject go){
		hide();
	}
	
	/// <summary>
	/// Overload matching the drag-start delegate's (GameObject, Vector2) signature.
	/// </summary>
	public void close (GameObject go, Vector2 delta){
		hide();
	}
}
