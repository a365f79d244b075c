/*
 * A debug screen for ScoreService: Awake fills two dropdowns with the configured leaderboard IDs
 * and wires three buttons, and each button handler reads its inputs, calls login, SubmitScore or
 * GetScores, and writes the outcome into one result text. Each handler first shows a progress
 * message that its callback overwrites, so the text left on screen belongs to whichever request
 * finished last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Audio;
using Telrotra.Utils.ErrorHandling;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using Telrotra.Utils.Users;

namespace Telrotra.Utils.Score
{
    public class ScoreTester : MonoBehaviour 
    {
        [SerializeField] private Button loginButton = null;
        [SerializeField] private Dropdown submitDropdown = null;
        [SerializeField] private InputField scoreInput = null;
        [SerializeField] private Button submitButton = null;
        [SerializeField] private Dropdown retrieveDropdown = null;
        [SerializeField] private Toggle friendsOnlyToggle = null;
        [SerializeField] private InputField limitInput = null;
        [SerializeField] private InputField startDateInput = null;
        [SerializeField] private InputField endDateInput = null;
        [SerializeField] private Button retrieveButton = null;
        [SerializeField] private Text resultText = null;

        private ScoreService scoreService;

        private ILoginService loginService;

        protected void Awake()
        {
            var leaderboardConfigData = GlobalServiceLocator.Instance.Get<LeaderboardConfigurationService>();

            var submitOptions = new List<Dropdown.OptionData>();
            // Options follow the config order, so the option text at a dropdown index is the
            // leaderboard ID that the handlers pass on.
            foreach (var leaderboardConfig in leaderboardConfigData.LeaderboardConfig)
            {
                submitOptions.Add(new Dropdown.OptionData(leaderboardConfig.LeaderboardID));
            }
            submitDropdown.options = submitOptions;
            // Both dropdowns are given the same list object.
            retrieveDropdown.options = submitOptions;

            scoreService = GlobalServiceLocator.Instance.Get<ScoreService>();
            loginService = scoreService.LoginService;

            loginButton.onClick.AddListener(OnLoginButtonClickedEvent);
            submitButton.onClick.AddListener(OnSubmitButtonClickedEvent);
            retrieveButton.onClick.AddListener(OnRetrieveButtonClickedEvent);
        }

        protected void Update()
        {

        }

        private void OnLoginButtonClickedEvent()
        {
            resultText.text = "Logging in...";
            LoginCallback onCompleteCallback = (bool success, bool wasSilentLogin, RequestError error, IAuthenticationData authenticationData) =>
            {
                resultText.text = "Login success: " + success + ", error: " + error;
            };
            loginService.Login(onCompleteCallback);
        }

        private void OnSubmitButtonClickedEvent()
        {
            resultText.text = "Submitting...";
            var onCompleteCallback = new ScoreService.SubmitScoreHandler ((bool success, Error error, UserScore returnScore) => {
                resultText.text = "Submit success: " + success + ", error: " + error;
            });

            int score = 0;
            // On a non-numeric entry the handler stops here, so SubmitScore is never called and
            // the callback never fires.
            if (! int.TryParse (scoreInput.text, out score))
            {
                resultText.text = "Submit failed, please fill in a valid score value.";
                return;
            }

            // ScoreService can answer without the server: on a non-incremental board a score equal
            // to or worse than the local one fails with SCORE_NOT_BETTER, and on a board not set
            // to sync it reports success along with SCORE_STORED_LOCALLY.
            scoreService.SubmitScore (submitDropdown.options [submitDropdown.value].text, score, onCompleteCallback);
        }

        private void OnRetrieveButtonClickedEvent()
        {
            resultText.text = "Retrieving...";

            var onCompleteCallback = new ScoreService.GetScoreHandler ((bool success, Error error, HighscoreData score) => {
                resultText.text = "Retrieve success: " + success + ", error: " + error + ", data: " + (score == null ? "" : score.ToString());
            });

            int limit = 10;
            int startRank = 1;

            // TryParse leaves limit at 0 on failure, so it is set back to 10; startRank stays 1
            // because this screen has no field for it.
            if (! int.TryParse (limitInput.text, out limit))
            {
                limit = 10;
            }

            System.DateTime? startDate = null;
            System.DateTime? endDate = null;

            System.DateTime date;
            // An empty or unreadable date leaves its bound null, so that end of the time range is
            // not sent to GetScores.
            if (System.DateTime.TryParse (startDateInput.text, out date))
            {
                startDate = date;
            }

            if (System.DateTime.TryParse (endDateInput.text, out date))
            {
                endDate = date;
            }

            // Always asks for scores near the player and for failure on a failed pending
            // submission; a configured board not set to sync comes back with an
            // INVALID_CONFIGURATION error.
            scoreService.GetScores (retrieveDropdown.options [retrieveDropdown.value].text, onCompleteCallback, true, true, friendsOnlyToggle.isOn, limit, startRank, startDate, endDate);
        }
    }
}
