namespace FlirtCity.Navigation
{
    /// <summary>
    /// Implemented by whatever owns a dialog window, so it can be closed from outside.
    /// </summary>
    public interface IDialogWindowCloser
    {
        /// <summary>
        /// Закрывает окно, если оно активно
        /// </summary>
        /// <returns>Возвращает true, если окно было закрыто</returns>
        bool CloseActiveWindow();
    }
}
