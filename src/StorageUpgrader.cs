/*
 * Shows a storage level by setting a sprite name and resizing it pixel-perfect.
 */
using UnityEngine;

public class StorageUpgrader : MonoBehaviour {
	
	public UISprite objectImage;
	
	public void SetStorageImage(string spriteNamte) {
		objectImage.spriteName = spriteNamte;
		objectImage.MakePixelPerfect();
	}
}
