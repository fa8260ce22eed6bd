/*
 * On Awake, generates and saves an avatar image from the player's equipped items. It skips the
 * work and destroys itself when a real social network is active or the saved avatar already
 * matches those items. The generator instance is destroyed when the image arrives, or earlier if
 * this object is destroyed first.
 */
using UnityEngine;

namespace Hermit
{
	public class HermitCityAvatarSaver : MonoBehaviour 
	{
		public HermitAvatarGenerator	avatarGeneratorPrefab;

		HermitAvatarGenerator 			mAvatarGenerator;

		void Awake()
		{
			if (Singleton<Social.SNManager>.instance.network != null && Singleton<Social.SNManager>.instance.network.isRealNetwork)
			{
				Destroy(gameObject);

				return;
			}

			if (HermitAvatarSaver.IsSameItems(Singleton<User>.instance.playerData.equipedItemsIds))
			{
				Destroy(gameObject);
				
				return;
			}

			mAvatarGenerator = Instantiate(avatarGeneratorPrefab);
			
			mAvatarGenerator.MakeAvatar(Singleton<User>.instance.playerData.equipedItemsIds,
			                             Singleton<User>.instance.playerData.sex,
			                             OnAvatarGenerated);
		}

		void OnDestroy()
		{
			DestroyAvatarGenerator();
		}

		/// <summary>
		/// After saving, this object destroys itself. OnDestroy then finds the generator already
		/// cleared.
		/// </summary>
		void OnAvatarGenerated(Texture2D texture)
		{
			HermitAvatarSaver.OnNewAvatar(texture, Singleton<User>.instance.playerData.equipedItemsIds);

			DestroyAvatarGenerator();

			Destroy(gameObject);
		}
		
		void DestroyAvatarGenerator()
		{
			if (mAvatarGenerator != null)
			{
				Destroy(mAvatarGenerator.gameObject);
				
				mAvatarGenerator = null;
			}
		}
	}
}
