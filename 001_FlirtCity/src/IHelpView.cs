/*
 * Help view contract: refresh itself, or show info by tag with a button callback.
 */
using UnityEngine;
using System;

public interface IHelpView {
	void UpdateView();
	void ShowInfo(string tag, Action onInfoButClick, string buttonTag);
}
