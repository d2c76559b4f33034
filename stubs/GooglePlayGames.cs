// Stand-in for the Google Play Games plugin (GooglePlayGames, .BasicApi, .BasicApi.SavedGame). There is no Google
// Play here: the player is never signed in, so every saved-game request fails and the game plays offline.
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public bool EnableSavedGames;

		public class Builder
		{
			private bool m_enableSavedGames;

			public Builder EnableSavedGames()
			{
				m_enableSavedGames = true;
				return this;
			}

			public PlayGamesClientConfiguration Build()
			{
				return new PlayGamesClientConfiguration { EnableSavedGames = m_enableSavedGames };
			}
		}
	}

	public enum DataSource
	{
		ReadNetworkOnly
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum SavedGameRequestStatus
	{
		Success = 1,
		AuthenticationError = -3
	}

	public enum ConflictResolutionStrategy
	{
		UseOriginal
	}

	public interface ISavedGameMetadata
	{
		bool IsOpen { get; }
	}

	public struct SavedGameMetadataUpdate
	{
		public string UpdatedDescription;

		public struct Builder
		{
			private string m_description;

			public Builder WithUpdatedDescription(string description)
			{
				m_description = description;
				return this;
			}

			public SavedGameMetadataUpdate Build()
			{
				return new SavedGameMetadataUpdate { UpdatedDescription = m_description };
			}
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		private static PlayGamesPlatform s_instance;

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PlayGamesPlatform();
				}
				return s_instance;
			}
		}

		// the configuration only matters to a signed-in player
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			s_instance = new PlayGamesPlatform();
		}

		/// <summary>
		/// Only hands back the shared instance, unlike the plugin's Activate, which also makes it
		/// the active Social platform.
		/// </summary>
		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public ISavedGameClient SavedGame { get; } = new OfflineSavedGameClient();

		// not signed in: the achievement is not updated
		public void SetStepsAtLeast(string achievementId, int steps, Action<bool> callback)
		{
			callback(false);
		}

		// Every request fails as it does for a player who is not signed in.
		private class OfflineSavedGameClient : ISavedGameClient
		{
			public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
				Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
			}

			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
			{
				completedCallback(SavedGameRequestStatus.AuthenticationError, null);
			}

			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
				Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				callback(SavedGameRequestStatus.AuthenticationError, null);
			}
		}
	}
}
