/*
 * Drives the table widgets for one opponent seat: name, score, headshot, cards-left counter,
 * speech bubble, countdown bar and up to five mini card sprites for the last play. Start
 * subscribes SetCardsLeftOn to the settings bar's CardsLeftChanged event and applies the stored
 * preference once. OnDestroy removes that handler so the settings object does not call into a
 * destroyed seat. Game code reaches the other methods through the PlayerUIInterface overrides, and
 * each of them writes straight to the assigned scene objects. Cards are shown as mini sprites that
 * CardsFactory looks up by card value, while a pass is shown as localized text in the bubble.
 */
using UnityEngine;
using SmartLocalization;

public class BotPlayerUI : PlayerUIInterface
{
    public TextMesh _nameMesh;
    public GameObject _cardCount;
    public TextMesh _cardLeftMesh;
    public TextMesh _messageMesh;
    public TextMesh _scoreMesh;
    public SpriteRenderer _headShotRenderer;
    /// <summary>
    /// Five slots, indexed 0 to 4. SetPlayedCards picks which of them to show from the size of the
    /// play, so the array must hold at least five renderers.
    /// </summary>
    public SpriteRenderer[] playedCards;
    public BubbleScript _messageBubble;

    private AllSettingsScript _allSettingsScript;

    public SpriteRenderer _progBar;	//Progress bar//

    public PregameItemsUI _pregameItems;

    // Use this for initialization
    void Start()
    {

        // The settings bar is found by object name. If it is absent the seat still works, but it
        // won't follow later changes to the cards-left setting.
        GameObject TopBarGameObject = GameObject.Find("1TopBar");
        if (TopBarGameObject)
        {
            _allSettingsScript = TopBarGameObject.GetComponent<AllSettingsScript>();
            _allSettingsScript.CardsLeftChanged += SetCardsLeftOn;
        }
        // Applied even without the settings bar, so the counter starts in the state saved in
        // preferences.
        SetCardsLeftOn(PreferenceHelper.GetShowCardsLeft());
    }

    void OnDestroy()
    {
        if (_allSettingsScript)
        {
            _allSettingsScript.CardsLeftChanged -= SetCardsLeftOn;
        }
    }

    void Update()
    {

    }

    public override void SetName(string name)
    {
        _nameMesh.text = name;
    }

    public override void HideHeadshot()
    {
        _headShotRenderer.sprite = null;
    }

    public override void SetMessage(string message)
    {
        if (message == null || message.Length == 0)
        {
            _messageBubble.Hide();
        }
        else
        {
            _messageBubble.Show(message);
        }

    }

    public override void SetSprite(Sprite sprite)
    {
        if (_headShotRenderer)
        {
            _headShotRenderer.sprite = sprite;
        }
    }

    public override void GrayOutSprite(bool grayout)
    {
        if (grayout)
        {
            // The headshot material's shader reads _GrayScale. GamePlayer passes true on
            // disconnect and false on reconnect, which sets it to 1 and 0.
            _headShotRenderer.material.SetFloat ("_GrayScale", 1);
        }
        else
        {
            _headShotRenderer.material.SetFloat ("_GrayScale", 0);
        }
    }

    public override void SetCardsLeftOn(bool on)
    {
        _cardCount.SetActive(on);
    }
	
    public override void SetCardLeft(int left)
    {
        // -1 stands for an unknown count and shows a dash. Any other value, including 0, is
        // printed as a number.
        if (left == -1)
        {
            _cardLeftMesh.text = "-";
        }
        else
        {
            _cardLeftMesh.text = left.ToString();
        }
    }

    public override void SetScoreAndRounds(int score, int rounds, int streak)
    {
        // Only the score is shown. Rounds and streak are accepted for the interface but not
        // displayed here.
        _scoreMesh.text = score.ToString();
    }

    public override void SetPlayerInfo(GamePlayer gamePlayer)
    {
        if (_nameMesh)
        {
            _nameMesh.text = gamePlayer.alias;
        }
        if (_scoreMesh)
        {
            _scoreMesh.text = gamePlayer.score.ToString();
        }

        if (_headShotRenderer) {
            _headShotRenderer.sprite = gamePlayer.sprite;
        }
    }

    public override void UsingPregameItems(int[] itemIDs)
    {
        _pregameItems.SetUsingItems(itemIDs);
    }
    //Progress bar//
    public override void ShowCountDown()
    {
        _progBar.gameObject.SetActive(true);
    }
    public override void SetCountDownPercentage(float percentage)
    {
        // The value goes unchanged to the shader's _Fraction. RemoteGamePlayer sends time left
        // divided by move time, so 1 is a full bar at the start of a turn.
        _progBar.material.SetFloat("_Fraction",percentage);
    }
    public override void HideCountDown()
    {
        _progBar.gameObject.SetActive(false);
    }

    //Progress bar//
    public override void SetPlayedCards(int[] icards)
    {
        // Every call starts from a blank state, with the bubble and all five slots hidden, so
        // passing null just clears the previous play.
        _messageBubble.Hide();
        foreach(SpriteRenderer spriteRenderer in playedCards) {
            spriteRenderer.gameObject.SetActive(false);
        }

        if (icards == null)
        {
            return;
        }
        // An empty array is a pass and is shown as the localized GamePlay.Pass text instead of
        // cards.
        if (icards.Length == 0) {
            _messageBubble.Show(LanguageManager.Instance.GetTextValue("GamePlay.Pass"));
            return;
        }

        // Slots fill from the centre outward: one card uses slot 2, two use 1 and 2, three use 1
        // to 3, and five use all of them. Other lengths, such as 4, match no case and leave every
        // slot hidden.
        switch(icards.Length) {
        case 1:
            playedCards[2].gameObject.SetActive(true);
            playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
            playedCards[2].transform.localPosition = new Vector3(0, 0, 0);
            break;
        case 2:
            playedCards[1].gameObject.SetActive(true);
            playedCards[1].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
            playedCards[2].gameObject.SetActive(true);
            playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[1]);

            // A two-card play shifts slots 1 and 2 to x = 0.25. The three- and five-card cases set
            // them back to zero so that offset does not carry over.
            playedCards[1].transform.localPosition = new Vector3(0.25f, 0, 0);
            playedCards[2].transform.localPosition = new Vector3(0.25f, 0, 0);
            break;
        case 3:
            playedCards[1].gameObject.SetActive(true);
            playedCards[1].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
            playedCards[2].gameObject.SetActive(true);
            playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[1]);
            playedCards[3].gameObject.SetActive(true);
            playedCards[3].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[2]);

            playedCards[1].transform.localPosition = new Vector3(0, 0, 0);
            playedCards[2].transform.localPosition = new Vector3(0, 0, 0);
            break;
        case 5:
            playedCards[0].gameObject.SetActive(true);
            playedCards[0].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[0]);
            playedCards[1].gameObject.SetActive(true);
            playedCards[1].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[1]);
            playedCards[2].gameObject.SetActive(true);
            playedCards[2].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[2]);
            playedCards[3].gameObject.SetActive(true);
            playedCards[3].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[3]);
            playedCards[4].gameObject.SetActive(true);
            playedCards[4].sprite = CardsFactory.Instance().getMiniSpriteForCard(icards[4]);

            playedCards[1].transform.localPosition = new Vector3(0, 0, 0);
            playedCards[2].transform.localPosition = new Vector3(0, 0, 0);
            break;
        }
    }
}
