/*
 * The panels canvas's "Before boosts" banner: the shared BeforeBoostsMessage as it is, under the
 * name PanelsCanvasSetup adds.
 */
public class BeforeBoostsMessageImp : BeforeBoostsMessage
{
}
