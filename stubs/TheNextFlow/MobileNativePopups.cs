/*
 * Stand-in for the TheNextFlow native popup plugin: the dialog is shown in the log and waits until
 * the user answers it (the host's yes and no), which calls the matching action.
 */
using System;
using UnityEngine;

namespace TheNextFlow.UnityPlugins
{
	public static class MobileNativePopups
	{
		static Action onYes, onNo;

		public static bool IsOpen { get { return onYes != null; } }

		public static void OpenAlertDialog(string title, string message, string yes, string no, Action onYesAction, Action onNoAction)
		{
			onYes = onYesAction;
			onNo = onNoAction;
			Debug.Log("dialog \"" + title + "\": " + message + " [" + yes + "/" + no + "]");
		}

		/// <summary>The user's answer to the open dialog.</summary>
		public static void Answer(bool yes)
		{
			Action action = yes ? onYes : onNo;
			onYes = onNo = null;
			action?.Invoke();
		}
	}
}
