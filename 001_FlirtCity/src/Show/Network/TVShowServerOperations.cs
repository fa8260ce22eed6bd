using System;

namespace Show.Network
{
	/// <summary>
	/// The show's requests to the server. Replies are parsed by RequestBehaviour's handlers into
	/// TVShow; the events here tell the presenters that the reply arrived.
	/// </summary>
	public class TVShowServerOperations : IGetRequestAnswer
	{
		public event Action OnStartShow;
		public event Action OnSpeedUpShow;
		public event Action OnTurnReceived;
		public event Action<int> OnRequestFailed;

		public void GetTargets(int showType)
		{
			Send(RequestBehaviour.Requests.getShowTargets, showType);
		}

		public void GetFriendTargets(int showType)
		{
			Send(RequestBehaviour.Requests.getShowFriendTargets, showType);
		}

		public void StartShow(int showType, string targetId)
		{
			Send(RequestBehaviour.Requests.startShow, "type", showType, "target", targetId);
		}

		public void UseSkill(int skillID)
		{
			Send(RequestBehaviour.Requests.getShowTurn, skillID);
		}

		/// <summary>
		/// A quiz sends its phrase choice ("-" and the phrase id) in place of a skill id.
		/// </summary>
		public void UseSkill(string skillValue)
		{
			Send(RequestBehaviour.Requests.getShowTurn, skillValue);
		}

		/// <summary>
		/// With buy set the server first buys the super action, then uses it.
		/// </summary>
		public void UseCheat(int cheatID, bool buy = false)
		{
			Send(RequestBehaviour.Requests.superAction, "id", cheatID, "buy", buy ? 1 : 0);
		}

		public void SpeedUpShow()
		{
			Send(RequestBehaviour.Requests.speedUpShow);
		}

		void Send(RequestBehaviour.Requests request, params object[] par)
		{
			SingletonBehaviour<RequestBehaviour>.instance.Send(request, this, par);
		}

		bool IGetRequestAnswer.isDestroyable
		{
			get { return false; }
		}

		void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
		{
			if (errorCode != 0)
			{
				SaveCalls.Call(OnRequestFailed, errorCode);
				return;
			}

			for (int i = 0; i < requests.Length; i++)
			{
				switch (requests[i])
				{
					case RequestBehaviour.Requests.startShow:
						SaveCalls.Call(OnStartShow);
						break;
					case RequestBehaviour.Requests.speedUpShow:
						SaveCalls.Call(OnSpeedUpShow);
						SaveCalls.Call(OnTurnReceived);
						break;
					case RequestBehaviour.Requests.getShowTurn:
					case RequestBehaviour.Requests.superAction:
						SaveCalls.Call(OnTurnReceived);
						break;
				}
			}
		}
	}
}
