/*
 * Loads a texture from an asset bundle and puts it on a scene object. The StartDownload coroutine
 * fetches the bundle and keeps the WWW in a field. It then takes the bundle's main asset as a
 * Texture2D and sets it on a Material loaded from Resources. Finally it applies that material to
 * the object named Cube and activates it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DinosaurLib;

public class InstantiateResourceSample : MonoBehaviour {
		
		private AssetBundle assetBundle;
		private WWW download;
		
		/// <summary>
		/// 引っ張ってきたやつを入れとく.
		/// </summary>
		private UnityEngine.Object instanced;
		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start(){
		}
		
		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update()
		{

		}
		void OnGUI()
		{
			
			if ( download != null ) {
			}
			
		}
		
		private IEnumerator StartDownload(string url, AssetBundleItem assetItem)
		{
			// On iPhone and Android the bundle goes through Unity's cache keyed by
			// assetItem.version, so a new version forces a fresh download. Other platforms
			// download it every time.
			if (Application.platform == RuntimePlatform.IPhonePlayer || 
			    Application.platform == RuntimePlatform.Android)
			{
				//キャッシュがあればキャッシュから引っ張ってくる
				download = WWW.LoadFromCacheOrDownload(url, assetItem.version);
			}
			else
			{
				download = new WWW(url);
			}
			DebugPlayMode.Log("asset url:" + url );
			//ダウンロード終わるまで待つ
			yield return download;
			
			assetBundle = download.assetBundle;
			if(assetBundle != null){
				if (assetBundle.mainAsset != null) {
					// Needs a Material at materialPath under a Resources folder and an object
					// named Cube in the scene. Without either, a NullReferenceException follows.
					Material atlas = Resources.Load(assetItem.materialPath) as Material;
					Texture2D tex = assetBundle.mainAsset as Texture2D;
					DebugPlayMode.Log("gazo data");
					atlas.mainTexture = tex;
					GameObject go = GameObject.Find("Cube");
					go.renderer.material = atlas;
					go.active = true;
				}else {
					DebugPlayMode.Log("Couldnt load resource");
				}
			}
			
		}
}
