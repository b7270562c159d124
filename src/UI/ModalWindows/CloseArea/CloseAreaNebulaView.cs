/*
 * Fills the nebula panel with the area's tile count and score, each behind a translated label, and
 * empties both texts when hidden.
 */
using UnityEngine.UI;
using GameBoard.Logic.Areas;

namespace UI.ModalWindows.CloseArea
{
    public class CloseAreaNebulaView : ExtendedMonoBehaviour
    {
        public Text TileCountText;
        public Text ScoreText;

        public Button Button;

        protected override void Start()
        {
            base.Start();
        }

        public void Show(NebulaArea area)
        {
            gameObject.SetActive(true);
            // Each text reads label, colon, value; seven tiles show as the translated label
            // followed by ": 7".
            TileCountText.text = Translate.GetTranslate("AREAFIGHT_NEBULA_TILES_COUNT") + ": " + area.Tiles.Count;
            ScoreText.text = Translate.GetTranslate("AREAFIGHT_NEBULA_SCORE") + ": " + area.ScoreValue;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            TileCountText.text = string.Empty;
            ScoreText.text = string.Empty;
        }


    }
}
