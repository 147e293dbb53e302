// where the anchor point lies on the object, as OrthoAlignment moves its centre by this many half-widths
public enum hAligment
{
	left = 1,
	center = 0,
	right = -1
}
