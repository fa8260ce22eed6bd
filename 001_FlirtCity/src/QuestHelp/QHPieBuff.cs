/*
 * Switch step that picks one of three macro cases using the buff ids listed under "pie" in the
 * shared quest parameters.
 */
using SimpleJSON;
using System;

namespace QuestHelp
{
	public class QHPieBuff : QHSwitchWithParamCommand
	{
		private const string PIE = "pie";
		
		public QHPieBuff( JSONNode json, Action<bool> onFinish )
			: base( json, onFinish )
		{
		}
		
		protected override int GetSwitchCase()
		{
			// Case 0 applies when any listed buff is active. Case 1 applies when none is active
			// but one is in storage, and case 2 otherwise. For example, an inactive buff held in
			// storage gives 1.
			return CheckBuffActive() ? 0 : CheckStorage() ? 1 : 2;
		}
		
		private bool CheckBuffActive()
		{
			int[] buffIds = parameters[PIE];
			
			for (int i = 0; i < buffIds.Length; i++) 
			{
				if(Singleton<User>.instance.buffManager.CheckBuffIsActive(buffIds[i]))
				{
					return true;
				}
			}
			
			return false;
		}
		
		private bool CheckStorage()
		{
			int[] buffIds = parameters[PIE];
			
			for (int i = 0; i < buffIds.Length; i++) 
			{
				if(Singleton<User>.instance.IsInStorage(buffIds[i]))
				{
					return true;
				}
			}
			
			return false;
		}
	}
}
