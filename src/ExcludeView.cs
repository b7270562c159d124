/*
 * Deactivates its GameObject on enable when any of GameWorkflow.Excludes appears in ExcludeTypes
 * or ExcludeTypes2. The check runs only in OnEnable, so later changes to the excludes have no
 * effect until the object is enabled again.
 */
using System.Collections.Generic;
using System.Linq;
using Campaign.Logic;
using UnityEngine;

/// <summary>
/// Выключает объекты если есть включения интерфейса
/// </summary>
public class ExcludeView : ExtendedMonoBehaviour
{
    public bool AlwaysFalse = false;
    public System.Collections.Generic.List<ExcludeType> ExcludeTypes;
    public List<ExcludeType> ExcludeTypes2;

    private bool CheckExclude()
    {
        // With AlwaysFalse set, the object stays active during the campaign mission whose
        // MissionIndex is 2, whatever the excludes are.
        if (AlwaysFalse && CampaignManager.IsCampaignGame && CampaignManager.CurrentCampaign != null && CampaignManager.CurrentCampaign.CurrentMission != null && CampaignManager.CurrentCampaign.CurrentMission.MissionIndex == 2)
        {
            return false;
        }

        // An empty second list falls back to checking only ExcludeTypes. ExcludeTypes2 must still
        // be non-null for Count.
        if (ExcludeTypes2.Count == 0)
        {
            return GameWorkflow.Excludes.Any(exclude => ExcludeTypes.Exists(i => i == exclude));
        }
        
        return (GameWorkflow.Excludes.Any(exclude => ExcludeTypes.Exists(i => i == exclude))) || (GameWorkflow.Excludes.Any(exclude => ExcludeTypes2.Exists(i => i == exclude)));
    }

    protected override void OnEnable()
    {
        if (CheckExclude())
        {
            gameObject.SetActive(false);
        }
    }
}
