/*
 * Timed step that finishes false when its time limit runs out. The limit is JSON "max_time", or 7
 * by default.
 */
using System;
using SimpleJSON;

namespace QuestHelp
{
	public abstract class QHTimeCommand : QHCommand
	{
		private const float DEF_MAX_TIME = 7;
		
		private float _maxTime;

		public QHTimeCommand( JSONNode a_json, Action<bool> a_onFinish )
			: base( a_json, a_onFinish )
		{
		}
		
		public override void Start()
		{
			base.Start();
			Singleton<Timer>.instance.AddDelayCall( TimeIsUp, _maxTime );
		}
		
		protected override void parseJson( JSONNode json )
		{
			base.parseJson( json );
			
			if ( JsonUtils.HasKey( json, "max_time" ) )
				_maxTime = json["max_time"].AsFloat;
			else
				_maxTime = DEF_MAX_TIME;
		}
		
		protected override void clear()
		{
			base.clear();
			// Removing the delayed call here keeps TimeIsUp from firing after the step has already
			// ended.
			Singleton<Timer>.instance.Remove( TimeIsUp );
		}
		
		private void TimeIsUp()
		{
			finish( false );
		}
	}
}
