using System;

namespace Hermit
{
    /// <summary>
    /// OnStateUpdated passes no arguments, so the view reads closeWindow, showError and
    /// resetNameField after each update.
    /// </summary>
    public interface IHermitCreationPresenter
    {
        /// <summary>
        /// Событие, сигнализирующее об изменении состояния. Предназначено
        /// для использования view, которая должна перерисовываться после изменения. 
        /// </summary>
        event Action OnStateUpdated;
        
        /// <summary>
        /// Закрывать окошко или как?
        /// </summary>
        bool closeWindow{get;}

        void OnSubmitClick(string userName);
        /// <summary>
        /// Receives the drawn avatar texture together with the items array it was drawn from.
        /// </summary>
        void OnAvatarDrawed(UnityEngine.Texture2D texture, int[] items);
		int[] playerItems{ get; }
		bool playerSex{ get; }

        /// <summary>
        /// Нужно ли отобразить ошибку после неудачного вызова OnSubmitClick(string).
        /// </summary>
        bool showError{get;}
        
        /// <summary>
        /// Признак необходимости сброса имени пользователя в нуль после неудачного
        /// вызова OnSubmitClick(string).
        /// </summary>
        bool resetNameField{get;}
    }
}
