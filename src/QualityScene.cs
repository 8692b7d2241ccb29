/// <summary>
/// Three quality levels in declared order, so Low is 0 and High is 2.
/// </summary>
public enum QualityScene
{
	 Low,
	 Medium,
	 High,
}
