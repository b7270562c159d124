/*
 * A waiting window that changes its description to say the game is loading once a player-joined
 * network message arrives after Start.
 */
namespace UI.ModalWindows
{
    using Network;
    using Prime31.MessageKit;
    using UnityEngine;
    using UnityEngine.UI;

    public class WaitingModalWindowView : ModalWindowView
    {
        private const int PlayerJoinedRoomMessage = MessageTypes.OnNetworkGamePlayerJoin;

        public Text descriptionText;
        
        
        protected override void Start()
        {
            base.Start();
            MessageKit<PlayerNetwork>.addObserver(PlayerJoinedRoomMessage, PlayerJoinedHandler);

        }

        private void PlayerJoinedHandler(PlayerNetwork player)
        {
            // The handler ignores which player joined; any join sets the same text.
            descriptionText.text = "Players found. \n Loading game!";
        }

        public void CancelHandler()
        {
            
        }
    }
}
