/*
 * Defines integer message identifiers for the MessageKit namespace, one public constant per event,
 * grouped under headings for the part of the game involved. A sender and its listeners match a
 * message only through the same integer, so the number, not the name, identifies the event. Values
 * fall into bands: 0 to 73 under the earlier headings, 101 to 127 for loading, tutorial and
 * modal-window events, 201 to 215 for campaign and later events, and 301 to 309 for timer, drag,
 * screen and feedback events. 1001 and 1043 sit outside these bands.
 */
namespace Prime31.MessageKit
{
    /// <summary>
    /// The class holds only const fields. C# copies const values into each assembly that uses them
    /// at compile time, so a changed number reaches a caller only after that caller is rebuilt.
    /// </summary>
    public class MessageTypes
    {
        //--------- OnBoard --------//
        public const int OnBoardInit = 0;
        /// <summary>
        /// A new constant needs a number not already used in this class, because a listener
        /// registered for one number receives every message posted with that number.
        /// </summary>
        public const int OnBoardNewMove = 1;

        //--------- OnTurn --------//
        public const int OnTurnStateChanged = 2;
        public const int OnGameStart = 3;
        public const int OnNextPlayerTurn = 4;
        public const int OnScoreRefresh = 5;
        public const int OnTurnEnd = 6;
        public const int OnAllPlayersTurnEnd = 7;
        public const int OnGameOver = 8;
        //------- OnCampaignManager -------//
        public const int OnCampaignManagerInit = 9;
        public const int OnActionNewEmissaryCanceled = 10;
        /// <summary>
        /// 1001 lies outside the 0 to 73 run used by the sections around it, so it stays apart from
        /// the neighbouring sequential values.
        /// </summary>
        public const int OnShowEmissariesToReturn = 1001;
         //---------- OnDragTileBehaviour --------//
        public const int OnDragTileStart = 11;
        public const int OnDragTileStop = 12;
        public const int OnDragInSlot = 13;
        //----- GameActionsAnimationManager -----//
        public const int OnActionChosen = 14;
        public const int OnActionCanceled = 15;
        // --- On Multiplayer ------ //

		public const int OnTurnTimout = 16;
		public const int OnTurnTimeoutIn10 = 17;
		
        // -- PlayerFab --
        public const int OnPurchaseItem = 18;
        public const int OnGetCatalogItems = 19;
        public const int OnPlayFabError = 20;
		//-- Debug Info --
		public const int OnDebugInformationOn = 21;
		public const int OnDebugInformationOff = 22;

		/// <summary>
		/// The restart pair 23 and 24 has no heading of its own and simply continues the sequence
		/// after the debug section.
		/// </summary>
		public const int OnGamePreparationToRestart = 23;
		public const int OnGameRestart = 24;

        //--- NetworkGame ---- //
        public const int OnNetworkGamePlayerJoin = 25;
	    public const int OnNetworkGamePlayerLeave = 26;
	    public const int OnNetworkGameStart = 27;

        //-- Network MenageModePanel --//
	    public const int OnPlayerTitleDataRefresh = 28;
	    public const int OnGetUserInventory = 29;
        public const int OnUserNameTitleUpdate = 30;

	    //--- Network Ads -------//

	    public const int OnAdManagerInit = 31;
        public const int OnRewardAdAvailable = 32;
        public const int OnRewardAdNotAvailable = 33;
        public const int OnRewardAdFailed = 34;
        public const int OnRewardAdFinished = 35;
	    public const int OnRewardAdSkipped = 36;
	    public const int OnInterstitialShown = 37;
	    public const int OnInterstitialReady = 38;
	    public const int OnInterstitialClosed = 39;
        
        //--- Add Friend Panel --- //
        public const int OnFriendAddSuccessfull = 40;
	    public const int OnFriendRemoveSuccessful = 41;
	    public const int OnFirendListRecieved = 42;
        /// <summary>
        /// 1043 is likewise outside the sequential run, and the next entry continues that run at
        /// 43.
        /// </summary>
        public const int OnFriendSelected = 1043;

