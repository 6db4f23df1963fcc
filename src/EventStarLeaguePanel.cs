/*
 * The panels canvas's star league panel: a sliding MenuPanel with no behaviour of its own.
 */
public class EventStarLeaguePanel : MenuPanel
{
}
