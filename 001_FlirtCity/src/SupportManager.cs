using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Messages to the support service: the topics (the game parameters' "supportCategories") and
/// sending a message with its topic and the player's e-mail.
/// </summary>
public class SupportManager : Singleton<SupportManager>, IGetRequestAnswer
{
	public class Topic
	{
		public string id;
		public string name;
	}

	private List<Topic> mTopics = new List<Topic>();

	public event Action OnMessageSent;
	public event Action OnMessageFailed;

	/// <summary>
	/// [ { "id": "bug", "name": "..." }, ... ]; a plain string is an id that is also its name.
	/// </summary>
	public void Parse(JSONNode json)
	{
		mTopics.Clear();
		for (int i = 0; i < json.Count; i++)
		{
			Topic topic = new Topic();
			if (json[i] is JSONClass)
			{
				topic.id = json[i]["id"].Value;
				topic.name = json[i]["name"].Value;
			}
			else
			{
				topic.id = json[i].Value;
				topic.name = topic.id;
			}
			mTopics.Add(topic);
		}
	}

	public List<Topic> GetTopics()
	{
		return mTopics;
	}

	/// <summary>
	/// Sends { "category", "message", "email" } (e-mail empty when not given) as a support ticket.
	/// </summary>
	public void SendMessage(Topic topic, string message, string email)
	{
		JSONClass data = new JSONClass();
		data.Add("category", topic != null ? topic.id : string.Empty);
		data.Add("message", message);
		data.Add("email", email ?? string.Empty);
		SingletonBehaviour<RequestBehaviour>.instance.SendReadyRequest(RequestBehaviour.Requests.sendSupportTicket, data.ToString(), this);
	}

	bool IGetRequestAnswer.isDestroyable
	{
		get { return false; }
	}

	void IGetRequestAnswer.HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode)
	{
		SaveCalls.Call(errorCode == 0 ? OnMessageSent : OnMessageFailed);
	}
}
