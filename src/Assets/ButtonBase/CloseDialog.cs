/*
 * Asks the root object to close its dialog, ignoring clicks while an action is running.
 */
using UnityEngine;

public class CloseDialog : ButtonBase
{

	private void OnClick()
	{
		if(ActionManager.action)		return;

		_root.SendMessage("CloseDialog");
	}
}
