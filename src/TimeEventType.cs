/// <summary>
/// Plain enumeration of three time-event kinds, numbered 0 to 2 in declaration order.
/// </summary>
public enum TimeEventType
{
    Time,
    IngoreTimeScale,
    RealServerTime
}
