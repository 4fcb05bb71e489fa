/*
 * Keeps a static visit mode and stores on/off settings in PlayerPrefs, one int per option under
 * the enum member's name, with 1 for on and 0 for off.
 */
using UnityEngine;
using System;

public static class Option{

		public enum VISIT_TYPE{NORMAL, FRIEND, RANDOM};
		public static VISIT_TYPE VisitType = VISIT_TYPE.NORMAL;

		public enum OPTION_TYPE {
				GIFT_NOTIFICATION_ENABLED,
				EXPLORE_NOTIFICATION_ENABLED,
				HABITATS_NOTIFICATION_ENABLED,
				EGGS_NOTIFICATION_ENABLED,
				BREED_NOTIFICATION_ENABLED,
				SE_ENABLED,
				BGM_ENABLED
		};

		public static void SetOption(OPTION_TYPE type, bool isEnabled)
		{
				DebugPlayMode.Log("savename:"+Enum.GetName(type.GetType(), type));
				PlayerPrefs.SetInt(Enum.GetName(type.GetType(), type), isEnabled ? 1: 0);	
		}



		public static bool GetOption(OPTION_TYPE type)
		{
				// A missing key defaults to 1, so an option never set reads as on.
				int isEnabled = PlayerPrefs.GetInt(Enum.GetName(type.GetType(), type), 1);
				return isEnabled == 1 ? true : false;
		}


}
