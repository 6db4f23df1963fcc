/*
 * The panels canvas's wheel panel: a sliding MenuPanel with no behaviour of its own.
 */
public class WheelPanel : MenuPanel
{
}
