namespace ShowLogic
{
	/// <summary>
	/// Описывает действия в ТВ-шоу
	/// </summary>
	public static class TVShowActionType
	{
		/// <summary>
		/// Типы действий.
		/// </summary>
		public enum E_List
		{
			/// <summary>
			/// Использовать скилл (прокачка).
			/// </summary>
			UseSkill,
			
			/// <summary>
			/// Использовать чит-скилл (и по каждому типу - 1 айтем).
			/// Если есть 3 айтема, то 3 действия.            
			/// </summary>
			UseCheat1,
			/// <summary>
			/// Members are numbered implicitly, UseSkill 0 through FinishShow 7, so inserting one
			/// shifts every later value.
			/// </summary>
			UseCheat2,
			UseCheat3,
			UseCheat4,
			
			/// <summary>
			/// Смена количества доступных скиллов (открытие скиллов).
			/// </summary>
			ChangeSkills,
			
			/// <summary>
			/// Смена очереди (по большому кругу, который может прерываться
			/// при достижении одного из 100%).
			/// </summary>
			ChangeTurn,
			
			/// <summary>
			/// Выход из шоу (финиш).
			/// </summary>
			FinishShow
		}
	}
}
