/*
 * Shows a color picker whose buttons sit in ButtonGameObjects in a fixed order. Show can hide the
 * buttons of colors already taken, and each button passes its color to the IColorPicker given to
 * Show.
 */
using UnityEngine;

namespace UI.ModalWindows
{
    public class ColorModalWindowView : ModalWindowView
    {
        IColorPicker _colorPicker;

        public System.Collections.Generic.List<GameObject> ButtonGameObjects;

        public void Show(IColorPicker colorPicker, Color[] excludedColors = null)
        {
            base.Show();
            // Every button is re-enabled first, so colors excluded on an earlier opening do not
            // stay hidden.
            EnableAll();
            if (excludedColors != null)
            {
                ExcludeColors(excludedColors);
            }
            _colorPicker = colorPicker;
        }

       void ExcludeColors(Color[] excludedColors)
        {
            foreach (Color color in excludedColors)
            {
                ButtonGameObjects[GetIndexByRaceType(color)].SetActive(false);
            }
        }

        public void EnableAll()
        {
            foreach (GameObject gameObject in ButtonGameObjects)
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Components are scaled to 0..1 and compared exactly. White maps to 0, red to 1, blue to
        /// 2, yellow to 3, green to 4 and magenta to 5. Color32(255,255,0,x) becomes (1,1,0,1) and
        /// returns 3, since the built color always has alpha 1 and the input alpha is ignored. Any
        /// other color falls back to 0, the white slot.
        /// </summary>
        public int GetIndexByRaceType(Color32 color)
        {
            Color colorFloat = new Color((float)color.r / 255, (float)color.g / 255, (float)color.b / 255);
            if (colorFloat == Color.white) return 0;
            if (colorFloat == Color.red) return 1;
            if (colorFloat == Color.blue) return 2;
            if (colorFloat == new Color(1f,1f,0f,1f)) return 3;
            if (colorFloat == Color.green) return 4;
            if (colorFloat == Color.magenta) return 5;
            return 0;
        }

        public void SetColorWhite()
        {
            _colorPicker.SetColor(new Color(255f, 255f, 255f, 255f));
        }

        public void SetColorRed()
        {
            _colorPicker.SetColor(new Color(255f, 0f, 0f, 255f));
        }

        public void SetColorBlue()
        {
            _colorPicker.SetColor(new Color(0f, 0f, 255f, 255f));
        }

        public void SetColorYellow()
        {
            _colorPicker.SetColor(new Color(255f, 255f, 0f, 255f));
        }

        public void SetColorGreen()
        {
            _colorPicker.SetColor(new Color(0f, 255f, 0f, 255f));
        }

        public void SetColorPink()
        {
            _colorPicker.SetColor(new Color(255f, 0f, 255f, 255f));
        }
    }
}
