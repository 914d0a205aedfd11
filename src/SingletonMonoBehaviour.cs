using UnityEngine;

/// <summary>
/// Base of the scene singletons such as Scoreboard: the one live instance is kept in singleton,
/// set when it wakes, so the subclass's static methods can reach it.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    protected static T singleton;

    protected virtual void Awake()
    {
        singleton = (T)this;
    }
}
