using UnityEngine;

namespace BuildVersionInfo
{
    public class MonoBehaviourSingleton<TSelfType> : MonoBehaviour where TSelfType : MonoBehaviour
    {
        private static TSelfType m_Instance;
        /// <summary>
        /// Static property for getting an instance of itself.
        /// If no instance exists in the scene, a new game
        /// object with the component is created.
        /// </summary>
        public static TSelfType Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    // Prefers an existing scene instance before creating one.
                    m_Instance = (TSelfType)FindObjectOfType(typeof(TSelfType));

                    if (m_Instance == null)
                    {
                        // The created object is named after the type.
                        m_Instance = new GameObject(typeof(TSelfType).Name).AddComponent<TSelfType>();
                    }
                }
                return m_Instance;
            }
        }

        /// <summary>
        /// This Awake method registers the first instance
        /// of the type and enables dontDestroyOnLoad for it.
        /// </summary>
        protected virtual void Awake()
        {
            // Only the first instance registers and survives scene loads; later instances are not
            // destroyed here.
            if (m_Instance == null)
            {
                m_Instance = GetComponent<TSelfType>();
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// This method can be called by inheriting types
        /// to force the component to be created and initialized.
        /// </summary>
        public void Init()
        {
        }
    }
}
