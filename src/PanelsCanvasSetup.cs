/*
 * Attaches each panel's behaviour script to its child object when this canvas wakes, finding each
 * child by its exact name.
 */
using UnityEngine;

public class PanelsCanvasSetup : MonoBehaviour
{
    void Awake()
    {
        // Transform.Find with a plain name searches direct children only. If a child is missing or
        // renamed, Find returns null and the .gameObject access throws, so none of the later
        // panels get set up.
        transform.Find("StartGamePanel").gameObject.AddComponent<StartGamePanel>();
        transform.Find("UIStartObjectivesPanel").gameObject.AddComponent<UIStartObjectivesPanel>();
        transform.Find("BeforeBoostsMessageImp").gameObject.AddComponent<BeforeBoostsMessageImp>();
        transform.Find("PauseGamePanel").gameObject.AddComponent<PauseGamePanel>();
        // AddComponent runs the new component's Awake immediately when its object is active, so
        // the panels wake in the order listed here.
        transform.Find("GameCurrency").gameObject.AddComponent<GameCurrency>();
        transform.Find("BuyBoostPanel").gameObject.AddComponent<BuyBoostPanel>();
        transform.Find("NoMovesPanel").gameObject.AddComponent<NoMovesPanel>();
        transform.Find("GameOverPanel").gameObject.AddComponent<GameOverPanel>();
        transform.Find("IAPPanel").gameObject.AddComponent<IAPPanel>();
        transform.Find("LoseHeartPanel").gameObject.AddComponent<LoseHeartPanel>();
        transform.Find("FillHeartsPanel").gameObject.AddComponent<FillHeartsPanel>();
        transform.Find("ExitGamePanel").gameObject.AddComponent<ExitGamePanel>();
        transform.Find("WheelPanel").gameObject.AddComponent<WheelPanel>();
        transform.Find("SpecialOfferPanel").gameObject.AddComponent<SpecialOfferPanel>();
        transform.Find("ContactUsPanel").gameObject.AddComponent<ContactUsPanel>();
        transform.Find("DailyRewardPanel").gameObject.AddComponent<DailyRewardPanel>();
        transform.Find("PrizePanel").gameObject.AddComponent<PrizePanel>();
        transform.Find("RateUsPanel").gameObject.AddComponent<RateUsPanel>();
        transform.Find("MapMenuPanel").gameObject.AddComponent<MapMenuPanel>();
        transform.Find("BottomOfferPanel").gameObject.AddComponent<BottomOfferPanel>();
        transform.Find("EventStarLeaguePanel").gameObject.AddComponent<EventStarLeaguePanel>();
        transform.Find("ChestCollectPanel").gameObject.AddComponent<ChestCollectPanel>();
    }
}
