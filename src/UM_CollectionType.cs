public enum UM_CollectionType
{
	/// <summary>
	/// FRIENDS is 0 here but 1 in GPCollectionType, so a plain cast swaps them.
	/// </summary>
	FRIENDS = 0 ,      /**< Collection of the player's friends' scores. */
	GLOBAL = 1        /**< Collection of scores from all players. */
}
