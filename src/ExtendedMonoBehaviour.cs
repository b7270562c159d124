using UnityEngine;

/// <summary>
/// Base of the game's behaviours: lifecycle messages that subclasses override and call through
/// base, and the object and transform as properties.
/// </summary>
public class ExtendedMonoBehaviour : MonoBehaviour
{
    public GameObject GameObject
    {
        get { return gameObject; }
    }

    public Transform Transform
    {
        get { return transform; }
    }

    protected virtual void Awake()
    {
    }

    protected virtual void OnEnable()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void Update()
    {
    }

    protected virtual void FixedUpdate()
    {
    }

    protected virtual void OnDisable()
    {
    }
}
