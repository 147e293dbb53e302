/// <summary>
/// Four edge directions named by side; their values run from 0 to 3 in the order declared.
/// </summary>
public enum TweenDirection
{
	top,
	bottom,
	left,
	right
}
