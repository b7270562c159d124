/*
 * Sets the sprite's sorting order to a random integer from From to To, both included thanks to the
 * +1 on the exclusive bound.
 */
using UnityEngine;

public class SortingLayerOrderRandomizer : MonoBehaviour
{
	public int From;
	public int To;

	public void Randomize()
	{
		this.GetComponent<SpriteRenderer>().sortingOrder = UnityEngine.Random.Range(From, To +1);
	}
}
