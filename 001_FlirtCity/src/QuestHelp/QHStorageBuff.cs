/*
 * Targets the collider object of a buff item in the storage window. The BUFF_TYPE value is trimmed
 * of quotes and backslashes, then used as a key into the shared quest parameters. The first id
 * held in storage is kept.
 */
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace QuestHelp
{
	internal class QHStorageBuff : QHCustomWidgetTap
	{
		private const string BUFF_TYPE = "BUFF_TYPE";
		private IDictionary<string, int[]> parameters;
		private int buffId;
		char[] mTrimChars = new char[] {'"', '\\'};
		
		public QHStorageBuff(JSONNode json)
		{
			parameters = QHManager.sQuestParams;
			buffId = CheckStorage( parameters[TrimJson( json[BUFF_TYPE].ToString() )] );
		}
		
		public override GameObject GetWidget()
		{
			// The widget is the first Collider found on the buff's transform or on its children.
			return winSystem.StorageWindow.instance.GetBuffTransformById( buffId ).GetComponentInChildren<Collider>().gameObject;
		}
		
		public override bool CanStart()
		{
			return true;
		}
		
		/// <summary>
		/// Returns -1 when no listed id is in storage.
		/// </summary>
		private int CheckStorage( int[] ids )
		{
			for (int i = 0; i < ids.Length; i++) 
			{
				if ( Singleton<User>.instance.IsInStorage( ids[i] ) )
				{
					return ids[i];
				}
			}
			
			return -1;
		}
		
		private string TrimJson( string json )
		{
			return json.Trim( mTrimChars );
		}
	}
}
