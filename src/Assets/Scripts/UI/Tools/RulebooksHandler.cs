/*
 * Opens a rulebook link with Application.OpenURL. A null or empty url is only logged as an error.
 * Start logs once, then runs the base start.
 */
using Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tools {
    public class RulebooksHandler : ExtendedMonoBehaviour {

        protected override void Start ()
        {
            GoTrianLog.Log("Flag button started;");
             base.Start();
        }

        public void ShowRulebook(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                GoTrianLog.LogError("Incorrect url to the rullebook");
                return;
            }
            Application.OpenURL(url);
        }
    }
}
