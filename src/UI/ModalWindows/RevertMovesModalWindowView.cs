/*
 * Lets the player undo a chosen number of rounds after an ad. Show enables each button only if its
 * paired count is no more than the rounds played. RevertMoves stores the count and waits for the
 * ad result message, and RevertMovesAction reverts the rounds and closes the window when the ad
 * was allowed.
 */
namespace UI.ModalWindows
{
    using GameBoard.Logic;
    using Prime31.MessageKit;
    using System;
    using UnityEngine;
    using UnityEngine.Analytics;
    using UnityEngine.UI;

    public class RevertMovesModalWindowView : ModalWindowView
    {
        private const int ConfigurationAccessMessage = MessageTypes.RewardAdsActionPerformed;

        #region Public Fields

        /// <summary>
        /// Array of buttons used to revert rounds 
        /// </summary>
        public Button[] RevertRoundButtons;

        /// <summary>
        /// Represents how many rounds is reverted when correspoding buttons
        /// is clicked. Must be of the same length as RevertRoundButtons
        /// array
        /// </summary>
        public int[] RevertRoundCounts;

        #endregion Public Fields

        #region Methods

        #region Public Methods        

        public override void Show()
        {
            if (RevertRoundButtons.Length != RevertRoundCounts.Length)
            {
                // Checked before base.Show, so a mismatch throws without opening the window or
                // posting the open message.
                throw new Exception("Number of buttons and number of counts must be equal!");
            }

            base.Show();

            for (int idx = 0; idx < RevertRoundButtons.Length; ++idx)
            {
                Button button = RevertRoundButtons[idx];

                int reverts = RevertRoundCounts[idx];

                button.interactable = IsRevertEnabled(reverts);
            }
        }

        private bool IsRevertEnabled(int i)
        {
            return i <= Board.RoundsCount();
        }

        public void RevertMoves(int i)
        {
            Analytics.CustomEvent("Ads before reverting rounds", null);

         
            _numberRoundsToRevert = i;

            // The observer is added on each click and removed on the first result, whether or not
            // the ad was allowed.
            MessageKit<bool>.addObserver(ConfigurationAccessMessage, RevertMovesAction);

            Configuration.AccessConfiguration.ShowAddToProceed();
        }

        public void RevertMovesAction(bool allowed)
        {
            MessageKit<bool>.removeObserver(ConfigurationAccessMessage, RevertMovesAction);

            if (!allowed)
                return;

            Analytics.CustomEvent("Reverting rounds", null);
            // A count of zero or less skips the revert but still closes the window.
            if (_numberRoundsToRevert > 0)
            {
                Board.RevertRounds(_numberRoundsToRevert);
            }
            this.Hide();
           
        }

        #endregion Public Methods

        #endregion Methods

        #region Fields
        #region Private fields
        /// <summary>
        /// Static, so the count is shared by every instance and kept between the click and the ad
        /// result.
        /// </summary>
        private static int _numberRoundsToRevert;
        #endregion
        #endregion
    }
}
