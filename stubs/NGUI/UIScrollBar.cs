// Stand-in for NGUI's UIScrollBar: the slider beside a scrolled list; it keeps its value (0 at the
// start of the list, 1 at the end) as UIProgressBar does.
public class UIScrollBar : UISlider
{
}
