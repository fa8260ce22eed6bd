/*
 * Shows phrase choice buttons only when the presenter is a QuizShowPresenter; otherwise it
 * deactivates itself and subscribes to nothing. The button container is created from the prefab on
 * first show and reused after that. A click passes the chosen message id to ChoosePhrase, and
 * points from the presenter go to the container.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ShowLogic {
	public class TVShowPhrasesController : MonoBehaviour {

		public QuizButtonContainer buttonContainerPrefab;
		public GameObject buttonParent;
		public GameObject clickBlocker;

		QuizShowPresenter _presenter;
		QuizButtonContainer _buttonContainer;

		public void Init( MainShowPresenter presenter ) {
			_presenter = presenter as QuizShowPresenter;
			if ( _presenter != null ) {
				gameObject.SetActive( true );
				_presenter.OnUpdatePhraseBtns += OnUpdateView;
				_presenter.OnGetPoints += OnGetPoitns;
				OnUpdateView( _presenter.showPhraseBtns );
			} else {
				gameObject.SetActive( false );
			}
		}
	
		public void Destroy() {
			if ( _presenter != null ) {
				_presenter.OnUpdatePhraseBtns -= OnUpdateView;
				_presenter.OnGetPoints -= OnGetPoitns;
			}
		}

		void OnGetPoitns( Dictionary<string, int> points ) {
			_buttonContainer.ShowPoints( points );
		}

		void OnUpdateView( bool show ) {
			// The click blocker is active exactly while the buttons are shown.
			clickBlocker.SetActive( show );
			if ( show ) {
				var ids = _presenter.GetMessagesIds();
				var messages = new string[ids.Length];
				// Only the first three ids are read, so GetMessagesIds must return at least three.
				for ( int i = 0; i < 3; i++ ) {
					var txt = _presenter.GetMessage( ids[i] );
					messages[i] =  _presenter.ReplacePlayerName( txt, _presenter.userIndex );
				}
				if ( _buttonContainer == null ) {
					_buttonContainer = GameObjectUtils.AddChild<QuizButtonContainer>( buttonParent, buttonContainerPrefab, true, false );
				}
				_buttonContainer.Show( ids, messages, OnButtonClick );
			} else if ( _buttonContainer != null ) {
				_buttonContainer.Hide();
			}
		}

		void OnButtonClick( string messageID ) {
			_presenter.ChoosePhrase( messageID );
		}
	}
}
