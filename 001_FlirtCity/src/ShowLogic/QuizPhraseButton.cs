/// <summary>
/// Логика кнопки в викторине
/// Отображение кнопки, результата после показа ведущего, а тж деактивации
/// </summary>

using System;
using System.Collections.Generic;
using UnityEngine;

namespace ShowLogic
{
	public class QuizPhraseButton : MonoBehaviour
	{
		private const float NOT_CHOOSED_POINTS_DELAY = 0.4f;

		public GameObject resultPointsView;
		public UILabel resultPointsLabel;
		public UILabel phraseLabel;
		public GameObject choosedView;

		public UITweener[] showTweeners;
		public UITweener choosedTweener;
		public UITweener notChoosedTweener;
		public UITweener resultPointsTweener;
		public Collider clickCollider;

		private string _messageID;
		private bool _isChoosed;

		private Action<QuizPhraseButton> mOnBtnClick;
		private List<UITweener> _allTweeners; //Список всех твинеров на кнопке

		/// <summary>
		/// Показ кнопки
		/// </summary>
		/// <param name="phrase">Текст фразы, что будет на кнопке</param>
		/// <param name="msgID">ID сообщения, получаемого от сервера 
		/// (Служит уникальной меткой выбранной фразы ответа)</param>
		/// <param name="onBtnClick">Колбек клика по кнопке</param>
		public void ShowData(string phrase, string msgID, Action<QuizPhraseButton> onBtnClick)
		{
			if (_allTweeners == null)
			{
				InitAllTweeners();
			}

			// Tweeners are stopped and reset after PlayForward so each show restarts from the
			// beginning.
			StopAllTweeners();

			foreach(UITweener tw in showTweeners)
			{
				tw.PlayForward();
			}

			ResetAllTweeners();

			_isChoosed = false;
			choosedView.SetActive(false);
			resultPointsView.SetActive(false);
			clickCollider.enabled = true;

			phraseLabel.text = phrase;
			_messageID = msgID;

			mOnBtnClick = onBtnClick;
		}

		public void Hide()
		{
			StopAllTweeners();
			foreach(UITweener tw in showTweeners)
			{
				tw.PlayReverse();
			}
		}

		public string messageID { get { return _messageID; } }

		/// <summary>
		/// Disables clicks on this button whether it was chosen or not.
		/// </summary>
		public void SetIsChoosed(bool value)
		{
			clickCollider.enabled = false;
			_isChoosed = value;
			if(value)
			{
				choosedTweener.PlayForward();
			}
			else
			{
				notChoosedTweener.PlayForward();
			}
		}

		/// <summary>
		/// Показ результатов, после клика по одной из кнопок
		/// </summary>
		public void ShowResultPoints(int value)
		{
			resultPointsView.SetActive(true);
			resultPointsLabel.text = value.ToString();

			choosedView.SetActive(_isChoosed);
			// Points on unchosen buttons appear 0.4 s after the chosen one.
			resultPointsTweener.delay = _isChoosed ? 0f : NOT_CHOOSED_POINTS_DELAY;
			resultPointsTweener.PlayForward();
		}

		private void OnClick()
		{
			SaveCalls.Call(mOnBtnClick, this);
		}

		/// <summary>
		/// Built once on the first ShowData; Hide relies on ShowData having run first.
		/// </summary>
		private void InitAllTweeners()
		{
			_allTweeners = new List<UITweener>();
			_allTweeners.AddRange(showTweeners);
			_allTweeners.Add(resultPointsTweener);
			_allTweeners.Add(choosedTweener);
			_allTweeners.Add(notChoosedTweener);
		}

		private void ResetAllTweeners()
		{
			foreach(UITweener tw in _allTweeners)
			{
				tw.ResetToBeginning();
			}
		}

		private void StopAllTweeners()
		{
			foreach(UITweener tw in _allTweeners)
			{
				tw.enabled = false;
			}
		}
	}
}
