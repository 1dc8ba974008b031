/*
 * Abstract base for a seat's on-screen widgets. Every method except SetPlayedCards is a virtual
 * no-op, so a concrete UI overrides only what it shows and game code can call the rest without
 * checking. Each subclass must implement SetPlayedCards. Because it derives from MonoBehaviour,
 * GamePlayer can test for an attached UI with Unity's object truth check.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class PlayerUIInterface : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
	
    }
    // Update is called once per frame
    void Update()
    {
	
    }

    public virtual void HideAttemptedMove(int[] icards) {

    }

    public virtual void UnhideAttemptedMove() {

    }

    /// <summary>
    /// Callers pass null to clear the shown play and an empty array for a pass, which is how
    /// BotPlayerUI treats them.
    /// </summary>
    public abstract void SetPlayedCards(int[] icards);

    public virtual void SetCards(CardObject[] icards) {

    }

    public virtual void SetName(string name) {

    }

    public virtual void SetMessage(string message)
    {
        
    }

    public virtual void SetSprite(Sprite sprite) {

    }

    public virtual void GrayOutSprite(bool grayout) {

    }

    public virtual void SetCardsLeftOn(bool on) {

    }

    public virtual void SetCardLeft(int left) {

    }

    public virtual void SetScoreAndRounds(int score, int rounds, int streak) {

    }

    public virtual void SetPlayerInfo(GamePlayer gamePlayer) {

    }

    public virtual void DeselectAll() {

    }

    public virtual void ShowCountDown() {

    }

    public virtual void SetCountDownPercentage(float percentage) {

    }

    public virtual void HideCountDown() {

    }

    public virtual void EnablePlay() {
        
    }

    public virtual void DisablePlay() {
        
    }

    public virtual void ShowAlert(string title, string message, AlertItemCallback callback, params string[] args) {

    }

    public virtual void ShowAchievement(Achievement achievement, int icontype, int pointMultiplier) {

    }

    public virtual void HideHeadshot()
    {

    }

    public virtual void ShowHeadshot()
    {

    }

    public virtual void ShowOtherPlayerWin(GamePlayer gamePlayer, int[] cards, int score, int pointLoss, int[] achievementIds, float scoreMultiplier, float scoreInsurance, bool didNotDingDai, GamePlayer didNotDingDaiPlayer)
    {

    }

    public virtual void ShowPlayerWin(GamePlayer gamePlayer, int[] cards, int score, int points, int[] achievementIds, float scoreMultiplier, int pointMultiplier)
    {

    }

    public virtual void TheyWinAddedScore(int score)
    {

    }

    public virtual void UsingPregameItems(int[] itemIDs)
    {

    }
}
