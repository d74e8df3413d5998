/*
 * Horizontal and vertical alignment enums; each lists three basic positions followed by three
 * further modes.
 */
namespace WelviDor
{
	public enum HorizontalAlignment
	{
		Left, Center, Right,
		Justified, Flush, GeometryCenter
	}

    public enum VerticalAlignment
    {
        Top, Middle, Bottom,
        Baseline, Midline, Capline
    }
}
