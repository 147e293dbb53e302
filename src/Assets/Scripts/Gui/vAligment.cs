// where the anchor point lies on the object, as OrthoAlignment moves its centre by this many half-heights
public enum vAligment
{
	top = -1,
	center = 0,
	bottom = 1
}
