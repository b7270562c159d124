/*
 * Prints the object's name to the console when its collider is clicked.
 */
using UnityEngine;

public class TestColliderClick : MonoBehaviour
{
    public void OnMouseDown()
    {
        print(this.name);
    }
}
