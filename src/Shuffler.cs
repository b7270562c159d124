/*
 * Keeps at most one child of this object active, picked at random whenever the component is
 * enabled or Reshuffle is called, in edit mode too. With inTileDiversityCheck set, it checks the
 * shufflers listed in a parent ShufflerDifferential and steps past any index another of them
 * already shows.
 */
using UnityEngine;
using System.Collections.Generic;


[ExecuteInEditMode]
public class Shuffler : MonoBehaviour {

    public int activeElementCount;
	public bool inTileDiversityCheck;

	void Awake()
    {
        // -1 means no choice yet, so a shuffler that has not run never blocks an index in
        // IsIndexDifferent.
        activeElementCount = -1;
    }
	void OnEnable()
    {
        ShuffleChild();
    }

    void ShuffleChild()
    {

        int childrenCount = this.transform.childCount;

        activeElementCount = UnityEngine.Random.Range(0, childrenCount);

		// Steps on from the drawn index until no sibling shares it; when siblings take every
		// index, the last one tried is kept.
		if (inTileDiversityCheck)
		{
			// With 4 children and index 2 drawn, it checks 2, then 3, then 0, and keeps 1 without
			// checking it.
			for (int tries = 1; tries < childrenCount && !IsIndexDifferent(activeElementCount); tries++)
			{
				activeElementCount = (activeElementCount + 1) % childrenCount;
			}
		}
		

        for (int i = 0; i < childrenCount; i++)
        {
            if (i == activeElementCount)
            {
				this.transform.GetChild(activeElementCount).gameObject.SetActive(true);
            }

            else
            {
				this.transform.GetChild(i).gameObject.SetActive(false);
			}
        }
    }

    public void Reshuffle()
    {
        ShuffleChild();
    }

	private bool IsIndexDifferent(int activePlanetIndex)
	{
		// Needs a ShufflerDifferential on this object or a parent; its list decides which siblings
		// are compared.
		List<Shuffler> shuffler = GetComponentInParent<ShufflerDifferential>().shufflersList;

		foreach (Shuffler item in shuffler)
		{
			if (item != this && item.activeElementCount == activePlanetIndex)
			{
				return false;
			}
		}

		return true;
	}
}
