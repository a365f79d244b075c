/*
 * Tests how scores are kept when the leaderboard server cannot be reached. UnreachableScoreServer
 * fails every submit and fetch and counts its submits. Its queue lives in the "cached" and
 * "processing" containers of the "scoreServer" data packet, so a server built after Restart sees
 * what the earlier one stored. Each test submits either to the server directly or through a
 * ScoreService bound to it, and waits for the callback with StepUntil. The tests then restart or
 * cancel and inspect the cached scores; one restores the connection by serving /ping from the
 * fixture's server.
 */
using System;
using NUnit.Framework;
using Telrotra.Utils.Data;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Score;
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using Telrotra.Utils.Users;
using UnityEngine;

namespace Turtles.Tests.Score
{
    internal class ScoreServerOfflineCacheTests : ServiceFixture
    {
        /// <summary>
        /// A leaderboard whose platform id differs from the game's id.
        /// </summary>
        private const string BestBoard = "{ \"leaderboardConfig\": [ { \"leaderboardID\": \"BEST\", \"platformLeaderboardID\": \"best-platform\" } ] }";

        /// <summary>
        /// No leaderboard server exists: every request to it fails, as when it can't be reached.
        /// </summary>
        private class UnreachableScoreServer : ScoreServerBase
        {
            /// <summary>
            /// Counts only the attempts that reach PerformSubmitScore. Rejected submits never get
            /// here, as the count of 1 after three submits shows.
            /// </summary>
            public int Submits;

            /// <summary>
            /// The cache containers come from the packet passed in, so a new instance on the same
            /// packet finds the scores an earlier instance kept.
            /// </summary>
            public UnreachableScoreServer(DataPacket data, LeaderboardConfigurationService leaderboards)
                : base(10, 60, GlobalServiceLocator.Instance.Get<CoroutineService>(), GlobalServiceLocator.Instance.Get<IPingServer>(),
                       data, data.GetDataContainer("cached"), data.GetDataContainer("processing"),
                       GlobalServiceLocator.Instance.Get<LocalDataManager>(), leaderboards,
                       new ConnectionChecker(GlobalServiceLocator.Instance.Get<CoroutineService>(), GlobalServiceLocator.Instance.Get<IPingServer>(), null, 10))
            {
            }

            public override IUserService UserService => GlobalServiceLocator.Instance.Get<DummyUserService>();

            protected override void PerformSubmitScore(string leaderboardID, int score, SubmitScoreToDBHandler onCompleteCallback)
            {
                Submits++;
                // Fails at once with SERVER_ERROR, the result of a request that never got through.
                onCompleteCallback(false, new RequestError(Errors.SERVER_ERROR));
            }

            protected override void PerformRetrieveScores(string leaderboardID, RetrieveScoreHandler onCompleteCallback, bool includeScoresNearPlayer = true,
                                                          bool friendsOnly = false, int limit = 10, int startRank = 1, DateTime? fromDate = null, DateTime? toDate = null)
            {
                onCompleteCallback(false, new RequestError(Errors.SERVER_ERROR), null);
            }
        }

        [Test]
        public void AFailedSubmit_IsKept_OnlyABetterOneReplacesIt_AndItIsResentWhenTheConnectionReturns()
        {
            var leaderboards = GlobalServiceLocator.Instance.Get<LeaderboardConfigurationService>();
            // Loads the BEST board into the existing service instance, mapping game id BEST to
            // platform id best-platform.
            JsonUtility.FromJsonOverwrite(BestBoard, leaderboards);
            var server = new UnreachableScoreServer(GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("scoreServer"), leaderboards);

            Assert.That(Submit(server, "BEST", 500).ErrorType, Is.EqualTo(Errors.SERVER_ERROR));
            // A lower score on a board that already holds a pending failed 500 is refused with
            // INVALID_STATE before any request, so Submits stays at 1.
            Assert.That(Submit(server, "BEST", 400).ErrorType, Is.EqualTo("INVALID_STATE"));
            // An id with no leaderboard config is rejected without a request.
            Assert.That(Submit(server, "UNKNOWN", 1).ErrorType, Is.EqualTo(ScoreServerBase.INVALID_LEADERBOARD_ID));
            Assert.That(server.Submits, Is.EqualTo(1));

            Restart();
            leaderboards = GlobalServiceLocator.Instance.Get<LeaderboardConfigurationService>();
            JsonUtility.FromJsonOverwrite(BestBoard, leaderboards);
            DataPacket data = GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("scoreServer");
            var next = new UnreachableScoreServer(data, leaderboards);
            // After the restart the failed 500 is found in the cached container under the platform
            // id, not the game id.
            Assert.That(data.GetDataContainer("cached").GetInt("best-platform", -1), Is.EqualTo(500));

            // When the ping succeeds, the kept score is resent automatically, which raises
            // next.Submits to 1 without a new SubmitScore call.
            Server.Serve("/ping", "1700000000");
            GlobalServiceLocator.Instance.Get<IPingServer>().Ping();
            StepUntil(() => next.Submits == 1);
            // The resend fails again, so 500 stays cached for a later attempt.
            Assert.That(data.GetDataContainer("cached").GetInt("best-platform", -1), Is.EqualTo(500));
        }