	    public const int OnRecievedMessageFromPlayer = 43;
	    public const int OnChallangesListRecievied = 44;
	    public const int OnChallangeWasAccepted = 45;
	    public const int OnChallangeWasDeclined = 46;
	    public const int OnChallangeExist = 47;
        public const int OnChallangeCreated = 48;
        public const int OnRecoveryEmailSended = 49;

	    //-- Addons Manager --//
	    public const int OnAddonManagerStartFetchingInventory = 50;
	    public const int OnAddonManagerFinishedFetchingInventory = 51;
	    public const int OnAddonManagerItemFetched = 52;

	    public const int OnExmitterActionInLogic = 53;
	    public const int OnExmiterActionInView = 54;
	    public const int OnAddonManagerStartFetchingCatalog = 55;
	    public const int OnAddonManagerFinishedFetchingCatalog = 56;
	   
        public const int OnApplicationGoBackground = 57;
	    public const int OnApplicationBackFromBackground = 58;

	    public const int OnAvatarSelected = 59;

        //--- Facebook login --- //
        public const int OnFacebookLoginSuccessfull = 60;
	    public const int OnFacebookLoginFailed = 61;

        public const int OnPlayerAccountInfoReceived = 70;

	    /// <summary>
	    /// Declaration order does not follow numeric order here. Values 62 to 69 are declared after
	    /// the 70 above, and 70 appears again further down.
	    /// </summary>
	    public const int OnAreaWasClosed = 62;

	    public const int OnPlayerIsOnline = 63;
	    public const int OnPlayerIsOffline = 64;

	    public const int OnColorSelected = 65;
	    public const int OnCampaignSaveConflict = 66;
	    public const int OnAnimateStatusUpdate = 67;
	    public const int OnAddedToMatchmaking = 68;
	    public const int OnRemovedFromMatchmaking = 69;

	    public const int OnPlayerFoundInMatchmaking = 70;

        //-- Modal Panel --//
	    public const int OnBackgroundSelected = 71;

	    public const int AccessDetermined = 72;

	    public const int RewardAdsActionPerformed = 73;

		// Loading Panel //
		public const int OnProcessingStart = 101;
		public const int OnProcessingEnds  = 102;
		public const int OnDisplayNameRecived = 103;
		
		//--- Tutorial --- //
		public const int OnTutorialObjectiveComplete = 110;
		public const int OnTutorialInfoItemShow = 111;
		public const int OnTutorialInfoItemHide = 112;
		public const int OnTutorialTapperTapped = 113;

        public const int OnModalWindowClosed = 120;
	    public const int OnModalWindowOpen = 121;
        public const int OnTileOnStackRotated = 122;
        public const int OnAllowOnlyNebulaClosing = 123;
        public const int OnAllowOnlySpaceClosing = 124;
        public const int OnStackSelected = 125;
        public const int OnStackBlocked = 126;
        public const int OnStackUnblocked = 127;

        //--- Campaign ---//
		public const int OnMissionEnd = 201;
		public const int OnCampaignComplete = 202;
        public const int OnPlayerUserStatisticsRefresh = 203;
	    public const int OnLeaderboardRecieved = 204;

        public const int OnBoardLoadFromSaveStarted = 205;
	    public const int OnBoardLoadFromSaveFinished = 206;

        public const int OnRedeemCoupon = 207;
        public const int OnLanguageSwitched = 208;


        // CHALLANGE UPDATE EVENTS
        public const int OnChallengeUpdateDataTimeout = 209;
        public const int OnChallengeUpdateDataSuccessful = 210;

        // CLEAR LEVEL IMAGE CREATION
        public const int OnClearLevel = 211;
        public const int OnClearLevel2 = 212;
        public const int OnClearLevel3 = 213;
        public const int OnClearLevel4 = 214;

        public const int OnFriendsListRecievedSuccessful = 215;

        //------- Turn timer, drag, screen, full version and feedback -------//
        public const int OnRunGameCounter = 301;
        public const int OnTurnTimerOff = 302;
        public const int OnRestartDragEvents = 303;
        public const int OnMakeEmissaryMoveStop = 304;
        public const int OnScreenChanged = 305;
        public const int OnFreemiumContentUnlock = 307;
        public const int OnSendErrorWindowShowed = 308;
        public const int OnSendErrorWindowHided = 309;
}
}
