// Plain stand-in of the sign-in and leaderboard service (outside code): sign-in always succeeds for
// LocalPlayerName; reported scores are kept, the best per player and leaderboard, and answered best first.
// The boards are kept in GameCenter.txt under Application.persistentDataPath, one line a score,
// "leaderboard<TAB>player<TAB>score", read on first use and written when a score is reported. Callbacks are
// called at once. Engine.Reset() forgets what is in memory; the next use reads the file again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

public static class GameCenterService
{
	public class Score
	{
		public string userName;
		public long value;
	}

	public static string LocalPlayerName = "Player";

	static Dictionary<string, Dictionary<string, long>> boards;

	public static bool IsAuthenticated { get; private set; }

	static GameCenterService()
	{
		UnityEngine.Engine.Resetting += () =>
		{
			boards = null;
			IsAuthenticated = false;
			LocalPlayerName = "Player";
		};
	}

	static string FilePath
	{
		get
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, "GameCenter.txt");
		}
	}

	static Dictionary<string, Dictionary<string, long>> Boards
	{
		get
		{
			if(boards == null)
			{
				boards = new Dictionary<string, Dictionary<string, long>>();

				foreach(string line in File.Exists(FilePath) ? File.ReadAllLines(FilePath) : new string[0])
				{
					string[] parts = line.Split('\t');

					if(parts.Length == 3)
					{
						Board(parts[0])[parts[1]] = long.Parse(parts[2], CultureInfo.InvariantCulture);
					}
				}
			}

			return boards;
		}
	}

	static Dictionary<string, long> Board(string leaderboardId)
	{
		Dictionary<string, long> board;

		if(!Boards.TryGetValue(leaderboardId, out board))
		{
			board = new Dictionary<string, long>();
			boards[leaderboardId] = board;
		}

		return board;
	}

	public static void Authenticate(Action<bool> callback)
	{
		IsAuthenticated = true;
		callback(true);
	}

	public static void ReportScore(long score, string leaderboardId)
	{
		Dictionary<string, long> board = Board(leaderboardId);
		long best;

		if(!board.TryGetValue(LocalPlayerName, out best) || score > best)
		{
			board[LocalPlayerName] = score;
		}

		List<string> lines = new List<string>();

		foreach(KeyValuePair<string, Dictionary<string, long>> pair in boards)
		{
			foreach(KeyValuePair<string, long> entry in pair.Value)
			{
				lines.Add(pair.Key + "\t" + entry.Key + "\t" + entry.Value.ToString(CultureInfo.InvariantCulture));
			}
		}

		Directory.CreateDirectory(UnityEngine.Application.persistentDataPath);
		File.WriteAllLines(FilePath, lines);
	}

	public static void LoadScores(string leaderboardId, Action<IList<Score>> callback)
	{
		List<Score> scores = new List<Score>();

		foreach(KeyValuePair<string, long> pair in Board(leaderboardId))
		{
			scores.Add(new Score { userName = pair.Key, value = pair.Value });
		}

		scores.Sort((a, b) => b.value.CompareTo(a.value));
		callback(scores);
	}
}
