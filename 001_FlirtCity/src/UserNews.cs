/*
 * Keeps the list of news entries shown in the news window. Add drops entries missing a title, text
 * or image, replaces an earlier entry with the same action-event id, appends the new one, and asks
 * the EventDispatcher to call ShowWindow. ShowWindow either refreshes an open news window or opens
 * one, unless the dontShow callback says otherwise. Parse replaces the whole list from a JSON
 * array.
 */
using System;
using System.Collections.Generic;
using ActionEventNS;
using SimpleJSON;
using UnityEngine;
using winSystem;

public class UserNews
{
	/// <summary>
	/// Checked on every ShowWindow call; when it returns true, no window is opened or updated.
	/// </summary>
	private readonly Func<bool> mDontShow;

	private List<Data> mData;

	public UserNews(Func<bool> dontShowFunction)
	{
		mDontShow = dontShowFunction;
		mData = new List<Data>();
	}

	public bool hasSomethingToShow
	{
		get { return GetCanShowData().Count > 0; }
	}

	/// <summary>
	/// Builds a fresh list on each call, holding the entries that have no action event or whose
	/// event allows showing.
	/// </summary>
	public IList<Data> GetCanShowData()
	{
		var res = new List<Data>();

		foreach (var data in mData)
		{
			if (data.canShow)
			{
				res.Add(data);
			}
		}

		return res;
	}

    public void OnDataShowed()
    {
        foreach (var data in mData)
        {
            if (data.actionEvent != null)
            {
                data.actionEvent.OnActionShowed();
            }
        }
    }

	public void Add(Data data)
	{
		if (data.isInvalid)
		{
			Debug.LogWarning("[UserNews] invalid news data");
			return;
		}
        // The old copy is removed before appending, so a re-added event moves to the end and
        // appears only once.
        for (var i = 0; i < mData.Count; ++i)
		{
		    if (mData[i].isEquals(data))
		    {
		        mData.RemoveAt(i);
		        break;
		    }
		}
		mData.Add(data);

		SingletonBehaviour<EventDispatcher>.instance.AddSingleCall(ShowWindow, true);
	}

	private void Clear()
	{
		mData.Clear();
	}

	public void Parse(JSONNode json)
	{
		Clear();

		for (int i = 0; i < json.Count; i++)
		{
			// Entries built from JSON carry no action event, so isEquals never matches them and
			// each one is kept.
			Data data = new Data(json[i]["header"].Value, json[i]["text"].Value, json[i]["img"].Value, (string)json[i]["button_text"], (string)json[i]["shortcut"]);
			Add(data);
		}
	}

	private void ShowWindow()
	{
		if (mDontShow())
		{
			return;
		}

		if (Singleton<WinManager>.instance.IsWindowOpened(BaseWindow.EType.NewsWindow))
		{
			NewsWindow window = Singleton<WinManager>.instance.GetWindow(BaseWindow.EType.NewsWindow) as NewsWindow;

			window.UpdateWithNewInfo(new NewsWindowInfo(this));
		}
		else
		{
			WinHelper.ShowNews(this);
		}
	}

	public void Reset()
	{
		mData.Clear();
	}

	/// <summary>
	/// The copy shares the dontShow callback and the same Data objects, and each Add also schedules
	/// ShowWindow.
	/// </summary>
	public UserNews Clone()
	{
		UserNews res = new UserNews(mDontShow);

		for (var i = 0; i < mData.Count; ++i)
		{
		    res.Add(mData[i]);
		}

		return res;
	}

    public class Data
    {
        public string title;

        public string description;

        public string imgUrl;

	    public string buttonMessage;

	    public string buttonAction;

	    public ActionEvent actionEvent;

        public Data(string title, string description, string imgUrl)
            : this(title, description, imgUrl, string.Empty, string.Empty, null)
	    {
	    }

	    public Data(string title, string description, string imgUrl, string buttonMessage, string buttonAction)
	        : this(title, description, imgUrl, buttonMessage, buttonAction, null)
	    {
	    }

	    public Data(string title, string description, string imgUrl, string buttonMessage, string buttonAction, ActionEvent actionEvent)
	    {
	        this.title = title;
	        this.description = description;
	        this.imgUrl = imgUrl;
	        this.buttonMessage = buttonMessage;
	        this.buttonAction = buttonAction;
	        this.actionEvent = actionEvent;
	    }

	    public bool canShow
		{
			get 
			{
				if (actionEvent == null)
				{
					return true;
				}
				
				return actionEvent.canShow;
			}
		}

	    public bool isEquals(Data data)
	    {
            // Entries without an action event never count as equal, not even to themselves.
            return actionEvent != null && data.actionEvent != null && actionEvent.id == data.actionEvent.id;
	    }

        public bool isInvalid
	    {
	        get
	        {
                return string.IsNullOrEmpty(title) || string.IsNullOrEmpty(description) || string.IsNullOrEmpty(imgUrl);
	        }
	    }
	}

}
