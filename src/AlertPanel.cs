/*
 * Singleton that owns the game's pop-up layers: a queue of alert cards, a stack of fading
 * notifications, a queue of achievement pop-ups, and show/hide switches for the login,
 * registration, activation and other account panels. Alerts are instantiated under _display, each
 * one further along x and smaller. dismissAlert starts a timed transition that Update drives
 * through RepositionItems, which turns the front card away, slides the rest forward and then
 * destroys the front card. Notifications run a small state machine in updateNotification, where
 * the front one fades for two seconds and the rest then slide up. Achievements show one at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AlertPanel : MonoBehaviour
{
	public GameObject _display;
	public GameObject _notificationParent;
	public GameObject _itemPrefab;
	public GameObject _notificationPrefab;
	public GameObject _achievementHolder;
	public GameObject _achievementPrefab;
	public GameObject _loginPanel;
	public LoginPanelScript _loginOverlayPanel;
	public GameObject _registrationPanel;
	public GameObject _takePicturePanel;
	public GameObject _activationPanel;
	public ResetPanelScript _resetScorePanel;
	public GameObject _changePasswordPanel;
	public ForgotPasswordPanelScript _forgotPasswordPanel;
	public GameObject _EditAccountPanel;
	public GameObject _buyConfirmationPanel;
	public GameObject _spinnerPanel;

	/// <summary>
	/// This is assigned in Awake, so Instance() returns null until this component has woken, and
	/// the last AlertPanel to wake replaces any earlier one.
	/// </summary>
	private static AlertPanel instance = null;

	private float startTime;
	private bool transitioning = false;
	
	private List<AlertItemScript> _items=new List<AlertItemScript>();
	private List<NotificationItemScript> _notifications = new List<NotificationItemScript>();
	private List<AchievementWithMultiplier> _achievements = new List<AchievementWithMultiplier>();
	
	/// <summary>
	/// Horizontal spacing between queued alert cards, in local units.
	/// </summary>
	private float stepx=3.0f;
	private enum NotificationState
	{
		empty, showing, moving
	}
	/// <summary>
	/// The notification cycle stays empty until one is added, is showing while the front item
	/// fades, and is moving while the remaining items slide up one slot.
	/// </summary>
	private NotificationState _notificationState=NotificationState.empty;
	/// <summary>
	/// One timer serves both the fade and the slide, and its meaning depends on _notificationState.
	/// </summary>
	private float countDown=1.0f;
	/// <summary>
	/// Vertical spacing between stacked notifications; it is negative, so each later item sits
	/// lower.
	/// </summary>
	private float stepy = -1.0f;

	void Awake()
	{
		instance = this;
	}

	public static AlertPanel Instance ()
	{
		return instance;
	}

	void Start ()
	{

	}

	// Update is called once per frame
	void Update ()
	{
		if (transitioning) {
			// perc reaches 1.0 after 0.25 seconds, and at that point RepositionItems removes the
			// front card.
			float perc=(Time.time - startTime)*4;
			RepositionItems (perc);
		}
		updateNotification ();
	}

	public void addAlert(string titleKey, string messageKey, params string[] args)
	{
		addAlert (titleKey, messageKey, null, args);
	}

	public void addAlert (string title, string message, AlertItemCallback callback, params string[] args)
	{
		// Card n sits at x = n*stepx and is scaled by 1 - x/8; for example, the third card (n=2)
		// sits at x=6 with scale 0.25.
		float startx = _items.Count * stepx;
		float viewport = 8.0f;//half of the viewport it seems
		GameObject alertItem = Instantiate (_itemPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		alertItem.transform.parent = _display.transform;
		alertItem.transform.localPosition = new Vector3 (startx, 0f, 0f);
		float scale = 1.0f - startx / viewport;//the scaling start from 1.0 going to 0.0f
		alertItem.transform.localScale = new Vector3 (scale, scale, 1f);
		alertItem.name = _items.Count + alertItem.name;
	
		AlertItemScript strip = alertItem.GetComponent<AlertItemScript> ();
		strip._panel = this;
		strip.SetTitleMessageButton (title, message, callback, args);
		
		_items.Add (strip);
		// The first card brings the display up and sorts at 1050, in front of queued cards at
		// 1000.
		if (_items.Count == 1) {
			Show ();
			strip.SetBaseLayerOrder(1050);
		} else {
			strip.SetBaseLayerOrder (1000);
		}
	}
	
	public bool isAlertShowing()
	{
		// This is true while any card is queued, including one in mid-dismissal, and
		// ActivationPanelScript hides its text field while it is true.
		return _items.Count > 0;
	}
	
	private void RepositionItems(float percentage)
	{
		float startx = 0f;
		float viewport = 8.0f;//half of the viewport it seems
		//first one will disappear 
		_items [0].transform.localEulerAngles=Vector3.Lerp(new Vector3(0f,0f,0f),new Vector3(0f,90f,0f),percentage);
		
		for (int i=1; i<this._items.Count; i++) {
			AlertItemScript strip = _items [i];
			// Each later card slides one stepx forward and grows to the scale of the slot ahead;
			// for example, card 1 moves from x=3 at scale 0.625 to x=0 at scale 1.
			strip.transform.localPosition=Vector3.Lerp(new Vector3(startx+stepx,0f,0f),new Vector3(startx,0f,0f),percentage);
			float oldScale=1.0f-(startx+stepx)/viewport;
			float newScale=1.0f-(startx)/viewport;
			strip.transform.localScale = Vector3.Lerp (new Vector3 (oldScale, oldScale, 1f), new Vector3 (newScale, newScale, 1f), percentage);
			startx += stepx;
		}
		// Vector3.Lerp clamps values past 1.0, and clearing transitioning here means the front
		// card is removed only once per dismissal.
		if (percentage >= 1.0f) {
			transitioning=false;
			//dismiss first item
			AlertItemScript strip=_items[0];
			_items.RemoveAt(0);
			DestroyImmediate (strip.gameObject);
			if(this._items.Count==0)
			{
				Hide();
			}
		}
	}
	
	public void dismissAlert()
	{
		// Calls are ignored while a transition runs, so repeated taps dismiss one card at a time.
		if (transitioning) {
			return;
		}
		startTime = Time.time;
		transitioning = true;
		if (_items.Count > 1) {
			// Index 1 is the card that becomes the front, so it gets the front sort order before
			// the slide starts.
			AlertItemScript strip=_items[1];//the one being shown

			strip.SetBaseLayerOrder(1050);
		}
	}
	public void Hide()
	{
		_display.SetActive(false);
	}
	public void Show()
	{
		_display.SetActive(true);
	}
	
	public void addNotification(string title, string message)
	{
		// Each new notification is placed one stepy below those already queued.
		float startY = _notifications.Count * stepy;

		GameObject notificationItem = Instantiate (_notificationPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		notificationItem.transform.parent = _notificationParent.transform;
		notificationItem.transform.localPosition = new Vector3 (0, startY, 0f);
		notificationItem.transform.localScale = new Vector3 (1f, 1f, 1f);
		notificationItem.name = _items.Count + notificationItem.name;
		
		NotificationItemScript notification = notificationItem.GetComponent<NotificationItemScript> ();
		notification.SetTitleMessage (title, message);
		_notifications.Add (notification);
		// Only the first notification starts the cycle, and later ones wait in the list.
		if(_notificationState==NotificationState.empty){
			_notificationState=NotificationState.showing;
			countDown=2.0f;
		}
	}
	public void updateNotification()
	{
		switch (_notificationState) {
		case NotificationState.empty:
			break;
		case NotificationState.moving:
			// The slide runs three times faster than real time, so countDown goes from 1 to 0 in
			// about a third of a second and 1-countDown is the slide progress.
			countDown -= Time.deltaTime * 3.0f;
			for(int i=0;i<_notifications.Count;i++)
			{
				NotificationItemScript item=_notifications[i];
				// Item i moves from slot i+1 up to slot i, filling the gap left by the removed
				// front item.
				item.transform.localPosition=Vector3.Lerp(new Vector3(0,(i+1)*stepy,0),new Vector3(0,i*stepy,0),1.0f-countDown);
			}
			if(countDown<=0.0f)
			{
				//go into showing state;
				_notificationState=NotificationState.showing;
				countDown=2.0f;
			}
			break;
		case NotificationState.showing:
			countDown-=Time.deltaTime;
			NotificationItemScript notification=_notifications[0];
			// The remaining seconds are passed as the transparency value on every frame of the
			// two-second showing phase.
			notification.SetTransparency(countDown);
			if(countDown<=0.0f)
			{
				//remove this notification and move to next stage
				_notifications.RemoveAt(0);
				Destroy(notification.gameObject);
				
				if(_notifications.Count>0){
					//do the moving
					_notificationState=NotificationState.moving;
					countDown=1.0f;
				}else{
					_notificationState=NotificationState.empty;
				}
			}
			
			break;
		}
	}
	/// <summary>
	/// Only the first queued achievement is shown at once; the others wait until CloseAchievement
	/// removes the front entry.
	/// </summary>
	public void addAchievement(Achievement achievement, int icontype, int pointMultiplier)
	{
		_achievements.Add(new AchievementWithMultiplier(achievement, pointMultiplier));
		if (_achievements.Count == 1) {
			ShowNextAchievement();
		}
	}

	IEnumerator WaitAndShow()
	{
		yield return new WaitForSeconds(0.1f);
		
		ShowNextAchievement();
	}

	/// <summary>
	/// The front entry is shown but not removed, and the spawned item is given this panel through
	/// _alertPanel.
	/// </summary>
	void ShowNextAchievement()
	{
		if(_achievements.Count > 0)
		{
			AchievementWithMultiplier achievementDetail = _achievements[0];
			Achievement achievement = achievementDetail._achievement;
			
			GameObject achievementObject = Instantiate(_achievementPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			achievementObject.transform.parent = _achievementHolder.transform;
			achievementObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
			achievementObject.transform.localScale = new Vector3 (1.0f, 1.0f, 1f);
			
			AchievementItemScript strip = achievementObject.GetComponent<AchievementItemScript>();
			strip.SetAchievement(achievement, achievementDetail._multiplier);
			strip._alertPanel = this;
			achievementObject.SetActive(true);
		}
	}

	/// <summary>
	/// This expects at least one queued achievement; it removes the front one and shows the next
	/// after a 0.1 second delay if any remain.
	/// </summary>
	public void CloseAchievement()
	{
		//show next achievement
		_achievements.RemoveAt(0);
		StartCoroutine(WaitAndShow());
	}

	public void showLogin()
	{
		// Showing login hides registration, and showRegistration does the reverse.
		_loginPanel.SetActive (true);
		_registrationPanel.SetActive (false);
	}
	public void hideLogin()
	{
		_loginPanel.SetActive (false);
	}
	public bool isLoginShowing()
	{
		return _loginPanel.activeSelf;
	}

	public void showLoginOverlay(LoginCallback callback)
	{
		_loginOverlayPanel.gameObject.SetActive (true);
		_loginOverlayPanel._loginCallback = callback;
	}
	public void hideLoginOverlay()
	{
		_loginOverlayPanel.DismissLoginView ();
	}
	public bool isLoginOverlayShowing()
	{
		return _loginOverlayPanel.gameObject.activeSelf;
	}

	public void showRegistration()
	{
		_loginPanel.SetActive (false);
		_registrationPanel.SetActive (true);
	}
	public void hideRegistration()
	{
		_registrationPanel.SetActive (false);
	}
	public bool isRegistrationShowing()
	{
		return _registrationPanel.activeSelf;
	}

	public void showTakePicture()
	{
		_takePicturePanel.SetActive (true);
	}
	public void hideTakePicture()
	{
		_takePicturePanel.SetActive (false);
	}
	public bool isTakePictureShowing()
	{
		return _takePicturePanel.activeSelf;
	}

	public void showActivation()
	{
		_activationPanel.SetActive (true);
	}
	public void hideActivation()
	{
		_activationPanel.SetActive (false);
	}
	public bool isActivationShowing()
	{
		return _activationPanel.activeSelf;
	}

	public void showResetScore(GameObject calledFrom)
	{
		// The caller's panel is hidden and recorded in _calledFrom on the reset panel;
		// showForgotPassword follows the same pattern.
		_resetScorePanel._calledFrom = calledFrom;
		calledFrom.SetActive(false);
		_resetScorePanel.gameObject.SetActive (true);
	}
	public void hideResetScore()
	{
		_resetScorePanel.gameObject.SetActive (false);
	}
	public bool isResetScoreShowing()
	{
		return _resetScorePanel.gameObject.activeSelf;
	}
	public void showChangePassword()
	{
		_changePasswordPanel.SetActive (true);
	}
	public void hideChangePassword()
	{
		_changePasswordPanel.SetActive (false);
	}
	public bool isChangePasswordShowing()
	{
		return _changePasswordPanel.activeSelf;
	}
	public void showForgotPassword(GameObject calledFrom)
	{
		_forgotPasswordPanel._calledFrom = calledFrom;
		calledFrom.SetActive(false);
		_forgotPasswordPanel.gameObject.SetActive (true);
	}
	public void hideForgotPassword()
	{
		_forgotPasswordPanel.gameObject.SetActive (false);
	}
	public bool isForgotPasswordShowing()
	{
		return _forgotPasswordPanel.gameObject.activeSelf;
	}
	public void showEditAccounts()
	{
		_EditAccountPanel.SetActive (true);
	}
	
	public bool isEditAccountsShowing()
	{
		return _EditAccountPanel.activeSelf;
	}

	public void showBuyConfirmation(PregameItemObject itemObject) {
		_buyConfirmationPanel.SetActive(true);
		_buyConfirmationPanel.GetComponent<BuyConfirmationPanel>().SetItemObject(itemObject);
	}
	public void hideBuyConfirmation() {
		_buyConfirmationPanel.SetActive(false);
	}
	public bool isBuyConfirmationShowing() {
		return _buyConfirmationPanel.activeSelf;
	}
	
	public void showSpinner()
	{
		_spinnerPanel.SetActive (true);
	}
	public void hideSpinner()
	{
		_spinnerPanel.SetActive (false);
	}
}
