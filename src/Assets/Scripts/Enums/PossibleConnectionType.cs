namespace Assets.Scripts.Enums
{
    /// <summary>
    /// Defines possible connection type
    /// </summary>
    public enum PossibleConnectionType
    {
        /// <summary>
        /// Any is set to 10, apart from Planetary 0, Nebula 1 and Space 2.
        /// </summary>
        Planetary,
        Nebula,
        Space,
        Any=10
    }
}
