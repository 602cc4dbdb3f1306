using UnityEngine;

namespace Analytics
{
    /// <summary>
    /// Statics are per closed generic type, so each T has its own instance and destroyed flag.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T s_Instance;
        private static bool s_IsDestroyed;

        /// <summary>
        /// Gets the instance of the MonoSingleton. This will automatically create the 
        /// GameObject/Singleton if it doesn't exist.
        /// It will also check to make sure that the Instance is not being accessed when
        /// the singleton has been destroyed.
        /// </summary>
        public static T Instance
        {
            get
            {
                // Once an instance of T has been destroyed, Instance returns null from then on
                // instead of creating a new one.
                if (MonoSingleton<T>.s_IsDestroyed == true)
                    return null;

                if (MonoSingleton<T>.s_Instance == null)
                {
                    // Try to find an instance already loaded in the scene
                    MonoSingleton<T>.s_Instance = FindObjectOfType(typeof(T)) as T;

                    // if one isn't found, add one
                    if (MonoSingleton<T>.s_Instance == null)
                    {
                        GameObject obj = new GameObject(typeof(T).Name);
                        // A newly created object survives scene loads; an instance found in the
                        // scene is not marked this way.
                        DontDestroyOnLoad(obj);

                        // Assign a new instance of the singleton
                        MonoSingleton<T>.s_Instance = obj.AddComponent(typeof(T)) as T;
                    }
                }

                // return the current singleton instance
                return MonoSingleton<T>.s_Instance;
            }
        }

        /// <summary>
        /// This function just destroys the component and sets the instance to null so that
        /// it isn't used again.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (MonoSingleton<T>.s_Instance)
            {
                Destroy(MonoSingleton<T>.s_Instance);
            }

            MonoSingleton<T>.s_Instance = null;
            MonoSingleton<T>.s_IsDestroyed = true;
        }
    }       
}
