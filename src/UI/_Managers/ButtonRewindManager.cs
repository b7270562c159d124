/*
 * At start hides RewindButton in challenge games, when the configured excludes contain
 * ResearchStationOnNebula or ResearchStation, or when there is more than one non-AI player.
 * Otherwise the button keeps its scene state.
 */
using UnityEngine;
using System.Linq;

namespace UI._Managers
{
    public class ButtonRewindManager : ExtendedMonoBehaviour
    {
        public GameObject RewindButton;

        protected override void Start()
        {
            if (GameWorkflow.Configuration.IsChallangeGame)
            {
                RewindButton.SetActive(false);
            }

            // The excludes are checked only when the list exists.
            if (GameWorkflow.Configuration.Excludes != null)
                if (GameWorkflow.Configuration.Excludes.Contains(ExcludeType.ResearchStationOnNebula) || GameWorkflow.Configuration.Excludes.Contains(ExcludeType.ResearchStation))
                {
                    RewindButton.SetActive(false);
                }

            // Two humans and one AI give a count of 2, so the button is hidden.
            if (GameWorkflow.Instance.Players.Count(x => !x.IsAi) > 1)
            {
                RewindButton.SetActive(false);
            }

        }
    }
}
