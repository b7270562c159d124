/*
 * Lists the shufflers that Shuffler.IsIndexDifferent compares, so they avoid showing the same
 * child index.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShufflerDifferential : MonoBehaviour {

	public List<Shuffler> shufflersList;
}
