/*
 * Queues social-network posts for game events and handles them one at a time. SendViral adds an
 * entry, and when idle the head entry's parameters go out as a getViral request. The answer fills
 * the post texts, the link and, unless a custom picture is expected, the picture. Once link and
 * picture are both set the entry is posted, and the network callback removes the head, reports the
 * result to its callback and starts the next entry. At most one queued entry may wait for a custom
 * picture, which is supplied later through SetCustomPicture.
 */
using System.Collections.Generic;
using System.Text;
using SimpleJSON;
using SoundsSystem;

public class ViralsInfo:Singleton<ViralsInfo>,IDataContainer {
	private enum E_States {
		Idle			,
		PostingToFB
	}
	
	public enum E_Viral_Post_Type {
		PostImageDialog	
	}

	public enum E_Viral_Type {
		win_show,
		new_level,
		achievement,
		finish_quest,
		assembled_kit,
		completed_work,
		invite_friends,
		sent_kis,
		not_taken_care,
		raised_transportation,
		applied_buff,
		applied_showbooster,
		changed_appearance,
		update_wardrobe,
		update_interior,
		overtaken_rating,
		bonus_wheel_fortune,
		like_player,
		ask_energy,
		win_wheel_fortune
	}

	private E_States mState;

	private List<ViralsInfoP> mInfoList;

	public ViralsInfo() {
		mInfoList = new List<ViralsInfoP>();
		ViralsInfoP.OnError	+= OnError;
		ViralsInfoP.OnReady	+= OnReady;
		SingletonBehaviour<RequestBehaviour>.instance.SetHandler(RequestBehaviour.Requests.getViral,OnFillViralInfo);
		RequestErrorHandler.SetCustomRequestHandlerForRequest(RequestBehaviour.Requests.getViral, OnRequestError);
		Singleton<GameModel>.instance.AddDataContainer(this);
	}
	
	public void Reset() {
		mInfoList.Clear();
		mState = E_States.Idle;
	}
	
	/// <summary>
	/// A custom-image request is refused with a false callback if one is already queued.
	/// </summary>
	public void SendViral(E_Viral_Type type, E_Viral_Post_Type postType, System.Action<bool> callback, bool isCustomImage, params string[] data) {
		if(isCustomImage && !CheckCustomImagesViralCount(0)) {
			SaveCalls.Call(callback, false);
			return;
		}
		ViralsInfoP info = new ViralsInfoP(type, postType, callback, isCustomImage, data);
		mInfoList.Add(info);

		CheckInfoList();
	}
	
	/// <summary>
	/// Answers belong to the head entry, since only one getViral request is outstanding at a time.
	/// </summary>
	private void OnFillViralInfo(JSONNode json) {
		mInfoList[0].ParseJson(json["body"]);
	}
	
	void OnRequestError(JSONNode json) {
		OnError(mInfoList[0]);
	}
	
	/// <summary>
	/// Works only while exactly one custom-picture entry is queued; the picture may arrive before
	/// or after the server answer.
	/// </summary>
	public void SetCustomPicture(string picture) {
		if(!CheckCustomImagesViralCount(1)) {
			return;
		}
		ViralsInfoP info = GetCustomImageInfo();
		info.SetPicture(picture);
	}

	#region Private methods

	private void CheckInfoList() {
		if(mState == E_States.Idle && 0 < mInfoList.Count) {
			mState = E_States.PostingToFB;
			GetViral();
		}
	}

	private void GetViral() {
		SingletonBehaviour<RequestBehaviour>.instance.Send(RequestBehaviour.Requests.getViral, null, mInfoList[0].parameters);
	}

	private void OnReady(ViralsInfoP info) {
		switch (info.postType) {
		case E_Viral_Post_Type.PostImageDialog:
			PostImageDialog(info);
			break;
		}
	}

	/// <summary>
	/// An error on a queued entry other than the head just removes it and reports false; otherwise
	/// the head is completed as failed so the queue moves on.
	/// </summary>
	private void OnError(ViralsInfoP info) {
		if(0 < mInfoList.Count && mInfoList[0] != info && mInfoList.Remove(info)) {
			if(null != info.callback) info.callback(false);
			return;
		}
		OnSocialNetworkCallback(false);
	}

	private void PostImageDialog(ViralsInfoP info) {
		Singleton<Social.SNManager>.instance.network.MakePost(info.CreatePostData(), OnSocialNetworkCallback);
	}

	/// <summary>
	/// The state goes back to Idle before the callback, so a callback that queues a new viral
	/// starts it, and the later CheckInfoList sees PostingToFB and does not send again.
	/// </summary>
	private void OnSocialNetworkCallback(bool postedSuccessful) {
		ViralsInfoP info = mInfoList[0];
		mInfoList.RemoveAt(0);
		mState = E_States.Idle;
		if(null != info.callback) info.callback(postedSuccessful);
		CheckInfoList();
	}

