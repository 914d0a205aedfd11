/// <summary>
/// Game-wide events. OnLoggedIn is raised when a Facebook login completes.
/// </summary>
public class SpaceRushEventManager
{
    public delegate void LoggedIn();

    public static event LoggedIn OnLoggedIn;

    public static void RaiseLoggedIn()
    {
        if (OnLoggedIn != null)
            OnLoggedIn();
    }
}
