using UnityEngine;
using System;
using DinosaurLib;

public class NotificationSetting{

		public  static readonly string[] NOTIFICATION_WORD = 
		{ 
				"Your egg has finished hatching. Let's place the dinosaurs in the habitat and get coins!!",
				"Your dinosaur has finished breeding. Let's find out what kind of dinosaur you got!",
				"Your {0} habitat has finished construction.  Let's place some dinosaurs!",
				"Your dinosaur has finished exploration. Let's check it out for the great prizes!!",	
				string.Empty,
				"Lv.{0} {1} has finished construction. Let's check it out to increase max coins!",
		};



		public  enum NOTIFICATION_TYPE:int{EGG,
				BREED,
				HABITAT,
				EXPLORE,
				GIFT,
				STORAGE
		}
		
		

		public static void SetLocalNotification(NOTIFICATION_TYPE type, int time, DateTime key, int masterNo = 0, int storageLevel = 0)
		{
				DinoDateTime.SetLastPlayTime(DApiReceiverData.playerData.nowEraId);
		
				DinosaurLib.DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice();
						
				DinosaurLib.DinoStorageDataAccess.DinosaurMapDataSaveToDevice(DApiReceiverData.playerData.nowEraId);
		
				PlayerPrefs.Save();
		
				string tmpKey = key.ToString();
				string message = string.Empty;

		switch(type)
		{
			case NOTIFICATION_TYPE.BREED:
					{
							if(!Option.GetOption(Option.OPTION_TYPE.BREED_NOTIFICATION_ENABLED))
							{
									return;
							}
							message = Localization.instance.Get("BreedNotificationText");
							break;
					}
			
			case NOTIFICATION_TYPE.EGG:
					{
							if(!Option.GetOption(Option.OPTION_TYPE.EGGS_NOTIFICATION_ENABLED))
							{
									return;
							}
							message = Localization.instance.Get("EggNotificationText");
							break;
					}
			
			case NOTIFICATION_TYPE.EXPLORE:
					{
							if(!Option.GetOption(Option.OPTION_TYPE.EXPLORE_NOTIFICATION_ENABLED))
							{
									return;
							}
							message = Localization.instance.Get("ExploreNotificationText");
							
							break;
					}

			
			case NOTIFICATION_TYPE.GIFT:
					{
							if(!Option.GetOption(Option.OPTION_TYPE.GIFT_NOTIFICATION_ENABLED))
							{
									return;
							}
							break;
					}
			
			case NOTIFICATION_TYPE.HABITAT:
					{
							if(!Option.GetOption(Option.OPTION_TYPE.HABITATS_NOTIFICATION_ENABLED))
							{
									return;
							}
					
							string habitatName = DApiReceiverData.masterHabitatLists[masterNo - 1].name;
					
							message = string.Format(Localization.instance.Get("HabitatNotificationText"), habitatName);
							break;
			}

			case NOTIFICATION_TYPE.STORAGE:
					{
							
							if(!Option.GetOption(Option.OPTION_TYPE.HABITATS_NOTIFICATION_ENABLED))
							{
									return;
							}
							
							string storageName =  DApiReceiverData.masterStorages[masterNo - 1].name;
							
							message = string.Format(Localization.instance.Get("StorageNotificationText"), storageLevel, storageName);
							break;
					}

		}

				
				
				#if UNITY_EDITOR
				#else
				PlatformManager.SetLocalNotification(message, time, tmpKey);
				#endif
		}
		
		
		public static void CancelLocalNotification(DateTime key)
		{
				string tmpKey = key.ToString();
				#if UNITY_EDITOR
				#else
				PlatformManager.CancelLocalNotification(tmpKey);
				#endif
		}

		
}
