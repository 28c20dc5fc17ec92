/// <summary>
/// Holds the networked scene objects that register themselves when spawned.
/// </summary>
public class NetworkGameObjectManager
{
    public DayAndNightController DayAndNightController { get; set; }
}
