/*
 * Fills the planetary panel with the area's planet count, tile count and score, each behind its
 * own translated label and colon, and empties all three texts when hidden.
 */
using UnityEngine.UI;
using GameBoard.Logic.Areas;

namespace UI.ModalWindows.CloseArea
{
    public class CloseAreaPlanetaryView : ExtendedMonoBehaviour
    {
        public Text PlanetCountText;
        public Text TileCountText;
        public Text ScoreText;

        public Button Button;

        public void Show(PlanetaryArea area)
        {
            gameObject.SetActive(true);
            // Same label, colon, value form as the other panels, with one extra line for planets.
            PlanetCountText.text = Translate.GetTranslate("AREAFIGHT_PLANETARY_PLANETS_COUNT") + ": " + area.PlanetsCount;
            TileCountText.text = Translate.GetTranslate("AREAFIGHT_PLANETARY_TILES_COUNT") + ": " + area.Tiles.Count;
            ScoreText.text = Translate.GetTranslate("AREAFIGHT_PLANETARY_SCORE") + ": " + area.ScoreValue;
        }

        public void Hide()
        {
            gameObject.SetActive(false);
            PlanetCountText.text = string.Empty;
            TileCountText.text = string.Empty;
            ScoreText.text = string.Empty;
        }
    }
}
