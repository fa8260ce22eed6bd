namespace FlirtCity.Navigation
{
    /// <summary>
    /// Реализация данного интерфейса дает классу способность вернуть объект вьюконтроллера,
    /// для которого будет выполняться pop, после того как глобальный объект, вызвавший pop,
    /// провел свои операции, связанные с этой процедурой.<br />
    /// Returns first sceneController without popUp state</br>
    /// </summary>
    public interface IPushableViewControllerProvider
    {
        /// <summary>
        /// Возвращает вьюконтроллер, с которым
        /// связана нынешняя вкладка истории.
        /// </summary>
        IPushableViewController GetTopScene();
    }
}
