/*
 * The panels canvas's special offer panel: a sliding MenuPanel with no behaviour of its own (the
 * offer itself is sold from IAPPanel).
 */
public class SpecialOfferPanel : MenuPanel
{
}
