using Scene.History;

namespace FlirtCity.Navigation
{
    /// <summary>
    /// Both calls work in terms of SHSceneState values from Scene.History: one pushes a scene by
    /// shortcut, the other dismisses the active scene.
    /// </summary>
    public interface ISceneNavigationStack
    {
        /// <summary>
        /// Тут будет пушиться сцена по шорткату, по сути просто обертка над нынешней системой вызова
        /// экшонов через сцену. Для начала - пусть будет здесь.
        /// </summary>
        /// <param name="shortcut">Шорткат</param>
        /// <param name="shouldPopIfExists">Флаг, определяющий, должен ли данный окно выполнить pop.</param>
        void PushSceneNamed(SHSceneState shortcut, bool shouldPopIfExists);
        
        /// <summary>
        /// Поп текущей сцены, если есть активные модальности, они закроются.
        /// </summary>
        /// <returns>Возвращает имя сцены, с которой связаны дальнейшие действия.</returns>
        SHSceneState TryDismissActiveScene();
    }
}
