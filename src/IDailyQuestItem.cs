/// <summary>
/// An index callback delegate, plus an interface for targets whose remaining progress time can be
/// sped up.
/// </summary>
public delegate void IndexCallbackDelegate(int index);

public interface ISpeedUpTarget
{
    int progress_time_left{get;}
    int speed_up_seconds{ get; }
    void speed_up();
}
