#region Using Statements


using UnityEngine;

using Prime31;

#endregion

namespace Prime31
{
	/// <summary>
	/// Values are given explicitly, so reordering or inserting members leaves existing codes
	/// unchanged; the two large ones are written in hex.
	/// </summary>
	public enum GPGRoomUpdateStatus
	{
		STATUS_OK = 0,
		STATUS_INTERNAL_ERROR = 1,
		STATUS_CLIENT_RECONNECT_REQUIRED = 2,
		STATUS_REAL_TIME_CONNECTION_FAILED = 0x00001B58,
		STATUS_MULTIPLAYER_DISABLED = 0x00001773,
		STATUS_IOS_DOESNT_HAVE_THIS = 666
	}
	
	
	public enum GPGToastPlacement
	{
		Top,
		Bottom,
		Center
	}


	/// <summary>
	/// Today starts at 1, so ThisWeek is 2 and AllTime is 3; nothing is numbered 0, so an unset
	/// field reads as no named scope.
	/// </summary>
	public enum GPGLeaderboardTimeScope
	{
		Unknown = -1,// The time scope is unknown
		Today = 1,  // Leaderboard scores for the past day
		ThisWeek,  // Leaderboard scores for the past week
		AllTime  // Leaderboard scores since the leaderboard was created
	}
	
	
	/// <summary>
	/// Only values 2 and 3 are defined; 0 and 1 name no policy.
	/// </summary>
	public enum GPGSnapshotConflictPolicy
	{
		LastKnownGood = 2,
		MostRecentlyModified = 3
	}


	#region Quests

	/// <summary>
	/// Numbered explicitly from 0 to 5, one state per value.
	/// </summary>
	public enum GPGQuestState
	{
		Upcoming = 0, // The quest has not started yet.
		Open = 1, // The quest is open, but the user has not yet accepted it.
		Accepted = 2, // The user has accepted the quest.
		Completed = 3, // The quest is completed, but the user has not yet claimed their rewards.
		Expired = 4, // The quest has expired and is no longer available.
		Failed = 5 // The user has failed the quest.
	}


	public enum GPGQuestMilestoneState
	{
		NotCompleted = 0, // Milestone is incomplete.
		CompletedNotClaimed = 1, // Milestone has been completed but not yet claimed.
		Claimed = 2 // Milestone has been completed and claimed.
	}
	
	#endregion
}
