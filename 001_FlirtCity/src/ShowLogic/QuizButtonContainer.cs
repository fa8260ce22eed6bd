/*
 * Shows quiz answers as shuffled buttons from a pool that only grows, next to a hint. A click
 * marks one button as chosen and passes its message ID on. ShowPoints later shows each button's
 * score. Hide plays the buttons out and switches the object off after a delay, and a new Show
 * cancels that pending call.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ShowLogic
{
	public class QuizButtonContainer : MonoBehaviour
	{
		private const float HIDE_CALLBACK_DELAY = 0.4f;

		public QuizPhraseButton phrasePrefab;
		public GameObject hintPrefab;
		public UIGrid grid;

		private GameObject _hint;
		private List<QuizPhraseButton> _buttons;

		private Action<string> _onClick;

		public void Show(string[] messageIDs, string[] phrases, Action<string> onClick)
		{
			// This cancels a pending hide, so a Show within 0.4 s of Hide is not switched off.
			ClearAll();

			gameObject.SetActive(true);

			if (_hint == null)
			{
				_hint = GameObjectUtils.AddChild(grid.gameObject, hintPrefab, true, false);
				// The button list is created together with the hint on the first Show.
				_buttons = new List<QuizPhraseButton>();
			}
			_onClick = onClick;

			while (_buttons.Count < messageIDs.Length)
			{
				QuizPhraseButton newBtn = GameObjectUtils.AddChild(grid.gameObject, phrasePrefab, true, false);
				newBtn.name = _buttons.Count + "";
				_buttons.Add(newBtn);
			}

			List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
			for(int i = 0; i < messageIDs.Length; ++i)
			{
				// Each ID is paired with the phrase at the same index before shuffling, so the
				// pairs stay matched.
				list.Add(new KeyValuePair<string, string>(messageIDs[i], phrases[i]));
			}
			ArrayHelper.Shuffle(list);

			for(int i = 0; i < _buttons.Count; ++i)
			{
				QuizPhraseButton btn = _buttons[i];

				// Example: 3 answers and a pool of 5 leave buttons 3 and 4 hidden.
				if(i >= list.Count) 
				{
					btn.gameObject.SetActive(false);
					continue;
				}

				btn.gameObject.SetActive(true);
				btn.ShowData(list[i].Value, list[i].Key, OnClick);
			}

			_hint.SetActive(true);

			grid.Reposition();
		}

		public void Hide()
		{
			if (isHidden) return;

			ClearAll();

			foreach(QuizPhraseButton btn in _buttons)
			{
				if(btn.gameObject.activeSelf)
				{
					btn.Hide();
				}
			}

			Timer.instance.AddDelayCall(OnHideComplete, HIDE_CALLBACK_DELAY);
		}

		public void ShowPoints(Dictionary<string, int> points)
		{
			for(int i = 0; i < _buttons.Count; ++i)
			{
				QuizPhraseButton btn = _buttons[i];

				// Active buttons are always first in the pool, so the first inactive one ends the
				// loop.
				if(!btn.gameObject.activeSelf) break;

				int p;
				if(points.TryGetValue(btn.messageID, out p))
				{
					btn.ShowResultPoints(p);
				}
				else
				{
					Debug.LogError("[QuizButtonContainer] no points for message ID: " + btn.messageID);
				}
			}
		}

		private void OnClick(QuizPhraseButton button)
		{
			_hint.SetActive(false);

			foreach(QuizPhraseButton btn in _buttons)
			{
				// Only the clicked button is marked chosen; the others play their not-chosen
				// state.
				btn.SetIsChoosed(btn == button);
			}
			SaveCalls.Call(_onClick, button.messageID);
		}

		private void OnHideComplete()
		{
			gameObject.SetActive(false);
		}

		bool isHidden
		{
			get { return !gameObject.activeSelf; }
		}

		void OnDestroy()
		{
			ClearAll();
		}

		private void ClearAll()
		{
			Timer.instance.Remove(OnHideComplete);
		}
	}
}
