/*
 * Plain data for one shop item: its id, localization keys for name and description, price in
 * points, and sprite.
 */
using UnityEngine;

public class PregameItemObject {
	public int id;
	public string nameKey;
	public string descriptionKey;
	public int pointsCost;
	public Sprite sprite;

	public PregameItemObject(int id, string nameKey , string descriptionKey ,int pointsCost, Sprite sprite){
		this.id = id;
		this.nameKey = nameKey;
		this.descriptionKey = descriptionKey;
		this.pointsCost = pointsCost;
		this.sprite = sprite;
	}
}
