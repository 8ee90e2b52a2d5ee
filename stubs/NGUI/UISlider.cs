// Stand-in for NGUI's UISlider: a progress bar the player can drag; here it keeps its value as
// UIProgressBar does.
public class UISlider : UIProgressBar
{
}
