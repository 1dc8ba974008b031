/*
 * Reveals a row's parts in stages as the scroll position moves past its yoffset.
 */
using UnityEngine;

public class MyStuffRow : MonoBehaviour {
	public GameObject title;
	public GameObject[] items;
	public GameObject description;
	public GameObject div;
	public float yoffset;
	private float previousydiff;
	void Start(){
		foreach(GameObject g in items){
			g.SetActive(false);
		}
		description.SetActive(false);
		div.SetActive(false);
	}

	void Update(){
	}

	public void setInscreen(float yposition){
		// A ydiff above 2.5 shows items, description and divider; between 0.87 and 2.5 only the
		// items show; at or below 0.87 none show. Changes apply only when ydiff crosses into a new
		// band since the last call, so with a yoffset of 1 a position of 4 gives 3 and shows all.
		float ydiff = yposition - yoffset;

		if(ydiff > 2.5f ){
			if(previousydiff <= 2.5f){
				foreach(GameObject g in items){
					g.SetActive(true);
				}
				description.SetActive(true);
				div.SetActive(true);
			}

		}else if(ydiff > 0.87f){
			if(previousydiff > 2.5){
				description.SetActive(false);
				div.SetActive(false);
			}else if(previousydiff <= 0.87f){
				foreach(GameObject g in items){
					g.SetActive(true);
				}			
			}
		}else{
			if(previousydiff > 0.87f){
				foreach(GameObject g in items){
					g.SetActive(false);
				}
				description.SetActive(false);
				div.SetActive(false);			
			}		
		}
		previousydiff = ydiff;
	}
}
