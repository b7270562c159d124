/*
 * Fills the outer-space panel with the area's tile count and score behind translated labels, and
 * empties both texts again when hidden.
 */
using UnityEngine.UI;
using GameBoard.Logic.Areas;

namespace UI.ModalWindows.CloseArea
{
    public class CloseAreaOuterSpaceView : ExtendedMonoBehaviour
    {
        public Text TileCountText;
        public Text ScoreText;
        public Button Button;

        public void Show(EmptySpaceArea area)
        {
            gameObject.SetActive(true);
            TileCountText.text = Translate.GetTranslate("AREAFIGHT_OUTERSPACE_COUNT") + ": " + area.Tiles.Count;
            ScoreText.text = Translate.GetTranslate("AREAFIGHT_OUTERSPACE_SCORE") + ": " + area.ScoreValue;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            TileCountText.text = string.Empty;
            ScoreText.text = string.Empty;
        }
    }
}
