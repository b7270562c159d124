namespace Assets.Scripts.Player.Ai
{
    using System;
    using Behaviours;
    using Behaviours.Tutorial;
    using GameBoard.Logic.Decks.Tile;

    /// <summary>
    /// Factory that defines a methodology that selects the correct behaviour for various AI types.
    /// </summary>
    public class AI : AiBehaviour
    {
        /// <summary>
        /// Instance of the AI type selected for use currently by the AI player.
        /// </summary>
        private AiBehaviour instance;

        /// <summary>
        /// Type must be set here because CreateInstance reads it on the first use of Instance.
        /// </summary>
        public AI(AiType aiType, global::Player player) : base(player)
        {
            this.Type = aiType;
            this.Player = player;
        }

        /// <summary>
        /// Behaviour instance, created on first use.
        /// </summary>
        private AiBehaviour Instance
        {
            get
            {
                // The behaviour is built on first access and then reused. Changing Type afterwards
                // does not replace it.
                if (this.instance == null)
                {
                    this.CreateInstance();
                }

                return this.instance;
            }
        }

        /// <summary>
        /// Check the ai type to instantiate behaviour objects of the specific AI algorithm.
        /// </summary>
        private void CreateInstance()
        {
            // Types with no case here leave instance null, so the getter tries again on every
            // access and returns null.
            switch (this.Type)
            {
                case AiType.Easy:
                    this.instance = new EasyAiBehaviour(this.Player);
                    break;
                case AiType.Medium:
                    this.instance = new MediumAiBehaviour(this.Player);
                    break;
                case AiType.ExmitterOverUserSimple:
                    this.instance = new ExmitterOveruserSimpleAiBehaviour(this.Player);
                    break;
                case AiType.AlwaysCloseScoringArea:
                    this.instance = new AlwaysCloseScoringAreaAIBehaviour(this.Player);
                    break;
                case AiType.Hard:
                    this.instance = new HardAiBehaviour(this.Player);
                    break;
                case AiType.OverExpansive:
                    this.instance = new OverExpansiveAIBehaviour(this.Player);
                    break;
                case AiType.Tutorial1:
                    {
                        this.instance = new Tutorial1AIBehaviour(this.Player);
                    }
                    break;
                case AiType.Tutorial0:
                    {
                        this.instance = new Tutorial0AIBehaviour(this.Player);
                        break;
                    }

                case AiType.TutorialDummy:
                    this.instance = new TutorialDummyAIBehaviour(this.Player);
                    break;
            }
        }

        /// <summary>
        /// Runs the instance's method for AI tile playing logic.
        /// </summary>
        public override void PlayTileFromStacks()
        {
            // Every call is forwarded, so the wrapper keeps no tile or stack state of its own.
            this.Instance.PlayTileFromStacks();
        }

        /// <summary>
        /// Runs the instance's method for making action on board.
        /// </summary>
        public override void MakeActionOnBoard()
        {
            this.Instance.MakeActionOnBoard();
        }

        public override string GetAvatarId()
        {
            return this.Instance.GetAvatarId();
        }

        /// <summary>
        /// The wrapper has no placement logic of its own. These protected steps belong to the
        /// behaviour instance and throw if called on the wrapper.
        /// </summary>
        protected override void PutEmissaryOnTile(TileSide tileSide)
        {
            throw new NotSupportedException();
        }

        protected override GameBoard.Logic.PossibleMove GetPossbibleMoveOnTile(Tile tile)
        {
            throw new NotSupportedException();
        }

        protected override void PutTileOnBoard(GameBoard.Logic.PossibleMove possibleMove)
        {
            throw new NotSupportedException();
        }
    }
}
