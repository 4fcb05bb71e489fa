/*
 * Maps the graph reply for the current user to plain classes with LitJson's JsonMapper, which
 * binds by field name, so names such as is_silhouette must match the JSON keys exactly.
 */
using UnityEngine;
using LitJson;

public class FacebookJsonParser{

	public static MyData GetMyFacebookData(string jsonData)
	{
		return JsonMapper.ToObject<MyData> (jsonData);
	}

	public class MyData
	{
		public string id;
		public FriendData friends;
	}


	
	public class FriendData
	{
		public FriendItemData[] data;
		public PagingData paging;
	}
	
	public class PagingData
	{
		public string next;
	}

	public class FriendItemData
	{
		public string id;
		public string name;
		public PictureData picture;
	}

	public class PictureData
	{
		public PictureItemData data;
	}
	
	public class PictureItemData
	{
		public string url;
		public bool is_silhouette;
	}
}
