/*
 * Base backend service: most of its virtual methods either do nothing or call the given callback
 * right away with empty or null results, and being virtual they can be overridden. Authenticate
 * installs default account and profile objects and reports a GenericLogin success after a
 * scheduled delay. Logout clears the player, game data and inventory. The Steam photo path reads
 * the local user's large avatar as raw RGBA, builds a texture, flips it vertically and wraps it in
 * a sprite. Outcomes reach listeners through the two events, raised by CallbackSuccess and
 * CallbackError.
 */
using System.Collections.Generic;
using Steamworks;
using System;
using UnityEngine;

namespace TELVEZO
{
	public class BackendManager : SingletonInstance<BackendManager>
	{
		#region variables

		public bool useSteamLogin;
		public bool useFacebookLogin;

		#endregion

		#region events

		/// <summary>
		/// Listeners receive the API method that finished and a details string, empty unless one
		/// was passed.
		/// </summary>
		public event Action<APIMethod, string> OnApiCallbackSuccess;
		public event Action<APIMethod, string> OnApiCallbackError;

		#endregion

		#region user accounts

		public virtual void Authenticate()
		{
			SingletonInstance<PlayerManager>.Instance.SetPlayerAccountInfo(new PlayerAccountInfoBase());
			SingletonInstance<PlayerManager>.Instance.SetPlayerProfile(new PlayerProfileBase());
			// The success event is raised later rather than during this call; the delay of 1 is
			// handled by ScheduleManager.
			ScheduleManager.Schedule(1, () =>
			{
				CallbackSuccess(APIMethod.GenericLogin);
			});
		}

		/// <summary>
		/// Empty methods such as this one never invoke a callback passed to them and raise neither
		/// event.
		/// </summary>
		public virtual void LoginAnonymous()
		{

		}

		public virtual void LoginWithUsername(string username, string password)
		{

		}

		public virtual void LoginWithEmail(string email, string password)
		{

		}

		public virtual void LoginWithFacebook()
		{

		}

		public virtual void LinkFacebook(Action callback = null)
		{

		}

		public virtual void UnlinkFacebook(Action calback = null)
		{

		}

		public virtual void GetFacebookPhoto(string userid, Action<Sprite> callback)
		{

		}

		public virtual void GetSteamPhoto(Action<Sprite> callback)
		{
			int iImage = SteamFriends.GetLargeFriendAvatar(SteamUser.GetSteamID());

			// Steam returns -1 when there is no avatar image, and the callback is then not called
			// at all. Otherwise it may receive null if the image could not be read.
			if(iImage != -1)
			{
				if(callback != null)
				{
					callback(GetSteamImageAsSprite(iImage));
				}
			}
		}

		protected Sprite GetSteamImageAsSprite(int iImage)
		{
			Texture2D texture = null;
			uint width;
			uint height;
			bool isValid = SteamUtils.GetImageSize(iImage, out width, out height);

			if(isValid)
			{
				// Four bytes per pixel (R, G, B, A); a 2 by 3 image needs 24 bytes.
				byte[] image = new byte[width * height * 4];
				isValid = SteamUtils.GetImageRGBA(iImage, image, (int)(width * height * 4));

				if(isValid)
				{
					// Created without mipmaps and with the linear flag set, then filled straight
					// from the raw buffer.
					texture = new Texture2D((int)width, (int)height, TextureFormat.RGBA32, false, true);
					texture.LoadRawTextureData(image);
					texture.Apply();
				}
			}

			// No image (no avatar, or Steam could not read it) gives no sprite.
			return texture == null ? null : Sprite.Create(FlipTexture(texture), new Rect(0, 0, texture.width, texture.height), new Vector2(.5f, .5f));
		}

		protected Texture2D FlipTexture(Texture2D original)
		{
			if(original == null)
			{
				return null;
			}

			// The copy uses Texture2D's default format, not the original's RGBA32.
			Texture2D flipped = new Texture2D(original.width, original.height);

			int xN = original.width;
			int yN = original.height;

			for(int i = 0; i < xN; i++)
			{
				for(int j = 0; j < yN; j++)
				{
					// Row j goes to row height - j - 1, which mirrors the image top to bottom;
					// with height 4, row 0 lands on row 3 and row 3 on row 0.
					flipped.SetPixel(i, yN - j - 1, original.GetPixel(i, j));
				}
			}
			flipped.Apply();

			return flipped;
		}

		public virtual void Register(string username, string email, string password, Action callback = null)
		{

		}

		public virtual void AddUsernamePassword(string username, string email, string password, Action callback = null)
		{

		}

		public virtual void SendRecoveryEmail(string email, Action callback = null)
		{

		}

