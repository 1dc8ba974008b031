/*
 * Drives the table background Animator through the HIT and HIT2 bools, hiding the banner ad while
 * the background is on and showing it again when it is off. As a table-top animation callback it
 * starts the demo's next game once the table reports ready. runTut and backtoHTP are private and
 * have no caller in this class.
 */
using UnityEngine;

public class TableBackgroundControl : TableTopAnimationCallback {

    private Animator _anim;
    public TableTopAnimationEvent _tableTop;
    public GameLayerScript _gameUI;
    public DemoServerConnector _demoServer;

    private AlrilioRevMobBanner _adControl;


	// Use this for initialization
	void Start ()
    {
        _anim = GetComponent<Animator>();

        // The ad object is found by name; when it is absent, _adControl stays null and both banner
        // methods do nothing.
        GameObject tempAd = GameObject.Find("0Revmob");
        if (tempAd)
        {
            _adControl = tempAd.GetComponent<AlrilioRevMobBanner>();
            ShowBannerAd();
        }
        else
        {
            Debug.Log("Revmob module missing!!");
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void runTut()
    {
        // Passes itself as the callback so the table top can later call TableReady.
        _tableTop.StartAnimation(this);
    }

    void backtoHTP()
    {
        _tableTop.BackToIdle();
        _demoServer.clearTable();
        _gameUI.HideInGameLayer();
    }

    public void TurnBackgroundOff()
    {
        Debug.Log("Turn Background Off");
        // Both bools are cleared, so one off call undoes either the faded (HIT) or the unfaded
        // (HIT2) on state.
        _anim.SetBool("HIT", false);
        _anim.SetBool("HIT2", false);
        ShowBannerAd();
    }

    public void TurnBackgroundOn()
    {
        _anim.SetBool("HIT", true);
        HideBannerAd();
    }

    public void TurnBackgroundOnNoFade()
    {
        _anim.SetBool("HIT2", true);
        HideBannerAd();
    }

    public override void TableReady()
    {
        // Invoked by the table top when it is ready; the null argument goes straight to the
        // connector.
        _demoServer.nextGame(null);
    }

    public void ShowBannerAd()
    {
        if (_adControl)
        {
            _adControl.ShowBanner();
        }
    }

    public void HideBannerAd()
    {
        if (_adControl)
        {
            _adControl.HideBanner();
        }
    }
}
