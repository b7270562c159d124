namespace Assets.Scripts.Workflow.Actions
{
    /// <summary>
    /// Defines upgrade level
    /// </summary>
    public enum UpgradeLevel
    {
        /// <summary>
        /// All follows the two levels as 2; the default is ResearchStation.
        /// </summary>
        ResearchStation,
        SpaceStation,
        All
    }
}
