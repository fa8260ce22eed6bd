namespace ShowLogic
{
	/// <summary>
	/// Описывает действие в ТВ-шоу,
	/// используется в связи с описанием списка действий.
	/// </summary>
	public interface ITVShowAction
	{
		/// <summary>
		/// Возвращает тип действия.
		/// </summary>
		/// <value>The type.</value>
		TVShowActionType.E_List type { get; }
		
		/// <summary>
		/// Флаг готовности действия. Some actions could return false.
		/// </summary>
		/// <value><c>true</c> if this instance is ready; otherwise, <c>false</c>.</value>
		bool isReady { get; }
	}
}
