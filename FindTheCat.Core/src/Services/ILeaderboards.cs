/*
 * Declares per-level score submission and retrieval plus a server info update; since these methods
 * return void, callers read outcomes from ScoreList, the paired busy and error flags, and
 * PropertyChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace FindTheCat.Core.Services
{
	public interface ILeaderboards
	{
		void SubmitScore(int score, int level);

		void GetScores(int level);

		void UpdateServerInfo ();

		List<Models.Score> ScoreList { get; set; }

		bool IsSubmittingScore { get; set; }

		bool IsErrorSubmitting { get; set; }

		bool IsErrorGettingScore { get; set; }

		bool IsGettingScore { get; set; }

		bool IsServerUpdating { get; set; }

		bool IsErrorUpdating { get; set; }

		event PropertyChangedEventHandler PropertyChanged;
	}
}
