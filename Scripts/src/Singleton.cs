using UnityEngine;

/// <summary>
/// The one T of the game, made on first use as a component of its own GameObject, which is kept
/// through level loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                var holder = new GameObject(typeof(T).Name);
                _instance = holder.AddComponent<T>();
                DontDestroyOnLoad(holder);
            }
            return _instance;
        }
    }
}
