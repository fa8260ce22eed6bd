/*
 * Targets the social group button inside the settings window. CanStart requires that window to be
 * open, because GetButton casts and reads the window directly.
 */
using UnityEngine;
using winSystem;

namespace QuestHelp
{
	public class QHSocialButton : QHCustomWidgetTap
	{
		public QHSocialButton()
		{
		}
		
		public override GameObject GetWidget()
		{
			return GetButton();
		}
		
		public override bool CanStart()
		{
			return Singleton<WinManager>.instance.IsWindowOpened( BaseWindow.EType.SettingsWindow );
		}
		
		private GameObject GetButton()
		{
			SettingsWindow window = Singleton<WinManager>.instance.GetWindow( BaseWindow.EType.SettingsWindow ) as SettingsWindow;
			return window.groupButtonsScript.socialGroupButton.gameObject;
		}
	}
}