		public virtual void LinkDeviceId(Action callback = null)
		{

		}

		public virtual void Logout(Action callback = null)
		{
			SingletonInstance<PlayerManager>.Instance.SetPlayerAccountInfo(null);
			SingletonInstance<PlayerManager>.Instance.SetPlayerProfile(null);
			// Player data is reset to null with a value of 0, and inventory is emptied, before the
			// callback runs.
			SingletonInstance<GameData>.Instance.SetPlayerData(null, 0);
			SingletonInstance<GameData>.Instance.inventory.Clear();
			if(callback != null)
			{
				callback();
			}
		}

		#endregion

		#region multiplayer

		public virtual void GetMultiplayerConnectionToken(string multiplayerApplicationId, Action<string> callback = null)
		{
			// Shows the loading screen, passes an empty token to the callback, then reports
			// success, all within this call.
			SingletonInstance<UIManager>.Instance.ShowApiLoadingScreen(APIMethod.GetMuliplayerConnectionToken);
			if(callback != null)
			{
				callback(string.Empty);
			}
			CallbackSuccess(APIMethod.GetMuliplayerConnectionToken);
		}

		#endregion

		#region title data

		public virtual void GetTitleData(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		#endregion

		#region catalog

		public virtual void GetItemsCatalog(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		public virtual void GetStoreItems(string storeName, Action<List<StoreItemBase>> callback = null)
		{
			if(callback != null)
			{
				// Each callback receives a new empty collection, so callers can iterate without a
				// null check.
				callback(new List<StoreItemBase>());
			}
		}

		public virtual void GetLocalStoreItems(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		#endregion

		#region title news

		public virtual void GetTitleNews(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		#endregion

		#region player data

		public virtual void GetPlayerCombinedInfo(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		public virtual void GetAllPlayerData(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		public virtual void GetPlayerData(List<string> keys, Action<Dictionary<string, string>> callback = null)
		{
			if(callback != null)
			{
				callback(new Dictionary<string, string>());
			}
		}

		public virtual void SaveAllPlayerData(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		public virtual void SavePlayerData(Dictionary<string, string> data, bool privateData, Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		#endregion

		#region inventory

		public virtual void GetPlayerInventory(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		#endregion

		#region player stats

		public virtual void GetPlayerStats(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		public virtual void GetPlayerStats(List<string> keys, Action<Dictionary<string, int>> callback = null)
		{
			if(callback != null)
			{
				// This overload passes null, not an empty dictionary, so callers must handle null.
				callback(null);
			}
		}

		public virtual void SavePlayerStats(Action callback = null)
		{

		}

		public virtual void SavePlayerStats(Dictionary<string, int> stats, Action callback = null)
		{

		}

		#endregion

		#region player account info

		public virtual void ChangeUsername(string newName, Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		public virtual void GetUserAccountInfo(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		public virtual void GetPlayerProfile(Action callback = null)
		{
			if(callback != null)
			{
				callback();
			}
		}

		#endregion

		#region economy

		public virtual void RedeemCoupon(string couponCode, Action<List<ItemInstanceBase>> callback)
		{

		}

		public virtual void BuyItem(StoreItemBase item, string storeName, Action<List<ItemInstanceBase>> callback = null)
		{

		}

		public virtual void OpenContainter(string containerdId, string containterKey, Action<ContainerContentsBase> callback = null)
		{

		}

		public virtual void VerifyReceiptAndroid(GooglePurchase purchase, Action callback = null)
		{

		}

		public virtual void VerifyReceiptIOS(string receipt, Action callback = null)
		{

		}


		#endregion

		#region leaderboards

		public virtual void GetLeaderboard(string statName, Action<string, List<LeaderboardEntryBase>> callback = null)
		{

		}

		public virtual void GetFriendLeaderboard(string statName, Action<string, List<LeaderboardEntryBase>> callback = null)
		{

		}

		#endregion

		#region cloud code

		public virtual void CallFunction(string functionName, object args, Action<object> callback = null)
		{

		}

		#endregion

		#region events

		public virtual void LogPlayerEvent(string evName, Dictionary<string, object> data)
		{

		}

		public virtual void LogGlobalEvent(string evName, Dictionary<string, object> data)
		{

		}

		#endregion

		#region helpers

		public void CallbackSuccess(APIMethod method, string details = "")
		{
			// The null check covers the case where nobody has subscribed, since raising an event
			// with no subscribers would throw.
			if(OnApiCallbackSuccess != null)
			{
				OnApiCallbackSuccess(method, details);
			}
		}

		public void CallbackError(APIMethod method, string details = "")
		{
			if(OnApiCallbackError != null)
			{
				OnApiCallbackError(method, details);
			}
		}

		#endregion
	}
}
