/*
 * Lazy per-type singleton for components. Instance returns the cached object, else finds one in
 * the scene, else creates a GameObject with the component, and marks it to survive scene loads.
 * OnDestroy and quitting clear the cache, so the next access searches again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public abstract class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = (T)FindObjectOfType(typeof(T));
                if (m_instance == null)
                {
                    m_instance = new GameObject("__" + typeof(T).ToString()).AddComponent<T>();
                }
                DontDestroyOnLoad(m_instance);
            }
            return m_instance;
        }
    }

    public void Dummy()
    { }

    /// <summary>
    /// Opts out of surviving: the object destroys itself on the next scene load.
    /// </summary>
    public void SetToDestroOnLoad()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }

    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        try
        {
            Destroy(gameObject);
        }
        catch
        {
        }
    }

    private void OnDestroy()
    {
        m_instance = default(T);
    }

    private void OnApplicationQuit()
    {
        m_instance = default(T);
    }
}
