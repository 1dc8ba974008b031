/*
 * Measures the rendered width of a TextMesh string by summing cached per-character widths taken
 * from the renderer's bounds. The constructor seeds the cache with 'a' and space. When
 * GetTextWidth meets a character it has not seen, it shows that character alone on the mesh, reads
 * its width, caches it, and restores the original text. Pair spacing is ignored, since only single
 * characters are measured.
 */
using UnityEngine;
using System;
using System.Collections;

public class TextSize
{
	Hashtable dict;
	TextMesh textMesh;
	Renderer renderer;

	// passing in the text mesh object
    public TextSize (TextMesh tm) {
		textMesh=tm;
        renderer = tm.GetComponent<Renderer>();
        dict = new Hashtable();
        getSpace();
	}

    private void getSpace(){

        String temp = textMesh.text;
        textMesh.text = "a"; 
        float aWidth = renderer.bounds.size.x;
        textMesh.text = "a a"; 
        // Space width is what "a a" adds beyond two a's: if "a" is 0.2 wide and "a a" is 0.5, the
        // space is 0.1.
        float s = renderer.bounds.size.x - 2*aWidth; 

        dict.Add(' ',s);
        dict.Add('a',aWidth);

        textMesh.text = temp;
    }

    public float GetTextWidth(string s){
	        char[] c = s.ToCharArray();
            float width = 0;

            string old = textMesh.text;

            char t;
            for (int i=0;i<c.Length;i++){
                t=c[i];
                if (dict.ContainsKey(t)){
                    width = width + (float)dict[t];
                } else {
                    textMesh.text = ""+t;
                    float charWidth = renderer.bounds.size.x;
                    dict.Add(t,charWidth);
                    width = width + charWidth;
                }
            }
            
            textMesh.text = old;
		    return width;
    }

    public float width {
        get {
            return GetTextWidth(textMesh.text);
        }
		
	}

    public float height {
        get {
            // Returns the height of whatever text the mesh is showing now.
            return renderer.bounds.size.y;
        } 
		
	}
}
