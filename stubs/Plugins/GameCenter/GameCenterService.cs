// Plain stand-in of the sign-in and leaderboard service (outside code): sign-in always succeeds for
// LocalPlayerName; reported scores are kept in memory, the best per player and leaderboard, and
// answered best first. Callbacks are called at once. Engine.Reset() forgets everything.
using System;
using System.Collections.Generic;

public static class GameCenterService
{
	public class Score
	{
		public string userName;
		public long value;
	}

	public static string LocalPlayerName = "Player";

	static readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();

	public static bool IsAuthenticated { get; private set; }

	static GameCenterService()
	{
		UnityEngine.Engine.Resetting += () =>
		{
			boards.Clear();
			IsAuthenticated = false;
			LocalPlayerName = "Player";
		};
	}

	public static void Authenticate(Action<bool> callback)
	{
		IsAuthenticated = true;
		callback(true);
	}

	public static void ReportScore(long score, string leaderboardId)
	{
		Dictionary<string, long> board;

		if(!boards.TryGetValue(leaderboardId, out board))
		{
			board = new Dictionary<string, long>();
			boards[leaderboardId] = board;
		}

		long best;

		if(!board.TryGetValue(LocalPlayerName, out best) || score > best)
		{
			board[LocalPlayerName] = score;
		}
	}

	public static void LoadScores(string leaderboardId, Action<IList<Score>> callback)
	{
		List<Score> scores = new List<Score>();
		Dictionary<string, long> board;

		if(boards.TryGetValue(leaderboardId, out board))
		{
			foreach(KeyValuePair<string, long> pair in board)
			{
				scores.Add(new Score { userName = pair.Key, value = pair.Value });
			}
		}

		scores.Sort((a, b) => b.value.CompareTo(a.value));
		callback(scores);
	}
}
