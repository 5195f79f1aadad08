/*
 * Instance finds the scene object of type T on first access and caches it; it returns null while
 * no such object exists.
 */
namespace Common
{
    using UnityEngine;

    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        protected static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                }

                return instance;
            }
        }
    }
}