        [Test]
        public void ALocalOnlyScore_IsKeptAcrossStarts_AndAWorseOneIsRefused()
        {
            // shouldBeSynced false marks a board whose scores are only kept on the device.
            const string localBoard = "{ \"leaderboardConfig\": [ { \"leaderboardID\": \"LOCAL\", \"platformLeaderboardID\": \"local-platform\", \"shouldBeSynced\": false } ] }";
            ScoreService scores = StartScoreService(localBoard);
            // For a board that is not synced, the score is stored locally and the outcome arrives
            // as the error value SCORE_STORED_LOCALLY.
            Assert.That(Submit(scores, "LOCAL", 120).ErrorType, Is.EqualTo(ScoreService.SCORE_STORED_LOCALLY));
            // 90 is below the stored 120, so it is refused with SCORE_NOT_BETTER.
            Assert.That(Submit(scores, "LOCAL", 90).ErrorType, Is.EqualTo(ScoreService.SCORE_NOT_BETTER));

            Restart();
            // A fresh ScoreService after the restart reads the stored 120 back.
            Assert.That(StartScoreService(localBoard).GetLocalScore("LOCAL"), Is.EqualTo(120));
        }

        [Test]
        public void ACancelledSubmit_IsNotKeptForResending()
        {
            ScoreService scores = StartScoreService(BestBoard);
            Assert.That(Submit(scores, "BEST", 95).ErrorType, Is.EqualTo(Errors.SERVER_ERROR));

            // Cancelling drops the failed 95 from the cached container, leaving it empty, so
            // nothing is resent later.
            scores.CancelScoreSubmission("BEST");
            Assert.That(GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("scoreServer").GetDataContainer("cached").Count, Is.EqualTo(0));
        }

        /// <summary>
        /// The ScoreService as its factory builds it, on a score server that can't be reached.
        /// </summary>
        private static ScoreService StartScoreService(string leaderboardsJson)
        {
            var leaderboards = GlobalServiceLocator.Instance.Get<LeaderboardConfigurationService>();
            JsonUtility.FromJsonOverwrite(leaderboardsJson, leaderboards);
            // The fake server is bound before ScoreService is first fetched, so the service gets
            // built on this unreachable server.
            GlobalServiceLocator.Instance.Bind<IScoreServer>().ToInstance(new UnreachableScoreServer(GlobalServiceLocator.Instance.Get<LocalDataManager>().GetDataPacket("scoreServer"), leaderboards));
            return GlobalServiceLocator.Instance.Get<ScoreService>();
        }

        private static Error Submit(ScoreService scores, string leaderboardID, int score)
        {
            Error error = null;
            bool? success = null;
            // The callback can arrive frames later, so success is a nullable flag that StepUntil
            // waits on, and the error it captured is returned.
            scores.SubmitScore(leaderboardID, score, (s, e, userScore) => { success = s; error = e; });
            StepUntil(() => success.HasValue);
            return error;
        }

        private static RequestError Submit(ScoreServerBase server, string leaderboardID, int score)
        {
            RequestError error = null;
            bool? success = null;
            server.SubmitScore(leaderboardID, score, (s, e, userScore) => { success = s; error = e; });
            StepUntil(() => success.HasValue);
            // Every direct submit in these tests is expected to fail, so this helper asserts that
            // as well.
            Assert.That(success, Is.False);
            return error;
        }
    }
}
