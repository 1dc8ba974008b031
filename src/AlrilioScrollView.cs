/*
 * Drags a target object vertically with the mouse and keeps its local y between bottomLimit and
 * topLimit. Update samples the pointer's screen y every frame into y and prevy. OnMouseDown sets
 * both samples equal, so a drag starts without a jump. Each drag step moves the target by the
 * world-space distance between the two samples. Rows can forward their own mouse events through
 * RowMouseDown and RowMouseDrag, and every move notifies the optional listener.
 */
using UnityEngine;

public class AlrilioScrollView : MonoBehaviour
{
	private float prevy;
	private float y;
	public float topLimit;
	public float bottomLimit;
	public GameObject target;
	public AlrilioScrollViewListener _listener;
	// Use this for initialization

	void Start(){
		if (target == null) {
			target = this.gameObject;		
		}
	}

	// Update is called once per frame
	void Update () {
		prevy = y;
		y = Input.mousePosition.y;
	}

	void OnMouseDown() {
		y = Input.mousePosition.y;
		prevy = y;
	}
	
  	public void RowMouseDown() {
	   	OnMouseDown();
     	}
    	
	public void RowMouseDrag() {
	   	OnMouseDrag();
     	}
    
	void OnMouseDrag()
	{  
	 		// Only y matters here; both samples go through the main camera so that screen pixels
	 		// become world units.
	 		Vector3 preVec = Camera.main.ScreenToWorldPoint (new Vector3(0, prevy, 0));
			Vector3 currVec = Camera.main.ScreenToWorldPoint (new Vector3(0, y, 0));
			
     		target.transform.position = new Vector3(target.transform.position.x,target.transform.position.y+(currVec.y-preVec.y),target.transform.position.z);

			if (target.transform.localPosition.y < bottomLimit){
				target.transform.localPosition = new Vector3(target.transform.localPosition.x,bottomLimit,target.transform.localPosition.z);
			}else if (target.transform.localPosition.y > topLimit){
				target.transform.localPosition = new Vector3(target.transform.localPosition.x,topLimit,target.transform.localPosition.z);
			}
			if (_listener){
				_listener.ScrollViewMoved(target.transform);
			}
	 }
	 
	 public void ScrollToTop(){
	 		// Scrolling to the top means placing the target at its lowest allowed y.
	 		target.transform.localPosition = new Vector3(target.transform.localPosition.x,bottomLimit,target.transform.localPosition.z);
			if (_listener){
				_listener.ScrollViewMoved(target.transform);
			}
	 }
	 
	 public void ScrollToBottom(){	
	 		target.transform.localPosition = new Vector3(target.transform.localPosition.x,topLimit-0.01f,target.transform.localPosition.z);
			if (_listener){
				_listener.ScrollViewMoved(target.transform);
			}
	 }
}
