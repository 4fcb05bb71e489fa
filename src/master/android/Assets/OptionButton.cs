/*
 * Toggle button for one game setting, chosen by its GameObject name. On Start it maps the name to
 * an Option type, reads the stored value and tints its child widgets to show on or off. A click
 * flips the value, saves it through Option.SetOption, retints the button, and passes the change to
 * the OptionDialog on _root, which applies the side effects. ChangeColor gives press feedback
 * relative to the current state.
 */
using UnityEngine;
public class OptionButton : ButtonBase
{
  bool _active;
  public Option.OPTION_TYPE type;

  public enum ButtonStatus
  {
    OFF,
    ON
  }

  void Start()
  {
    Init();
  }

  void OnClick()
  {
    // Taps are ignored while ActionManager.action is set.
    if (ActionManager.action)
      return;

    ChangeActive();

    SoundManager.PlaySE(SoundManager.SE_TYPE.OBJECT_SELECT,false,1f);
  }

  void Init()
  {
    // CheakType must run first, because CheckONOFF reads the type it sets. An unknown name logs an
    // error and keeps the serialized type.
    CheakType();
    CheckONOFF();
    ColorRegister();

    SetButtonImage();
  }

  void CheakType()
  {
    switch (name)
    {
      case "Gift":
        type = (Option.OPTION_TYPE.GIFT_NOTIFICATION_ENABLED);
        break;
      case "Explore":
        type = (Option.OPTION_TYPE.EXPLORE_NOTIFICATION_ENABLED);
        break;
      case "Eggs":
        type = (Option.OPTION_TYPE.EGGS_NOTIFICATION_ENABLED);
        break;
      case "Habitats":
        type = (Option.OPTION_TYPE.HABITATS_NOTIFICATION_ENABLED);
        break;
      case "Breed":
        type = (Option.OPTION_TYPE.BREED_NOTIFICATION_ENABLED);
        break;
      case "Music":
        type = (Option.OPTION_TYPE.BGM_ENABLED);
        break;
      case "Sound effect":
        type = (Option.OPTION_TYPE.SE_ENABLED);
        break;
      default:
        DebugPlayMode.LogError("Can't find Settings");
        break;
    }
  }

  void CheckONOFF()
  {
    _active = (Option.GetOption(type));
  }

  void SetButtonImage()
  {
    UIWidget[] imgs = 
      GetComponentsInChildren<UIWidget>();

    int id = 0;
    if (_active)
    {
      foreach (UIWidget img in imgs)
      {
        // imageColor is indexed in GetComponentsInChildren order, so it needs one entry per child
        // widget. Off buttons use the push tint as their resting color.
        img.color = (imageColor[id] * ButtonBase.normalColor);
        id++;
      }
    }
    else
    {
      foreach (UIWidget img in imgs)
      {
        img.color = (imageColor[id] * ButtonBase.pushColor);
        id++;
      }
    }
  }
  void ChangeActive()
  {
    _active = !_active;
    Option.SetOption(type, _active);
    SetButtonImage();

    // The dialog on _root applies the side effect, such as updating notification data or muting
    // the music.
    _root.GetComponent<OptionDialog>().SetPlayerSettings( name,_active);
  }

  void ChangeColor(bool isDown)
  {
    UIWidget[] imgs =
      GetComponentsInChildren<UIWidget>();

    // Press feedback is relative to the resting tint: on buttons go from normal to push, and off
    // buttons go from push to push squared, so they darken further.
    if (_active)
    {
      int id = 0;

      foreach (UIWidget img in imgs)
      {
        if (isDown)
          img.color = (imageColor[id] * ButtonBase.pushColor);
        else
          img.color = (imageColor[id] * ButtonBase.normalColor);
        id++;
      }
    }
    else
    {
      int id = 0;
      foreach (UIWidget img in imgs)
      {
        if (isDown)
          img.color = (imageColor[id] * ButtonBase.pushColor * ButtonBase.pushColor);
        else
          img.color = (imageColor[id] * ButtonBase.pushColor);
        id++;
      }
    }
  }
}