	private ViralsInfoP GetCustomImageInfo() {
		for(int i = 0; i < mInfoList.Count; ++i) {
			if(mInfoList[i].isCustomPicture) {
				return mInfoList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// True when the count of queued custom-picture entries equals needCount: 0 allows a new one to
	/// be queued and 1 allows a picture to be set.
	/// </summary>
	private bool CheckCustomImagesViralCount(int needCount) {
		int count = 0;
		for(int i = 0; i < mInfoList.Count; ++i) {
			if(mInfoList[i].isCustomPicture) {
				count++;
			}
		}
		return count == needCount;
	}

	#endregion

	#region ViralsInfoP

	private class ViralsInfoP {
		public static event System.Action<ViralsInfoP> OnReady;
		public static event System.Action<ViralsInfoP> OnError;

		public string caption { get; private set; }
		public string description { get; private set; }
		public string link { get; private set; }
		public string linkCaption { get; private set; }
		public string picture { get; private set; }
		public string[] parameters { get; private set; }
		public readonly E_Viral_Post_Type postType;
		public System.Action<bool> callback { get; private set; }
		public bool isCustomPicture { get { return mCustomPicturePost; } }

		private readonly E_Viral_Type mType;
		private readonly bool mCustomPicturePost;

		public ViralsInfoP(E_Viral_Type type, E_Viral_Post_Type postType, System.Action<bool> callback, bool customPicture, params string[] data) {
			// With data ["a","b"] the array becomes ["type", type, "param", "a", "b"]; with no
			// data it holds only the first two.
			parameters	= new string[data.Length + (data.Length > 0 ? 3 : 2)];
			parameters[0] = "type";
			parameters[1] = type.ToString();
			if(data.Length > 0) {
				parameters[2] = "param";
				for(int i = 0 ; i < data.Length; i++) {
					parameters[i + 3] = data[i];
				}
			};
			mType = type;
			this.postType = postType;
			this.parameters = parameters;
			this.callback = callback;
			mCustomPicturePost = customPicture;
		}

		public Social.SNPostData CreatePostData() {
			return new Social.SNPostData() {
				caption			= caption,
				description		= description,
				link			= link,
				linkCaption		= linkCaption,
				picture			= picture
			};
		}

		/// <summary>
		/// A null body reports an error; otherwise caption comes from description_link and
		/// linkCaption from title.
		/// </summary>
		public void ParseJson(JSONNode json) {
			if(JsonUtils.IsNull(json)) {
				DebugUtils.LogException("[ViralsInfo] Empty Viral info: " + FillExceptionInfo());
				SaveCalls.Call(OnError, this);
				return;
			}
			
			caption	= (string)json["description_link"];
			description	= (string)json["description"];
			SetLink((string)json["link"]);
			linkCaption	= (string)json["title"];
			if(!mCustomPicturePost) {
				picture	= (string)json["picture"];
			}
			CheckIfReady();

		}

		public void SetPicture(string pictureValue) {
			if(string.IsNullOrEmpty(pictureValue)) {
				DebugUtils.LogException("[ViralsInfo] emtpy picture value");
				SaveCalls.Call(OnError, this);
				return;
			}
			picture	= pictureValue;
			CheckIfReady();
		}

		/// <summary>
		/// The entry is ready only when both picture and link are set, and either ParseJson or
		/// SetPicture may complete the pair.
		/// </summary>
		private void CheckIfReady() {
			if(string.IsNullOrEmpty(picture) || string.IsNullOrEmpty(link)) {
				return;
			}
			SaveCalls.Call(OnReady, this);
		}

		private void SetLink(string linkValue) {
			if(string.IsNullOrEmpty(linkValue)) {
				DebugUtils.LogException("Viral info is broken! Params: " + FillExceptionInfo());
				SaveCalls.Call(OnError, this);
				return;
			}
			// Replaces [userid] with the player's id, and for new_level also replaces [level] with
			// the player's level.
			string linkT = linkValue.Replace("[userid]", Singleton<User>.instance.playerData.id);
			if(mType.Equals(E_Viral_Type.new_level)) {
				linkT = linkT.Replace("[level]", Singleton<User>.instance.playerData.level.ToString());
			}
			link = linkT;
		}

		private string FillExceptionInfo() {
			var sb = new System.Text.StringBuilder();
			foreach(var o in parameters) {
				sb.Append(o);
				sb.Append("; ");
			}
			return sb.ToString();
		}
	}
	#endregion
}
