/*
 * Empty dialog type that adds nothing to the Dialog base class.
 */
using UnityEngine;

public class InviteDialog : Dialog {
}
