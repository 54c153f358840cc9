using System;
using UnityEngine;
using Xunit;
using uxLib.Assemblies;
using uxLib.GameCenter;

namespace uxLib.Tests
{
	public class uxGameCenterTests
	{
		private GameCenterEventArgs _result;

		private void Remember(uxGameCenter sender, GameCenterEventArgs e)
		{
			_result = e;
		}

		private static com.uxlib.gamecenter.uxGameCenter Service
		{
			get { return com.uxlib.gamecenter.uxGameCenter.getInstance (); }
		}

		/// <summary>
		/// The settings must exist and be Enabled before StartSdk; the game center it returns is
		/// started but not yet ready.
		/// </summary>
		private static uxGameCenter StartSdk()
		{
			uxAssembly.Instance.GameCenter = new uxGameCenterSettings ();
			uxAssembly.Instance.GameCenter.Enabled = true;
			return uxGameCenter.Instance.StartSdk ();
		}

		private static uxGameCenter Start()
		{
			StartSdk ();
			Frame.Run ();
			return uxGameCenter.Instance;
		}

		[Fact]
		public void StartSdk_StartsThenIsReadyAfterAFrame()
		{
			uxGameCenter gameCenter = StartSdk ();
			Assert.True (gameCenter.IsStarted);
			Frame.Run ();
			Assert.True (gameCenter.IsReady);
			Assert.Equal ("Player", gameCenter.PlayerNickname);
		}

		[Fact]
		public void SubmitAchievements_SendsOnlyUnsynchronized_AndTheAnswerSynchronizes()
		{
			uxGameCenter gameCenter = Start ();
			uxAchievement changed = new uxAchievement ("submit.changed");
			uxAchievement synchronized = new uxAchievement ("submit.synchronized");
			gameCenter.Achievements.Add (changed);
			gameCenter.Achievements.Add (synchronized);
			// Loading 5 sets both the remote and the local value to 5, so this achievement is
			// synchronized and the submit should skip it.
			Service.SetServerValue ("submit.synchronized", 5);
			gameCenter.LoadAchievements (null);
			Frame.Run ();
			Assert.True (synchronized.Synchronized);

			// Were it sent, the answer would raise it to the higher value now held.
			Service.SetServerValue ("submit.synchronized", 7);
			// Local 10 against a remote of -1, not yet fetched, is unsynchronized.
			changed.LocalValue = 10;
			Assert.False (changed.Synchronized);
			gameCenter.SubmitAchievements (Remember);
			Frame.Run ();
			Assert.Equal (GameCenterResultCodes.Ok, _result.ResultCode);
			Assert.True (changed.Synchronized);
			Assert.Equal (5, synchronized.LocalValue);
		}

		[Fact]
		public void LoadAchievements_RaisesToAHigherRemoteValue_AndKeepsALowerOneApart()
		{
			uxGameCenter gameCenter = Start ();
			uxAchievement behind = new uxAchievement ("load.behind");
			uxAchievement ahead = new uxAchievement ("load.ahead");
			gameCenter.Achievements.Add (behind);
			gameCenter.Achievements.Add (ahead);
			behind.LocalValue = 3;
			ahead.LocalValue = 9;
			Service.SetServerValue ("load.behind", 8);
			Service.SetServerValue ("load.ahead", 2);
			gameCenter.LoadAchievements (Remember);
			// For behind, remote 8 over local 3 raises local to 8, and the two match. For ahead,
			// remote 2 stays below local 9, so the two differ.
			Frame.Run ();
			Assert.True (_result.IsSucceeded);
			Assert.Equal (8, behind.LocalValue);
			Assert.True (behind.Synchronized);
			Assert.Equal (9, ahead.LocalValue);
			Assert.False (ahead.Synchronized);
		}

		[Fact]
		public void LeaderboardScore_OnlyRises_AndARisenScoreIsSubmittedByItself()
		{
			uxGameCenter gameCenter = Start ();
			uxLeaderboard leaderboard = new uxLeaderboard ("score.rises");
			gameCenter.Leaderboards.Add (leaderboard);
			// The rise from 0 to 50 submits on its own, since the service is ready; the later 20
			// is lower and ignored.
			leaderboard.Score = 50;
			gameCenter.Leaderboards.SetScore ("score.rises", 20);
			Assert.Equal (50, leaderboard.Score);
			// The frame delivers the submit answer, which sets RemoteScore to 50.
			Frame.Run ();
			Assert.Equal (50, leaderboard.RemoteScore);
			Assert.True (leaderboard.Synchronized);
		}

		[Fact]
		public void ShowView_WhileOneIsOpen_AnswersBusy()
		{
			uxGameCenter gameCenter = Start ();
			GameCenterEventArgs first = null;
			gameCenter.ShowAchievements (delegate (uxGameCenter sender, GameCenterEventArgs e) { first = e; });
			// Busy comes back at once, without a frame, while the achievements view is still open;
			// that view's own answer waits for the frame.
			gameCenter.ShowLeaderboards (Remember);
			Assert.Equal (GameCenterResultCodes.Busy, _result.ResultCode);
			Assert.Null (first);
			Frame.Run ();
			Assert.Equal (GameCenterResultCodes.Ok, first.ResultCode);
		}

		[Fact]
		public void LeaderboardInitialize_AfterStart_Throws()
		{
			Start ();
			// An initial score is accepted only before start.
			Assert.Throws<InvalidOperationException> (delegate { new uxLeaderboard ("init.late", 5); });
		}

		[Fact]
		public void Load_AfterSignOut_AnswersNotAuthenticated()
		{
			uxGameCenter gameCenter = Start ();
			gameCenter.Leaderboards.Add (new uxLeaderboard ("signout.board"));
			((uxGameCenter_GP)gameCenter).SignOut ();
			try {
				gameCenter.LoadLeaderboards (Remember);
				Frame.Run ();
				Assert.Equal (GameCenterResultCodes.NotAuthenticatedException, _result.ResultCode);
			} finally {
				Service.start ();
				Frame.Run ();
			}
		}
	}
}
