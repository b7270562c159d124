using UnityEngine;

namespace Tools
{
    /// <summary>
    /// Runs coroutines for classes that are not behaviours.
    /// </summary>
    public class YielderBehaviour : Singleton<YielderBehaviour>
    {
        public MonoBehaviour Yielder
        {
            get { return this; }
        }
    }
}
